/*
 * Lazily created singleton that builds and tracks RoleController objects. Init loads the Role
 * prefab and the role configs, collects the direct children of NameCreater named "Role", and binds
 * them in child order to configs in array order. GetRoleController finds a tracked controller by
 * role id, and if there is none it creates one through CreatRole under the parent passed to Init.
 * Init must run first, because CreatRole and GetRoleController use the prefab, configs and list it
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;
using Extension;

public class RoleFactory {

	static RoleFactory mInstance;
	Object mRolePrefab;
	public List<RoleController> mRoles;
	RoleConf[] mRolesInfo;
	Transform mRoleParent;

	public static RoleFactory Instance(){
		if (mInstance == null){
			mInstance = new RoleFactory();
		}
		return mInstance;
	}

	public void Init(Transform trans){
		mRolePrefab = Resources.Load("Prefabs/Role");
		mRolesInfo = StaticConfigure.ins.roles;
		mRoleParent = trans;

		GameObject[] childs = NameCreater.Instance().transform.GetChilds();
		mRoles = new List<RoleController>();
		// Binding is by position: the i-th "Role" child takes mRolesInfo[i], so there must be at
		// least as many configs as such children.
		for (int i = 0; i < childs.Length; ++i){
			GameObject go = childs[i];
			if (go.name == "Role"){
				RoleController rc = go.GetComponent<RoleController>();
				mRoles.Add(rc);
			}
		}

		for (int i = 0; i < mRoles.Count; ++i){
			RoleController rc = mRoles[i];
			RoleConf conf = mRolesInfo[i];
			Role role = new Role ();
			role.rId = (RoleId)conf.RoleId;
			role.photo = conf.RolePhoto;
			role.description = conf.RoleDescription;
			rc.InitWithRole(role);
		}
	}

	public RoleController CreatRole(RoleId role_id, float position_x){
		// GetRoleConf returns null for an id that no config matches, and the lines below read
		// fields from the result.
		RoleConf conf = GetRoleConf(role_id);

		Role role = new Role ();
		role.rId = role_id;
		role.photo = conf.RolePhoto;
		role.description = conf.RoleDescription;

		//生成该角色
		GameObject go = Object.Instantiate(mRolePrefab) as GameObject;
		Transform this_trans = go.transform;
		this_trans.parent = mRoleParent;
		// A new role is placed at position_x along the parent's local x axis, with identity
		// rotation and unit scale.
		this_trans.localPosition = new Vector3(position_x, 0, 0);
		this_trans.localRotation = Quaternion.identity;
		this_trans.localScale = Vector3.one;
		RoleController rc = go.GetComponent<RoleController>();
		rc.InitWithRole(role);
		// The list is still null here if Init has not run.
		if (mRoles == null){
			mRoles = new List<RoleController>();
		}
		mRoles.Add(rc);
		return rc;
	}

	RoleConf GetRoleConf(RoleId role_id){
		RoleConf r_conf = null;
		// Linear search; the first config with a matching id wins.
		for(int i = 0; i < mRolesInfo.Length; ++i){
			RoleConf conf = mRolesInfo[i];
			if (conf.RoleId == (int)role_id){
				r_conf = conf;
				break;
			}
		}
		return r_conf;
	}

	public RoleController GetRoleController(RoleId role_id){
		RoleController rc = null;
		for (int i = 0; i < mRoles.Count; ++i){
			RoleController r = mRoles[i];
			if (r.Role.rId == role_id){
				rc = r;
				break;
			}
		}
		// A role not yet tracked is created at x = 0 and added to mRoles, so later lookups find
		// it.
		if (rc == null){
			rc = CreatRole(role_id, 0);
		}
		return rc;
	}

	public void ResetRoles(){
		// Re-enables dragging on every tracked card.
		foreach (var item in mRoles){
			item.Reset();
		}
	}
}

/*
 * Drives one role card on a rotating wheel. It holds the Role it shows, tints the photo and
 * toggles a shadow to mark selection, and turns a drag into a 72-degree rotation tween on
 * m_transRotateNode. mOnDragRunFlag blocks further drags until Reset or OpenDrag clears it, so one
 * drag gives one step; the finished tween calls OnTweenComplete on NameCreater's object. Update
 * keeps the card's world z equal to m_transAnchor's.
 */
using UnityEngine;

public class RoleController : MonoBehaviour {

	Transform mCacheTransform;
	public Transform CacheTransform{
		get{return mCacheTransform;}
	}

	Role mRole;
	public Role Role{
		get{return mRole;}
	}

	bool mOnDragRunFlag = false;
	public bool OnDragRunFlag{
		set{mOnDragRunFlag = value;}
	}

	public UITexture mPhoto;
	public UITexture m_teShadow;

	public Transform m_transRotateNode;
	public Transform m_transAnchor;
	public int m_currentPosIndex;
	public int CurrentPosIndex{
		get{return m_currentPosIndex;}
		set{m_currentPosIndex = value;}
	}

	public void InitWithRole(Role role){
		mRole = role;
		UINPCIcon512.SetTexture(mPhoto, mRole.photo);
	}

	void Awake(){
		mCacheTransform = gameObject.GetComponent<Transform>();
		// The card at position index 1 starts lit and selected; every other card starts dimmed
		// with its shadow off.
		LightOrDark(m_currentPosIndex == 1 ? true : false);
		DoSelect(m_currentPosIndex == 1 ? true : false);
	}

	void Update () {
		Vector3 thisPos = mCacheTransform.position;
		thisPos.z = m_transAnchor.position.z;
		mCacheTransform.position = thisPos;
	}
	
	public void OnDrag(Vector2 delta){
		TweenRotation tween_rotation = m_transRotateNode.GetComponent<TweenRotation>();
		// Drags are ignored while a rotation tween is still running.
		if (tween_rotation == null || !tween_rotation.enabled){
			if (!mOnDragRunFlag){
				// A rightward drag (positive x) sets Direction to false; a leftward or zero drag
				// sets it to true.
				NameCreater.Instance().Direction = delta.x > 0 ? false : true;

				Quaternion thisRotation = m_transRotateNode.localRotation;
				float z = thisRotation.eulerAngles.z;
				float end_z;
				if (delta.x > 0){
					// 72 degrees is a fifth of a turn, so five steps in one direction bring the
					// node back to its starting angle.
					end_z = z + 72.0f;
				}else{
					end_z = z - 72.0f;
				}
				Vector3 euler = new Vector3(thisRotation.eulerAngles.x, thisRotation.eulerAngles.y, end_z);
				thisRotation.eulerAngles = euler;
				tween_rotation = TweenRotation.Begin(m_transRotateNode.gameObject, 0.3f, thisRotation);
				// The finish callback is wired only when the tween component has no receiver yet.
				if (tween_rotation.eventReceiver == null){
					tween_rotation.eventReceiver = NameCreater.Instance().gameObject;
					tween_rotation.callWhenFinished = "OnTweenComplete";
				}

				mOnDragRunFlag = true;
			}
		}
	}

	public void Reset(){
		mOnDragRunFlag = false;
	}

	public void OpenDrag(){
		mOnDragRunFlag = false;
	}
	
	public void LightOrDarkTween(bool flag){
		if (flag){
			TweenColor.Begin(m_teShadow.gameObject, 0.3f, Color.white);
		}else{
			TweenColor.Begin(m_teShadow.gameObject, 0.3f, Color.black);
		}
	}
	
	public void LightOrDark(bool flag){
		if (flag){
			mPhoto.color = Color.white;
		}else{
			// A dimmed photo uses grey (103 on each colour channel) at full alpha.
			mPhoto.color = new Color32(103,103,103,255);
		}
	}
	
	public void DoSelect(bool flag){
		// The shadow widget's enabled state is what marks the card as selected.
		m_teShadow.enabled = flag;
	}
}

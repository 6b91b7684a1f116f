/*
 * Shows one formula's details: name, product icon, description, required and owned currency,
 * required time and six material slots. Initiate loads the formula configuration, the player info
 * and an atlas, and it must run before ExpressData. ExpressData also decides FormulaValid from the
 * player's money and alchemy level. The material slots are the children of a 'Materials' child
 * found in Awake. Each slot keeps at most one material prefab instance, reused when present and
 * rebuilt otherwise.
 */
using UnityEngine;
using Extension;

public class FormulaDetailController : BasePanelController
{
	#region New Methods and Properties

	private long mId = 0;
	private FormulaConfigure mFormulaInfo = null;

	private UIAtlas mAtlas;

	public UILabel mName;
	public UILabel mDesp;

	public UILabel mDistributionRequirement;

	private Transform[] mMateriasParent;
	private GameObject mMaterialPrefab;

	public UILabel mNeedCurrency;
	public UILabel mOwnCurrency;

	public void Initiate(long pId)
	{
		mId = pId;

		DataCenter data = SingletonProvider<DataCenter>.Instance;
		mFormulaInfo = data.GetFormulaFromId(mId);
		mPlayerInfo = data.PlayerInfo;

		string atlas_name = mFormulaInfo.AtlasName;
		// The atlas prefab is loaded from Resources by the formula's atlas name. The error log
		// fires when the prefab carries no UIAtlas component.
		GameObject go = Resources.Load("Atlases/" + atlas_name, typeof(GameObject)) as GameObject;
		mAtlas = go.GetComponent<UIAtlas>();

		if(mAtlas == null)
		{
			Debug.LogError("load atlas error");
		}
	}

	public long Id
	{
		get	{return mId;}
	}

	private PlayerInfo mPlayerInfo;

	private bool mFormulaValid = false;
	public bool FormulaValid
	{
		get	{return mFormulaValid;}
		set { mFormulaValid = value; }
	}

    public UITexture m_textureProductIcon;

	#endregion

	#region Singleton

	private static FormulaDetailController mInstance = null;

	public static FormulaDetailController Instance()
	{
		return mInstance;
	}

	#endregion

	#region Unity API

	void Awake()
	{
		mInstance = this;

		Transform materials = transform.FindChild("Materials");

		// Slot order follows the child order under Materials, and ExpressData indexes slots 0
		// through 5, so six children are expected.
		GameObject[] materias = materials.GetChilds();
		mMateriasParent = new Transform[materias.Length];
		for(int i =0; i < materias.Length; i++)
		{
			GameObject obj = materias[i];
			Transform t = obj.transform;
			mMateriasParent[i] = t;
		}
		
		mMaterialPrefab = Resources.Load("Prefabs/Metallurge/Material") as GameObject;
		if(mMaterialPrefab == null)
		{
			Debug.LogError("load material prefab error");
		}
	}

	void Start()
	{

	}

	#endregion



	#region Public Methods

	public void ExpressData()
	{
		mName.text = Localization.instance.Get(mFormulaInfo.FormulaName);

		// Maid card formulas draw their icon through UIMaidIcon128; every other type goes through
		// UIItemIcon96.
		if(mFormulaInfo.FormulaType == FORMULA_TYPE.MAID_CARD)
		{
			UIMaidIcon128.SetTexture(m_textureProductIcon, mFormulaInfo.SpriteName);
		}
		else
			UIItemIcon96.SetTexture(m_textureProductIcon, mFormulaInfo.SpriteName);

		mDesp.text = Localization.instance.Get(mFormulaInfo.FormulaDescription);

		mNeedCurrency.text = mFormulaInfo.RequireCurrency.ToString();
		mOwnCurrency.text = mPlayerInfo.profile.money.ToString();

		// The TimeSpan reads RequireTime as seconds. For example, 3725 gives 1 hour, 2 minutes and
		// 5 seconds, and each nonzero part is followed by its localized unit. A value of 0 leaves
		// the label empty.
		System.TimeSpan ts = new System.TimeSpan(0, 0, mFormulaInfo.RequireTime);

		string text = string.Empty;

		if(ts.Hours != 0)
		{
			text += ts.Hours + Localization.instance.Get("pam_hour");
		}
		if(ts.Minutes != 0)
		{
			text += ts.Minutes + Localization.instance.Get("pam_minute");
		}
		if(ts.Seconds != 0)
		{
			text += ts.Seconds + Localization.instance.Get("pam_second");
		}

		mDistributionRequirement.text = text;

		// Validity starts true. It is cleared when the cost exceeds the player's money, which also
		// turns the cost red, or when the required alchemy level exceeds the player's. Equal
		// values pass.
		mFormulaValid = true;
		if(mFormulaInfo.RequireCurrency > mPlayerInfo.profile.money)
		{
			mNeedCurrency.color = Color.red;
			mFormulaValid = false;
		}
		else
		{
			mNeedCurrency.color = new Color32(200, 200, 200, 255);
		}

		if(mFormulaInfo.RequireAlchemyLevel > mPlayerInfo.profile.AlchemyLevel())
		{
			mFormulaValid = false;
		}

		Transform t;
		MaterialController mc;

		// Each of the six slots shows its material when that material id is nonzero and is emptied
		// otherwise.
		t = mMateriasParent[0];
		if(mFormulaInfo.Material1ID != 0)
		{
			mc = DoOperateMaterial(t);
			mc.Initiate(mFormulaInfo.Material1ID, mFormulaInfo.Material1Count);
			mc.ExpressData();
		}
		else
		{
			ClearMaterials(t);
		}

		t = mMateriasParent[1];
		if(mFormulaInfo.Material2ID != 0)
		{
			mc = DoOperateMaterial(t);
			mc.Initiate(mFormulaInfo.Material2ID, mFormulaInfo.Material2Count);
			mc.ExpressData();
		}
		else
		{
			ClearMaterials(t);
		}

		t = mMateriasParent[2];
		if(mFormulaInfo.Material3ID != 0)
		{
			mc = DoOperateMaterial(t);
			mc.Initiate(mFormulaInfo.Material3ID, mFormulaInfo.Material3Count);
			mc.ExpressData();
		}
		else
		{
			ClearMaterials(t);
		}

		t = mMateriasParent[3];
		if(mFormulaInfo.Material4ID != 0)
		{
			mc = DoOperateMaterial(t);
			mc.Initiate(mFormulaInfo.Material4ID, mFormulaInfo.Material4Count);
			mc.ExpressData();
		}
		else
		{
			ClearMaterials(t);
		}

		t = mMateriasParent[4];
		if(mFormulaInfo.Material5ID != 0)
		{
			mc = DoOperateMaterial(t);
			mc.Initiate(mFormulaInfo.Material5ID, mFormulaInfo.Material5Count);
			mc.ExpressData();
		}
		else
		{
			ClearMaterials(t);
		}

		t = mMateriasParent[5];
		if(mFormulaInfo.Material6ID != 0)
		{
			mc = DoOperateMaterial(t);
			mc.Initiate(mFormulaInfo.Material6ID, mFormulaInfo.Material6Count);
			mc.ExpressData();
		}
		else
		{
			ClearMaterials(t);
		}
	}
	#endregion



	#region Private Methods

	/// <summary>
	/// Instantiates the material prefab under the slot with zero local offset, identity rotation
	/// and unit scale, and returns its MaterialController.
	/// </summary>
	private MaterialController CreateMaterial(Transform parent)
	{
		GameObject go = Instantiate(mMaterialPrefab) as GameObject;
		Transform t = go.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;

		MaterialController mc = go.GetComponent<MaterialController>();

		return mc;
	}

	/// <summary>
	/// Unity's Destroy takes effect after the current update, so parent.childCount still counts
	/// these children until then.
	/// </summary>
	private void ClearMaterials(Transform parent)
	{
		GameObject[] materials = parent.GetChilds();

		foreach(GameObject item in materials)
		{
			Destroy(item);
		}
	}

	/// <summary>
	/// Returns the slot's material controller. It creates one in an empty slot, reuses the only
	/// child when there is one, and clears then recreates when more than one child is present.
	/// </summary>
	private MaterialController DoOperateMaterial(Transform parent)
	{
		MaterialController mc = null;
		int count = parent.childCount;

		if(count == 0)
		{
			mc = CreateMaterial(parent);
		}
		else if(count == 1)
		{
			Transform t = parent.GetChild(0);
			MaterialController mater = t.GetComponent<MaterialController>();
			mc = mater;


		}
		else
		{
			ClearMaterials(parent);
			mc = CreateMaterial(parent);

		}

		return mc;
	}

	/// <summary>
	/// Returns the first slot that has no children, or null when every slot is occupied.
	/// </summary>
	private Transform GetParent()
	{
		Transform t = null;

		for(int i=0; i<mMateriasParent.Length; i++)
		{
			Transform parent = mMateriasParent[i];

			if(parent.childCount == 0)
			{
				t = parent;
				break;
			}
		}

		return t;
	}

	#endregion

}

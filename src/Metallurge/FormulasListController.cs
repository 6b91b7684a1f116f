/*
 * Builds and draws the scrolling formula list. Initiate sorts all formula configurations by
 * required alchemy level, then by id. It drops formulas whose unlocking mission id is beyond the
 * player's current mission and formulas flagged expired. The remaining ids are stored as a full
 * array plus battle, maid and special arrays, and during a tutorial Initiate also starts the
 * detail panel on one formula. ExpressData and UpdateList destroy the current rows, reset the
 * scroll position and clip, then add one row per id, starting at y -55 and stepping 110 downward.
 * Initiate must run before either drawing method.
 */
using UnityEngine;
using Extension;
using System.Collections.Generic;
using TreasureBoxSystem;
using System;

public class FormulasListController : BasePanelController
{

	#region New Methods and Properties

	private float mDistanceBetweenFormulas = 110.0f;
	private const int BEGIN_POS_Y_VALUE = -55;

	private long[] mFormulas;

	private long[] mFormulasBattle;
	private long[] mFormulasMaid;
	private long[] mFormulasSpecial;

	private GameObject mFormulaPrefab;

	private float mInitialPosYValue;

	private Vector4 mInitialClip;

	private System.Collections.Generic.List<SingleFormulaController> mListFormulasController;

	public void Initiate()
	{
		DataCenter data = SingletonProvider<DataCenter>.Instance;
		FormulaConfigure[] formulas = data.FormulasInfo;
		// This exchange pass orders the array by RequireAlchemyLevel. The list sort below then
		// sets the final order, using id as a tie-breaker.
		for(int i = 0; i < formulas.Length - 1; ++i)
		{
			FormulaConfigure cg1 = formulas[i];
			for(int j = i + 1; j < formulas.Length; ++j)
			{
				FormulaConfigure cg2 = formulas[j];
				if(cg1.RequireAlchemyLevel > cg2.RequireAlchemyLevel)
				{
					FormulaConfigure temp = formulas[i];
					formulas[i] = formulas[j];
					formulas[j] = temp;
				}
			}
		}

		List<FormulaConfigure> listFormulas = new List<FormulaConfigure>();
		listFormulas.AddRange(formulas);

		// Nulls sort first; otherwise lower level comes first, and equal levels fall back to lower
		// FormulaId. For example, (level 3, id 9), (level 1, id 7), (level 3, id 2) becomes ids 7,
		// 2, 9.
		listFormulas.Sort((x, y) =>
			{
				if(x == null && y == null)
				{
					return 0;
				}
				else if (x == null)
				{
					return -1;
				}
				else if (y == null)
				{
					return 1;
				}
				else
				{
					if(x.RequireAlchemyLevel == y.RequireAlchemyLevel)
					{
						return x.FormulaId.CompareTo(y.FormulaId);
					}
					else
					{
						return x.RequireAlchemyLevel.CompareTo(y.RequireAlchemyLevel);
					}
				}
			});

		// Removals are collected first because a List cannot be changed while foreach enumerates
		// it. A formula with no mission entry is kept.
		List<FormulaConfigure> delete_formulas = new List<FormulaConfigure>();
		foreach(FormulaConfigure item in listFormulas)
		{
			MissionFormulaNeedId mfn = data.MissionFormulaNeedIdConf.Find(x => x.FormulaId == item.FormulaId);
			if(mfn != null && mfn.MissionId > Singleton<PlayerInfoManager>.ins.MissionEngine.GetMissionId())
			{
				delete_formulas.Add(item);
			}
		}

		foreach(FormulaConfigure item in delete_formulas)
		{
			listFormulas.Remove(item);
		}

		List<FormulaConfigure> legalSkill = new List<FormulaConfigure>();

		if(listFormulas != null)
		{
			for(int i = 0; i < listFormulas.Count; i++)
			{
				FormulaConfigure fc = listFormulas[i];

				// Only formulas whose FormulaExpired is 0 survive into the id arrays.
				if(fc.FormulaExpired == 0)
				{
					legalSkill.Add(fc);
				}
			}
		}

		listFormulas = legalSkill;

		formulas = listFormulas.ToArray();
		List<long> templistFormulas = new List<long>();
		List<long> listFormulasBattle = new List<long>();
		List<long> listFormulasMaid = new List<long>();
		List<long> listFormulasSpecial = new List<long>();

		for(int i=0; i<formulas.Length; ++i)
		{
			FormulaConfigure cg = formulas[i];
			long id = cg.FormulaId;
			templistFormulas.Add(id);

			FORMULA_TYPE type = cg.FormulaType;
			// TASK ids join the special list and MAID_CARD ids join the maid list. Any other type
			// appears only in the full list.
			switch(type)
			{
			case FORMULA_TYPE.BATTLE:
				listFormulasBattle.Add(id);
				break;
			case FORMULA_TYPE.MAID:
				listFormulasMaid.Add(id);
				break;
			case FORMULA_TYPE.SPECIAL:
				listFormulasSpecial.Add(id);
				break;
			case FORMULA_TYPE.TASK:
				listFormulasSpecial.Add(id);
				break;
			case FORMULA_TYPE.MAID_CARD:
				listFormulasMaid.Add(id);
				break;
			}
		}

		mFormulas = templistFormulas.ToArray();

		mFormulasBattle = listFormulasBattle.ToArray();
		mFormulasMaid = listFormulasMaid.ToArray();
		mFormulasSpecial = listFormulasSpecial.ToArray();

		// The loop leaves initIdSelect at the first id whose type is not TASK, or at the last id
		// when every one is TASK.
		if(Singleton<TutorialManager>.ins.IsInTutorial)
		{
			long initIdSelect = 0;

			for(int i = 0; i < mFormulas.Length; i++)
			{
				initIdSelect = mFormulas[i];
				FormulaConfigure formulaInfo = data.GetFormulaFromId(initIdSelect);
				if(formulaInfo.FormulaType != FORMULA_TYPE.TASK){
					break;
				}
			}

			if(initIdSelect != 0)
			{
				FormulaDetailController.Instance().Initiate(initIdSelect);
			}
			else
			{
				FormulaDetailController.Instance().Initiate(mFormulas[0]);
			}
		}
	}

	#endregion



	#region Singleton

	private static FormulasListController mInstance = null;
	public static FormulasListController Instance()
	{
		return mInstance;
	}

	private void Awake()
	{
		mInstance = this;

		mCachedTrans = gameObject.transform;

		mFormulaPrefab = Resources.Load("Prefabs/Metallurge/SingleFormula") as GameObject;
		if(mFormulaPrefab == null)
		{
			string error = "load formula prefab error";
			Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
			Debug.LogError(error);
		}

		// The starting y and clip range are recorded here so RestorePos can return to them after
		// each redraw.
		mInitialPosYValue = mCachedTrans.localPosition.y;
		mInitialClip = gameObject.GetComponent<UIPanel>().clipRange;
	}

	

	#endregion



	#region Unity API

	void Start()
	{
	}

	#endregion

	/// <summary>
	/// Kept in PlayerPrefs, so the target id survives across sessions; 0 means no jump.
	/// </summary>
	public int JumpToFormalaID
	{
        get { return PlayerPrefs.GetInt("FormulasListControllerJumpToPositionIndexValue", 0); }
        set { PlayerPrefs.SetInt("FormulasListControllerJumpToPositionIndexValue", value); }
	}
	#region Public Methods

	/// <summary>
	/// type defaults to 0, and only ALCHEMYABLE filters, keeping formulas whose product max is
	/// above 0. During a tutorial TASK formulas are skipped. Positions advance only for drawn rows,
	/// so skipped formulas leave no gaps.
	/// </summary>
	public void ExpressData(FORMULA_TYPE type = 0)
	{
		DeleteAllFormulas();

		float initial_pos = BEGIN_POS_Y_VALUE;

		int total_count = 0;
		for(int i = 0; i < mFormulas.Length; i++)
		{
			long item = mFormulas[i];
			if (type == FORMULA_TYPE.ALCHEMYABLE)
			{
				if (SingletonProvider<DataCenter>.Instance.GetFormulaProductMax(item) <= 0)
					continue;
			}

			if(Singleton<TutorialManager>.ins.IsInTutorial)
			{
				if(SingletonProvider<DataCenter>.Instance.GetFormulaFromId(item).FormulaType == FORMULA_TYPE.TASK)
				{
					continue;
				}
			}
			total_count++;
			SingleFormulaController sfc = CreateSingleFormula(initial_pos);
			if(mListFormulasController == null)
			{
				mListFormulasController = new List<SingleFormulaController>();
			}
			mListFormulasController.Add(sfc);
			sfc.Initiate(item);
			sfc.ExpressData();

			initial_pos -= mDistanceBetweenFormulas;
		}

		if (JumpToFormalaID == 0)
			return;

		// tind is an index into the full id array, not into the drawn rows, and scrolling happens
		// only when it is above 0.
		int tind = mFormulas.FindIndex(x => x == JumpToFormalaID);

		if (tind > 0)
		{
			UIDraggablePanel panel = this.GetComponent<UIDraggablePanel>();
			// Maps the index to a 0 to 1 drag amount over the drawn row count. For example, tind 5
			// with 11 rows gives (5-1)/(11-1) = 0.4; with one row or none the amount is 0.
			var al = total_count > 1 ? Mathf.Clamp01((float)(tind - 1) / (float)(total_count - 1)) : 0f;


			panel.SetDragAmount( 0f, al, false, false);
		}
	}

	private SingleFormulaController CreateSingleFormula(float y_value)
	{
		GameObject go = Instantiate(mFormulaPrefab) as GameObject;
		Transform t = go.transform;
		t.parent = mCachedTrans;
		t.localPosition = new Vector3(0.0f, y_value, 0.0f);
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;

		SingleFormulaController sfc = go.GetComponent<SingleFormulaController>();

		return sfc;
	}

	/// <summary>
	/// Draws one category array without the ALCHEMYABLE, tutorial or jump handling, and these rows
	/// are not added to mListFormulasController. Types other than BATTLE, MAID and SPECIAL show an
	/// error box, log, and leave the list empty.
	/// </summary>
	public void UpdateList(FORMULA_TYPE type)
	{
		DeleteAllFormulas();

		long[] formulas_to_be_show = null;

		switch(type)
		{
		case FORMULA_TYPE.BATTLE:
			formulas_to_be_show = mFormulasBattle;
			break;
		case FORMULA_TYPE.MAID:
			formulas_to_be_show = mFormulasMaid;
			break;
		case FORMULA_TYPE.SPECIAL:
			formulas_to_be_show = mFormulasSpecial;
			break;
		default:
			break;
		}

		if(formulas_to_be_show == null)
		{
			string error = "formulas null";
			Singleton<MenuMessageBox>.ins.Show(error, string.Empty);
			Debug.LogError(error);
			return;
		}

		float initial_pos = BEGIN_POS_Y_VALUE;

		for(int i = 0; i < formulas_to_be_show.Length; i++)
		{
			long item = formulas_to_be_show[i];
			SingleFormulaController sfc = CreateSingleFormula(initial_pos);
			sfc.Initiate(item);
			sfc.ExpressData();

			initial_pos -= mDistanceBetweenFormulas;
		}
			
	}

	/// <summary>
	/// Destroys every child except the objects named 'HeadView' and 'ScrollBar', then restores the
	/// position and clip.
	/// </summary>
	public void DeleteAllFormulas()
	{
		GameObject[] childs = mCachedTrans.GetChilds();
		foreach(GameObject item in childs)
		{
			if(item.name != "HeadView" && item.name != "ScrollBar")
			{
				Destroy(item);
			}
		}

		RestorePos();
	}

	#endregion



	#region Private Methods

	/// <summary>
	/// Puts the panel back at the y recorded in Awake and restores its clip range, so a fresh list
	/// starts at the top.
	/// </summary>
	private void RestorePos()
	{
		Vector3 pos = mCachedTrans.localPosition;
		pos.y = mInitialPosYValue;
		mCachedTrans.localPosition = pos;
		gameObject.GetComponent<UIPanel>().clipRange = mInitialClip;
	}

	/// <summary>
	/// Simulates a select click on the first row that ExpressData added.
	/// </summary>
	private void ClickFirstFormulaController()
	{
		if(mListFormulasController[0] != null)
		{
			mListFormulasController[0].OnButtonSelectClick(mListFormulasController[0].gameObject);
		}
	}
	#endregion
}

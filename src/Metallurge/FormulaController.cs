/*
 * Runs the formula picking panel. It shows the active filter on a button label, lets a popup wheel
 * choose among five filter keys, and asks the formula list singleton to redraw for that category.
 * Confirming loads the formula held by the detail singleton into the main panel's current alchemy
 * pot, but only when the detail marked it valid. Both confirm and cancel then return to the
 * alchemy panel. The chosen key lives in mCurrentSelect; null means no filter was picked, and
 * cancel resets it to null.
 */
using UnityEngine;
using Extension;

public class FormulaController : BasePanelController
{

	#region New Methods and Properties

	private FormulaConfigure[] mFormulasInfo;

	public GameObject mButtonFilt;

	public UILabel m_LabButtonFilt;

	/// <summary>
	/// Holds one of the five localization keys offered by the wheel, or null; while null the label
	/// shows the 'pam_all' text.
	/// </summary>
	private string mCurrentSelect = null;

	public string CurrentSelect
	{
		get { return mCurrentSelect; }
		set { mCurrentSelect = value; }
	}

	public GameObject mButtonSure;
	public GameObject mButtonCancel;

	public void Initiate()
	{
		FormulasListController.Instance().Initiate();
	}
		
	#endregion



	#region Singleton
		
	private static FormulaController mInstance = null;

	/// <summary>
	/// Set in Awake, so this is null until the component wakes, and a later instance replaces it.
	/// </summary>
	public static FormulaController Instance()
	{
		return mInstance;
	}

	private void Awake()
	{
		mInstance = this;
		mCachedTrans = transform;
	}
		
	#endregion



	#region Unity API

	void Start()
	{
		UIEventListener.Get(mButtonFilt).onClick += OnButtonFiltClick;
		UIEventListener.Get(mButtonSure).onClick += OnButtonSureClick;
		UIEventListener.Get(mButtonCancel).onClick += OnButtonCancelClick;
	}

	private void Destroy()
	{
		UIEventListener.Get(mButtonSure).onClick -= OnButtonSureClick;
		UIEventListener.Get(mButtonCancel).onClick -= OnButtonCancelClick;
	}

	#endregion



	#region Public Methods

	public void ExpressData()
	{
		if(mCurrentSelect == null)
		{
			m_LabButtonFilt.text = Localization.instance.Get("pam_all");
		}
		else
		{
			m_LabButtonFilt.text = Localization.instance.Get(mCurrentSelect);
		}

		FormulasListController.Instance().ExpressData();
		FormulaDetailController.Instance().ExpressData();

		// A null filter matches no case, so the unfiltered list drawn above stays. Otherwise the
		// matching case redraws, because UpdateList and ExpressData both delete existing rows
		// first.
		switch(mCurrentSelect)
		{
		case "pam_all":
			FormulasListController.Instance().ExpressData();
			break;
		case "pam_maid":
			FormulasListController.Instance().UpdateList(FORMULA_TYPE.MAID);
			break;
		case "pam_battle":
			FormulasListController.Instance().UpdateList(FORMULA_TYPE.BATTLE);
			break;
		case "pam_special":
			FormulasListController.Instance().UpdateList(FORMULA_TYPE.SPECIAL);
			break;
		case "pam_alchemyable":
			FormulasListController.Instance().ExpressData(FORMULA_TYPE.ALCHEMYABLE);
			break;
		}
	}

	#endregion


	#region OnButtonClick

	void OnButtonFiltClick(GameObject go)
	{
		string[] elements = new string[]{"pam_all", "pam_maid", "pam_battle", "pam_special", "pam_alchemyable"};
		Singleton<MenuPopupWheel>.ins.Show(elements, mCurrentSelect, OnPopUpWheelComp);
	}

	void OnPopUpWheelComp(string selection)
	{
		// Picking the filter already shown skips the redraw and label update.
		if(selection == mCurrentSelect)
		{
			return;
		}

		switch(selection)
		{
		case "pam_all":
			FormulasListController.Instance().ExpressData();
			break;
		case "pam_maid":
			FormulasListController.Instance().UpdateList(FORMULA_TYPE.MAID);
			break;
		case "pam_battle":
			FormulasListController.Instance().UpdateList(FORMULA_TYPE.BATTLE);
			break;
		case "pam_special":
			FormulasListController.Instance().UpdateList(FORMULA_TYPE.SPECIAL);
			break;
		case "pam_alchemyable":
			FormulasListController.Instance().ExpressData(FORMULA_TYPE.ALCHEMYABLE);
			break;
		}

		mCurrentSelect = selection;
		m_LabButtonFilt.text = Localization.instance.Get(selection);
	}

	void OnButtonSureClick(GameObject go)
	{
		// FormulaValid is computed by FormulaDetailController.ExpressData. It is false when money
		// or alchemy level is too low.
		if(!FormulaDetailController.Instance().FormulaValid)
		{
			return;
		}

		DataCenter data = SingletonProvider<DataCenter>.Instance;
		var mainPanel = MainPanelController.Instance();

		data.LoadFormula(mainPanel.CurrentAlchemyPotId, FormulaDetailController.Instance().Id);

		MetallurgePanelManager.Instance().ShowPanel(METALLURGE_PANEL.ALCHEMY);
	}

	void OnButtonCancelClick(GameObject go)
	{
		mCurrentSelect = null;

		MetallurgePanelManager.Instance().ShowPanel(METALLURGE_PANEL.ALCHEMY);
	}

	#endregion
}

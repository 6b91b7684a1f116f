/*
 * Records the parameters of a mission plot dialogue so that PlotController.Start can read them
 * when the plot menu loads. Show stores the section, main or branch choice and animation flag,
 * looks up the section's first content id, opens the menu, adds the end handler and marks the
 * controller as a plot dialogue. Hide clears ShowFlag and tears down NPCs and the menu.
 */
using UnityEngine;

public class PlotDialogue : SingletonProvider<PlotDialogue>
{
	//show falg
	private bool mShowFlag = false;
	/// <summary>
	/// True between Show and Hide; PlotController.Start uses it to tell a mission dialogue from a
	/// beginner-guide one.
	/// </summary>
	public bool ShowFlag
	{
		get
		{
			return mShowFlag;
		}
		set
		{
			mShowFlag = value;
		}
	}

    

    private void Initiate()
    {
    }

    public void Show(int section_id,PlotController.DelegateDialogueEnd pDelegate = null,bool is_main = true,bool is_anim = false,bool stopBGMFirst  = false)
    {
		if (stopBGMFirst) {
			MonoSingleton<AudioManager>.ins.StopBGM();
		}
		mShowFlag = true;
		mIsMain = is_main;
		mIsAnim = is_anim;
		mSectionId = section_id;
		Singleton<MenuPlot>.ins.Show(true);

		SectionInfoConf[] sections;
		// Main and branch missions use separate section tables; IsMain later tells
		// PlotController.Start which set of tables to load.
		if (is_main) {
			sections = StaticConfigure.ins.missionSectionsInfo;
		} else {
			sections = StaticConfigure.ins.branchMissionSectionsInfo;
		}
		bool found = false;
		for (int i = 0; i < sections.Length; i++) {
			SectionInfoConf section = sections[i];
			if (section.SectionId == section_id) {
				found = true;
				mStartContentId = section.StartContentId;
				break;
			}
		}
		// When no section matches, only an error is logged and StartContentId keeps its earlier
		// value.
		if (!found) {
			Debug.LogError("section not found, " + section_id);
		}
		// PlotController.Instance() must already be set here, or this line throws
		// NullReferenceException. Using += means handlers from repeated Show calls accumulate
		// until DialogueEnd clears them.
		PlotController.Instance().Delegate += pDelegate;
		PlotController.Instance().DialogueType = PlotController.E_DialogueType.Plot;
	}

    
	private bool mIsMain;
	public bool IsMain
	{
		get
		{
			return mIsMain;
		}
	}

	private int mSectionId;
	public int SectionId
	{
		get
		{
			return mSectionId;
		}
	}

	private int mStartContentId;
	public int StartContentId
	{
		get
		{
			return mStartContentId;
		}
	}

	private bool mIsAnim;
	public bool IsAnim
	{
		get
		{
			return mIsAnim;
		}
	}

    public void Hide()
    {
        mShowFlag = false;
        NPCFactory.Instance().ClearPool();
        Singleton<MenuPlot>.ins.Unload();
        
    }


}

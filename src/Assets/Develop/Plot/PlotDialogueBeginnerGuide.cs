/*
 * Records the parameters of a beginner-guide dialogue for PlotController.Start, which uses them
 * whenever PlotDialogue.ShowFlag is false. Show stores the section and animation flag, finds the
 * section's first content id in the beginner-guide section table, opens the plot menu and adds the
 * end handler to DelegateB. Hide tears down the NPC pool and the menu.
 */
using UnityEngine;

public class PlotDialogueBeginnerGuide : SingletonProvider<PlotDialogueBeginnerGuide>
{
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

	public void Show(int section_id,PlotController.DelegateDialogueEnd pDelegate = null,bool is_anim = false,bool stopBGMFirst = false)
	{
		if (stopBGMFirst) {
			MonoSingleton<AudioManager>.ins.StopBGM();
		}
		mIsAnim = is_anim;
		mSectionId = section_id;
		Singleton<MenuPlot>.ins.Show(true);

		SectionInfoConf[] sections = StaticConfigure.ins.sections;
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
		// The handler runs at BeginnerGuideDialogueEnd; if none was added, that step shows an
		// error message box instead.
		PlotController.Instance().DelegateB += pDelegate;
		PlotController.Instance().DialogueType = PlotController.E_DialogueType.BeginnerGuide;
	}

    public void Hide()
    {
        NPCFactory.Instance().ClearPool();
        Singleton<MenuPlot>.ins.Unload();
    }


}

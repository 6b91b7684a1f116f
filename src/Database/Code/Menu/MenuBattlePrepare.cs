/*
 * Battle preparation menu with three entry points. The log-based Show replays a recorded battle as
 * a Tutorial battle and applies any position swap in the log. The ID-based Show builds the local
 * player's front units for the Tower or Explore formation, plus an optional assist, and adds the
 * opponents. ShowBoss does the same without an assist. Each entry point stores the background, BGM
 * and callback, calls base.Show, takes the controller as UIMenuBattlePrepare, initializes it, and
 * fades in. Unloading passes m_battleLog to the callback once; it is null for live battles.
 */
using UnityEngine;

public class MenuBattlePrepare : MenuBase<MenuBattlePrepare>
{
    /// <summary>
    /// Assigned after base.Show in each entry point. GetOppositUnit returns null while this is
    /// null.
    /// </summary>
    public UIMenuBattlePrepare m_menuCtrl;

    public BattleLog m_battleLog;

    public bool m_redoBattle;

    /// <summary>
    /// Copies of the front maids, made before battle by writing each one to protobuf and reading it
    /// back.
    /// </summary>
    public System.Collections.Generic.List<MaidInfo> m_maidsBeforeBattle;
    /// <summary>
    /// Applied to the local units through TryApplyFormation in both the live Show and ShowBoss.
    /// </summary>
    public BattleFormation m_lastBattleFormation;

    /// <summary>
    /// Called at most once per show, because both unload paths clear it after calling it.
    /// </summary>
    System.Action<BattleLog> m_onFinished;
    bool m_playWarning;

    public string m_BGPath;
    public string m_BGM;

	public int m_revengeFlag;
	public int m_quickBattle;
	public TowerInfo m_towerInfo;

    public void Show(BattleLog battleLog, bool redoBattle, Texture texBattle, string BGPath, string BGM, System.Action<BattleLog> onFinished)
    {
        m_battleLog = battleLog;
        m_redoBattle = redoBattle;
        m_maidsBeforeBattle = null;
        m_BGPath = BGPath;
        m_BGM = BGM;
		m_revengeFlag = 0;
        m_onFinished = onFinished;
        m_playWarning = false;

        System.Collections.Generic.List<BattleUnit> units = m_battleLog.m_init.AllUnits;
        // Swaps the positions of the team-1 units named by the first two entries. For example,
        // with {2,4} the unit at 2 moves to 4 and the unit at 4 moves to 2.
        if(m_battleLog.m_swapPosArray != null && m_battleLog.m_swapPosArray.Length >=2)
        {
            System.Collections.Generic.List<BattleUnit> units1 = m_battleLog.m_init.Team1Units;
            BattleUnit unit1 = units1.Find((x) => { return x.m_position == m_battleLog.m_swapPosArray[0]; });
            BattleUnit unit2 = units1.Find((x) => { return x.m_position == m_battleLog.m_swapPosArray[1]; });
            int pos = unit1.m_position;
            unit1.m_position = unit2.m_position;
            unit2.m_position = pos;
        }
        

        // The player-0 assist from the log is passed to the controller as a Friend assist.
        BattleUnit assistUnit0 = units.Find((x) => { return x.m_playerID == 0 && x.HasAttribute(E_BattleUnitType.Assist); });

        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattlePrepare;
        // A replay always initializes with battle ID 0 and type Tutorial.
        m_menuCtrl.Initialize(0, E_BattleType.Tutorial, units, 0, 1, assistUnit0, E_BattleAssistType.Friend, texBattle);
        
        FadeIn();
    }

    public void Show(int battleID, E_BattleType battleType, System.Collections.Generic.List<BattleUnit> units, BattleUnit assist, E_BattleAssistType assistType, Texture texBattle, bool playWarning, string BGPath, string BGM, System.Action<BattleLog> onFinished, int revengeFlag)
    {
        // Logs the tutorial action only while the "BGB2_Explore" tutorial is running.
        if (Singleton<TutorialManager>.ins.IsInTutorial && Singleton<TutorialManager>.ins.CurTutorialName == "BGB2_Explore")
        {
            MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial",5,battleID, -1);
        }
        m_battleLog = null;
        m_BGPath = BGPath;
        m_BGM = BGM;
		m_revengeFlag = revengeFlag;

        // Tower battles use the Tower formation. Every other battle type uses Explore.
        E_FormationCategory formationType = battleType == E_BattleType.Tower ? E_FormationCategory.Tower : E_FormationCategory.Explore;
        System.Collections.Generic.List<BattleUnit> units0 = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontBattleUnits( formationType );
        
        m_maidsBeforeBattle = new System.Collections.Generic.List<MaidInfo>();
        System.Collections.Generic.List<MaidInfo> maidInfos = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontMaids( formationType );
        foreach (MaidInfo mi in maidInfos)
        {
            MaidInfo new_mi = mi.ToProtoBuff().FromProtoBuff<MaidInfo>();
            m_maidsBeforeBattle.Add(new_mi);
        }

        if (assist != null)
        {
            // Moves the assist onto player 0's side and flags it as Assist, so the slot UI shows
            // the marker.
            assist.m_playerID = 0;
            assist.m_attribute |= (int)E_BattleUnitType.Assist;
            units0.Add(assist);
        }
        BattleUnitExtension.TryApplyFormation(units0, m_lastBattleFormation);

        System.Collections.Generic.List<BattleUnit> allUnits = new System.Collections.Generic.List<BattleUnit>();
        allUnits.AddRange(units0);
        // Local units come first, then the opponents.
        allUnits.AddRange(units);

        m_onFinished = onFinished;
        m_playWarning = playWarning;

        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattlePrepare;
        m_menuCtrl.Initialize(battleID , battleType, allUnits, 0, 1, assist, assistType, texBattle);
        
        FadeIn();

    }

    /// <summary>
    /// Boss battles start with no assist, no warning animation and no battle texture.
    /// </summary>
    public void ShowBoss(int bossPlayerId_, int bossLv_, E_BattleType battleType, System.Collections.Generic.List<BattleUnit> units, string BGPath, string BGM, System.Action<BattleLog> onFinished)
    {
        m_battleLog = null;
        m_BGPath = BGPath;
        m_BGM = BGM;
        m_revengeFlag = 0;

        E_FormationCategory formationType = battleType == E_BattleType.Tower ? E_FormationCategory.Tower : E_FormationCategory.Explore;
        System.Collections.Generic.List<BattleUnit> units0 = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontBattleUnits(formationType);

        m_maidsBeforeBattle = new System.Collections.Generic.List<MaidInfo>();
        System.Collections.Generic.List<MaidInfo> maidInfos = Singleton<PlayerInfoManager>.ins.LocalPlayer.GetFrontMaids(formationType);
        foreach (MaidInfo mi in maidInfos)
        {
            MaidInfo new_mi = mi.ToProtoBuff().FromProtoBuff<MaidInfo>();
            m_maidsBeforeBattle.Add(new_mi);
        }

        BattleUnitExtension.TryApplyFormation(units0, m_lastBattleFormation);

        System.Collections.Generic.List<BattleUnit> allUnits = new System.Collections.Generic.List<BattleUnit>();
        allUnits.AddRange(units0);
        allUnits.AddRange(units);

        m_onFinished = onFinished;
        m_playWarning = false;

        base.Show(true);
        m_menuCtrl = Controller as UIMenuBattlePrepare;
        m_menuCtrl.InitializeBoss(bossPlayerId_, bossLv_, battleType, allUnits, 0, 1, null, E_BattleAssistType.None, null);

        FadeIn();
    }

    public override void Unload()
    {
        base.Unload();
        // Restores the BGM. UnloadAndKeepBGM skips this step.
        BattleProxy.ResumeBGM();

        if (m_onFinished != null)
        {
            m_onFinished(m_battleLog);
            m_onFinished = null;
        }
    }

    public void UnloadAndKeepBGM()
    {
        base.Unload();
        if (m_onFinished != null)
        {
            m_onFinished(m_battleLog);
            m_onFinished = null;
        }
    }

    /// <summary>
    /// Input stays blocked until the fade-in ends. The order is the explore animation (only when a
    /// render texture exists), then the warning (when requested), then the fade-in, then OpenInput.
    /// </summary>
    public override void FadeIn()
    {
        BlockInput();

        if (m_menuCtrl.m_renderTexture == null)
        {
            if (m_playWarning)
            {
                // The foreground is set to black before the warning plays.
                m_menuCtrl.m_texFG.color = Color.black;
                PlayWarning(() =>
                {
                    m_menuCtrl.m_fadeInAnim.Play(OpenInput);
                });
            }
            else
            {
                m_menuCtrl.m_fadeInAnim.Play(OpenInput);
            }
        }
        else
        {
            if (m_playWarning)
            {
                m_menuCtrl.m_exploreAnim.Play(() =>
                {
                    PlayWarning(() =>
                    {
                        m_menuCtrl.m_fadeInAnim.Play(OpenInput);
                    });
                });
            }
            else
            {
                m_menuCtrl.m_exploreAnim.Play(() =>
                {
                    m_menuCtrl.m_fadeInAnim.Play(OpenInput);
                });
            }
        }
    }


    /// <summary>
    /// This overload reopens input itself when the animation ends, then destroys the instance.
    /// </summary>
    public void PlayWarning()
    {
        GameObject warning = Resources.Load("Prefabs/AnimWarning") as GameObject;
        // The instance is parented two levels above the foreground texture.
        Transform instance = MonoUtil.CreatePrefab(warning,"AnimWarning", m_menuCtrl.m_texFG.cachedTransform.parent.parent);
        instance.GetComponent<UIAnimController>().Play(() =>
        {
            OpenInput();
            GameObject.Destroy(instance.gameObject);
        });
    }

    public void PlayWarning(System.Action onEnd)
    {
        GameObject warning = Resources.Load("Prefabs/AnimWarning") as GameObject;
        Transform instance = MonoUtil.CreatePrefab(warning, "AnimWarning", m_menuCtrl.m_texFG.cachedTransform.parent.parent);
        instance.GetComponent<UIAnimController>().Play(() =>
        {
            // The callback runs before the warning instance is destroyed.
            onEnd();
            GameObject.Destroy(instance.gameObject);
        });
    }

    /// <summary>
    /// The opposite unit has the same position but a different player ID. Returns null when there
    /// is no controller or no match.
    /// </summary>
    public BattleUnit GetOppositUnit(long playerID, int position)
    {
		if( m_menuCtrl == null )
			return null;
        return m_menuCtrl.m_units.Find((x) => { return x.m_position == position && x.m_playerID != playerID; });
    }
}

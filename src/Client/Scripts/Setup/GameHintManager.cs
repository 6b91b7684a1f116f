/*
 * Answers whether a given kind of hint should show as new. Mail and friend requests are read from
 * a notification bitmask that SetFlag replaces, while the other hint types are computed on each
 * call from live player, alchemy, carriage, tower, stage and item data. In local connection mode
 * ResetFlag clears bits directly. In server mode, ResetFlag and UpdateNotifyFlags only send
 * requests tagged E_SignalType.OnNotifyFlag. RespNotifyFlag describes a JSON body with a single
 * flag field.
 */
using UnityEngine;
using CodeTitans.JSon;

public class GameHintManager : MonoSingleton<GameHintManager>
{
	/// <summary>
	/// Bitmask tested and cleared with E_HintType values as masks; zero means no pending
	/// notification.
	/// </summary>
	private uint m_lastNotifyFlag	= 0;

	/// <summary>
	/// Overwrites the whole mask rather than OR-ing bits into it.
	/// </summary>
	public void SetFlag(uint flag)
    {
        Debug.Log("Set notify flag: " + flag);
		m_lastNotifyFlag = flag;
	}

	/// <summary>
	/// Local mode clears the bits in place; for example, a mask of 6 with a hint value of 2 becomes
	/// 4.
	/// </summary>
	public void ResetFlag(E_HintType hintType)
    {
        if (WWWConnect.ins.State == E_ConnectionState.Local)
        {
            //本地（单机）模式直接清除标记
            m_lastNotifyFlag &= (uint)~hintType;
        }
        else
        {
            //服务器模式给服务器发清除标记的信号
            var req = new SimpleJson.JsonObject();
            req.Add("mask", (uint)hintType);

            // The mask is not changed here in server mode; it changes only when SetFlag is called.
            WWWConnect.ins.Request("area.mailHandler.clearNotifyFlag", req, E_SignalType.OnNotifyFlag);
        }
	}

	/// <summary>
	/// Types with no case here, and CanMakeSoul with no matching item, return false.
	/// </summary>
	public bool IsNew(E_HintType hintType)
    {
        switch (hintType)
        {
            case E_HintType.NewMail:
            case E_HintType.NewFriendRequest:
                // True when any bit of the hint value is set in the mask.
                return (m_lastNotifyFlag & (uint)(int)hintType) != 0;

            case E_HintType.AlchemyComplete:
                bool isFinish = false;
                // True as soon as one pot is Complete; no pots means false.
                foreach (var pot in SingletonProvider<DataCenter>.Instance.PlayerInfo.pots)
                {
                    if (pot.Complete == true)
                    {
                        isFinish = true;
                        break;
                    }
                }
                return isFinish;

            case E_HintType.NewQuest:
                if (PlayerInfoManager.ins.LocalPlayer == null || PlayerInfoManager.ins.MissionEngine == null || PlayerInfoManager.ins.BranchEngine == null)
                {
                    return false;
                }

                PlayerInfo pInfo = PlayerInfoManager.ins.LocalPlayer;
                // While pre-mission tutorials remain, a quest is new once the player level reaches
                // the next tutorial's unlockLv; for example, index 1 with unlockLv 5 becomes new
                // at level 5. After them, the mission engine decides.
                if (pInfo.profile.tutorialIndex < TutorialManager.ins.TutorialsBeforeMission.Length)
                {
                    int tutorialIndex = pInfo.profile.tutorialIndex;
                    int tutorialID = TutorialManager.ins.TutorialsBeforeMission[tutorialIndex].m_id;

                    TutorialConfigure turorialConfig = StaticConfigure.ins.tutorials.Find(x => x.id == tutorialID);
                    if (turorialConfig == null)
                    {
                        return false;
                    }

                    return pInfo.profile.lv >= turorialConfig.unlockLv;
                }
                else
                {
                    return PlayerInfoManager.ins.MissionEngine.HaveTaskToRun();
                }

            case E_HintType.NewSideQuest:
                if (PlayerInfoManager.ins.LocalPlayer == null || PlayerInfoManager.ins.MissionEngine == null || PlayerInfoManager.ins.BranchEngine == null)
                {
                    return false;
                }

                PlayerInfo pInfo2 = PlayerInfoManager.ins.LocalPlayer;
                // Side quests never show as new until every pre-mission tutorial is done.
                if (pInfo2.profile.tutorialIndex < TutorialManager.ins.TutorialsBeforeMission.Length)
                {
                    return false;
                }

                return PlayerInfoManager.ins.BranchEngine.HaveBranchToRun();

            case E_HintType.NewMap:
                if (PlayerInfoManager.ins.LocalPlayer == null || !GameStageData.HasInstance)
                {
                    return false;
                }

                int towerId = PlayerInfoManager.ins.TowerEngine.GetTowerInfo(1).current_tower;
                return GameStageData.ins.HasNewStage();

            case E_HintType.NewTower:
                return PlayerInfoManager.ins.TowerEngine.GetTowerNewTips();

            case E_HintType.NewMapOrTower:
                if (PlayerInfoManager.ins.LocalPlayer == null || !GameStageData.HasInstance)
                {
                    return false;
                }
                // New when either a new stage exists or the tower engine reports a tip.
                return GameStageData.ins.HasNewStage() || PlayerInfoManager.ins.TowerEngine.GetTowerNewTips();

            case E_HintType.MaidCountMax:
                // New when the maid list is at or above MaxMaidCount.
                return PlayerInfoManager.ins.LocalPlayer == null ? false : PlayerInfoManager.ins.LocalPlayer.maidList.Count >= PlayerInfoManager.ins.LocalPlayer.profile.MaxMaidCount;

            case E_HintType.AlchemyComplete1:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }

                // AlchemyComplete1 to 3 check slots 0, 1 and 2.
                return SingletonProvider<DataCenter>.Instance.GetAlchemyIsComplete(0);

            case E_HintType.AlchemyComplete2:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }

                return SingletonProvider<DataCenter>.Instance.GetAlchemyIsComplete(1);

            case E_HintType.AlchemyComplete3:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }

                return SingletonProvider<DataCenter>.Instance.GetAlchemyIsComplete(2);

            case E_HintType.CollectComplete:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }

                // New when any non-null carriage is waiting in ToHarvest.
                return PlayerInfoManager.ins.LocalPlayer.carriageList.Exists(x => x != null && x.State == CarriageInfo.E_State.ToHarvest);

            case E_HintType.CollectComplete1:
                // CollectComplete1 to 3 read carriage slots 0, 1 and 2.
                CarriageInfo info1 = CarriageInfo.GetCarriageInfo(PlayerInfoManager.ins.LocalPlayer, 0);
                return info1.State == CarriageInfo.E_State.ToHarvest;

            case E_HintType.CollectComplete2:
                CarriageInfo info2 = CarriageInfo.GetCarriageInfo(PlayerInfoManager.ins.LocalPlayer, 1);
                return info2.State == CarriageInfo.E_State.ToHarvest;

            case E_HintType.CollectComplete3:
                CarriageInfo info3 = CarriageInfo.GetCarriageInfo(PlayerInfoManager.ins.LocalPlayer, 2);
                return info3.State == CarriageInfo.E_State.ToHarvest;

            case E_HintType.NewAchievementTotal:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }

                // The total is new when either achievement flag is exactly 1.
                if (PlayerInfoManager.ins.LocalPlayer.profile.achievementFlag0 == 1 ||
                    PlayerInfoManager.ins.LocalPlayer.profile.achievementFlag1 == 1)
                {
                    return true;
                }
                return false;

            case E_HintType.NewDailyActivityAchievement:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }
                return PlayerInfoManager.ins.LocalPlayer.profile.achievementFlag0 == 1;

            case E_HintType.NewSubAchievement:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }
                return PlayerInfoManager.ins.LocalPlayer.profile.achievementFlag1 == 1;

            case E_HintType.NewDailyLoginReward:
                if (PlayerInfoManager.ins.LocalPlayer == null)
                {
                    return false;
                }
                return PlayerInfoManager.ins.LocalPlayer.profile.monthlyShineFlag == 1;

            case E_HintType.CanMakeSoul:
                PlayerInfo info = PlayerInfoManager.ins.LocalPlayer;
                if (info == null || info.items == null)
                {
                    return false;
                }

                // New when any held item matches a pve chip's pveChipID with an amount of at least
                // requireChips; for example, 12 held against 10 required counts.
                for (int i = 0; i < info.items.Length; i++)
                {
                    for (int j = 0; j < StaticConfigure.ins.pveChips.Length; j++)
                    {
                        if (StaticConfigure.ins.pveChips[j].pveChipID == info.items[i].configid &&
                            info.items[i].amount >= StaticConfigure.ins.pveChips[j].requireChips)
                        {
                            return true;
                        }
                    }
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Only server mode asks for the flags; local mode keeps the mask as it is.
    /// </summary>
    public void UpdateNotifyFlags()
    {
        if (WWWConnect.ins.State != E_ConnectionState.Local)
        {
            var req = new SimpleJson.JsonObject();
            WWWConnect.ins.Request("area.mailHandler.getNotifyFlag", req, E_SignalType.OnNotifyFlag);
        }
    }
}

/// <summary>
/// Response body holding the notify mask as one unsigned field.
/// </summary>
[JSonSerializable]
public class RespNotifyFlag
{
    [JSonMember]
    public uint flag;
}

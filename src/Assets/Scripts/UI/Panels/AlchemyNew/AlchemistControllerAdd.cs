/*
 * Makes a pot's "+" slot open the maid picker for that pot, then writes the picked maids back into
 * the shared 12-slot formation. Initiate binds the component to a pot index and id and caches that
 * pot's info from DataCenter. ExpressData and the click handler both read that cached info, so
 * Initiate has to run first. On click, if the pot is Idle, every relevant maid is sorted into
 * excluded, already-selected or free entries and handed to MenuMaidSelection. The picked ids come
 * back to OnSelectComplete, which rebuilds the formation through EliminateFormating, stores it on
 * MainPanelController, redraws and records whether it changed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extension;

public class AlchemistControllerAdd : MonoBehaviour
{
    #region 私有成员

    /// <summary>
    /// 关联的丹炉id
    /// </summary>
    private int mAlchemyPotId;

    /// <summary>
    /// 关联的丹炉配置信息
    /// </summary>
    private AlchemyPotInfo mAlchemyPotInfo;

    /// <summary>
    /// 关联的丹炉索引
    /// </summary>
    private int mAlchemyPotIndex;

    #endregion

    #region 公开成员

    /// <summary>
    /// + 图标
    /// </summary>
    public GameObject mAdd;

    /// <summary>
    /// 缓存上次配置
    /// </summary>
    private long[] lastFormation;

    #endregion

    #region 属性

    /// <summary>
    /// 获取关联丹炉的Id
    /// </summary>
    /// <value>关联的丹炉Id</value>
    public int AlchemyPotId
    {
        get { return mAlchemyPotId; }
        set { mAlchemyPotId = value; }
    }

    #endregion

    #region 公开方法

    /// <summary>
    /// Takes the pot's position index first and its id second, the reverse of
    /// AlchemyPotViewController.Initiate. The pot info is looked up once and kept, so later state
    /// checks read that cached object.
    /// </summary>
    public void Initiate(int pot_index, int pot_id)
    {

        mAlchemyPotIndex = pot_index;
        mAlchemyPotId = pot_id;

        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;

        mAlchemyPotInfo = dataCenter.GetAlchemyPotInfoFromId(mAlchemyPotId);
    }

    /// <summary>
    /// The "+" icon is visible only while the cached pot is Idle and hidden in every other state.
    /// mAlchemyPotInfo is null until Initiate has run.
    /// </summary>
    public void ExpressData()
    {

        if (mAlchemyPotInfo.PotState == AlchemyPotState.Idle)
        {
            mAdd.SetActive(true);
        }
        else
        {
            mAdd.SetActive(false);
        }

    }

    #endregion

    #region 私有方法

    private void Start()
    {
        // The click is registered on this component's own GameObject, so the whole slot acts as
        // the button.
        UIEventListener.Get(gameObject).onClick += OnButtonAddClick;
    }

    /// <summary>
    /// "+"按钮回调
    /// </summary>
    private void OnButtonAddClick(GameObject go = null)
    {
        // A click on a pot in any state other than Idle does nothing.
        if (mAlchemyPotInfo.PotState == AlchemyPotState.Idle)
        {
            DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;

			var battleMaids = dataCenter.GetBattleMaids();
            long[] battle_player_maid_ids = new long[battleMaids.Length];

            for (int i = 0; i < battleMaids.Length; i++)
                battle_player_maid_ids[i] = battleMaids[i].id;

            List<long> metallurge_maid_ids = new List<long>();

            List<long> other_pot_maid_ids = new List<long>();

            List<long> all_other_pot_maid_ids = new List<long>();

            // Walks every pot and reads its members from the current formation by pot position.
            // Members of Metallurge pots go to metallurge_maid_ids, including this pot if it is
            // working. Members of other, non-working pots go to other_pot_maid_ids. Members of
            // every other pot, whatever its state, go to all_other_pot_maid_ids.
            for (int i = 0; i < dataCenter.AlchemyPotsInfo.Length; i++)
            {
                AlchemyPotInfo pot_info = dataCenter.AlchemyPotsInfo[i];
                long[] curFormation = dataCenter.GetSinglePotMembers(MainPanelController.Instance().CurrentFormation,
                        i);

                if (pot_info.PotState == AlchemyPotState.Metallurge)
                {

                    metallurge_maid_ids.AddRange(curFormation);
                }
                else
                {
                    if (i != mAlchemyPotIndex)
                    {
                        other_pot_maid_ids.AddRange(curFormation);
                    }
                }

                if (i != mAlchemyPotIndex)
                {
                    all_other_pot_maid_ids.AddRange(curFormation);
                }
            }


            long[]AlchemyMaidIds = metallurge_maid_ids.ToArray();
            long[] otherPotMaidIds = other_pot_maid_ids.ToArray();
            long[] allOtherPotMaidIds = all_other_pot_maid_ids.ToArray();



            // Resolves each id list to MaidInfo objects taken from the player's owned maids.
            MaidInfo[] metallurge_maids = dataCenter.GetMaidInfoFromId(AlchemyMaidIds, dataCenter.PlayerInfo.maids);
            MaidInfo[] other_pot_maids = dataCenter.GetMaidInfoFromId(otherPotMaidIds, dataCenter.PlayerInfo.maids);
            MaidInfo[] all_other_pot_maids = dataCenter.GetMaidInfoFromId(allOtherPotMaidIds, dataCenter.PlayerInfo.maids);

            // Check if exist save configure
            List<int> otherPotMaidsConfigIDs = new List<int>();
            // Collects the config ids used by the other pots. A config id seen twice among them
            // triggers a log error and a message box, but the loop continues and the id is stored
            // once.
            for (int i = 0; i < all_other_pot_maids.Length; i++)
            {
                int configID = all_other_pot_maids[i].configid;
                if (otherPotMaidsConfigIDs.Contains(configID))
                {
                    const string ERROR = "have save configure maid in alchemy";
                    Debug.LogError(ERROR);
                    Singleton<MenuMessageBox>.ins.Show(ERROR);
                }
                else
                {
                    otherPotMaidsConfigIDs.Add(configID);
                }
            }



            // 当前可选女仆
            long[] currentMaidIds = dataCenter.GetSinglePotMembers(MainPanelController.Instance().CurrentFormation, mAlchemyPotIndex);
            // The maids already placed in this pot; further down they are listed as selected.
            MaidInfo[] currentMaids = dataCenter.GetMaidInfoFromId(currentMaidIds, dataCenter.PlayerInfo.maids);

            // 总女仆减去已用女仆等于剩余可用女仆
            MaidInfo[] totalLickedMaids = dataCenter.PlayerInfo.maids.Except(dataCenter.PlayerInfo.maids.Except(battleMaids)).ToArray();
            // The double Except just above leaves the owned maids that also appear in battleMaids,
            // so this line keeps every owned maid not in the battle team. Matching uses MaidInfo's
            // equality, and Except also drops repeated entries.
            MaidInfo[] totalMaidsExceptSelect = dataCenter.PlayerInfo.maids.Except(totalLickedMaids).ToArray();

            // Removes maids in working pots, in other idle pots and in this pot, leaving the
            // candidates for the free list.
            totalMaidsExceptSelect = totalMaidsExceptSelect.Except(metallurge_maids).ToArray();
            totalMaidsExceptSelect = totalMaidsExceptSelect.Except(other_pot_maids).ToArray();
            totalMaidsExceptSelect = totalMaidsExceptSelect.Except(currentMaids).ToArray();

            // 过滤掉锁配置女仆
            List<MaidInfo> availableMaidInfos = new List<MaidInfo>();
            List<MaidInfo> configExistMaidInfos = new List<MaidInfo>();
            // Splits the candidates. A maid whose config id already appears in another pot goes to
            // configExistMaidInfos and is shown as excluded; the rest stay free. Example: another
            // pot holds a maid with config id 1001, so an owned maid with config id 1001 lands in
            // configExistMaidInfos.
            foreach (MaidInfo maid in totalMaidsExceptSelect)
            {
                if (!otherPotMaidsConfigIDs.Contains(maid.configid))
                {
		    availableMaidInfos.Add(maid);
                }
                else
                {
                    configExistMaidInfos.Add(maid);
                }
            }
            totalMaidsExceptSelect = availableMaidInfos.ToArray();


            // 显示女仆列表
            List<MaidSelNode> lstSelectMaidData = new List<MaidSelNode>();

            // other use
            foreach (MaidInfo info in metallurge_maids)
            {
                // Entries are added in groups: working pots, other pots, battle team, same config,
                // this pot's current maids, then free maids. A maid that fits several groups gets
                // one node per group.
                MaidSelNode node = new MaidSelNode();
                node.m_info = info;
                node.m_isExcluded = true;
                node.m_reason = Localization.instance.Get("pam_alchemying");
                lstSelectMaidData.Add(node);
            }

            // other use
            foreach (MaidInfo info in other_pot_maids)
            {
                MaidSelNode node = new MaidSelNode();
                node.m_info = info;
                node.m_isExcluded = true;
                node.m_reason = Localization.instance.Get("pam_selected_by_other_pot");
                lstSelectMaidData.Add(node);
            }

            // battle
            foreach (MaidInfo info in battleMaids)
            {
                MaidSelNode node = new MaidSelNode();
                node.m_info = info;
                node.m_isExcluded = true;
                node.m_reason = Localization.instance.Get("pam_selected_by_battle_team");
                lstSelectMaidData.Add(node);
            }

            // battlesame
            foreach (MaidInfo info in configExistMaidInfos)
            {
                MaidSelNode node = new MaidSelNode();
                node.m_info = info;
                node.m_isExcluded = true;
                node.m_reason = Localization.instance.Get("pam_other_pot_exist_same_configure_id");
                lstSelectMaidData.Add(node);
            }

            // current use
            foreach (MaidInfo info in currentMaids)
            {
                MaidSelNode node = new MaidSelNode();
                node.m_info = info;
                // This pot's current maids are marked selected rather than excluded, so they enter
                // the picker as the current choice.
                node.m_isSelected = true;
                lstSelectMaidData.Add(node);
            }

            // idle
            foreach (MaidInfo info in totalMaidsExceptSelect)
            {
                MaidSelNode node = new MaidSelNode();
                node.m_info = info;
                lstSelectMaidData.Add(node);
            }

            // tower Check
            long[] frontMaids = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tower_formation.SubArray(0, 4);
            // Tower front and combo ids come from the local player's tower formation through the
            // SubArray extension. The loop below uses them to override the nodes built above.
            long[] comboMaids = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.tower_formation.SubArray(4, 8);
            foreach (MaidSelNode info in lstSelectMaidData)
            {
                // The checks run in order front, combo, carriage, and each match clears
                // m_isSelected. A current maid of this pot who is also in the tower or a carriage
                // therefore stays listed but excluded.
                if (frontMaids.Exists(info.m_info.id))  // Tower Front Check
                {
                    info.m_isSelected = false;
                    info.m_isExcluded = true;
                    info.m_reason = "MAID_ReasonInTowerFront";
                }
                else if (comboMaids.Exists(info.m_info.id))  // Tower Combo Check
                {
                    info.m_isSelected = false;
                    info.m_isExcluded = true;
                    info.m_reason = "MAID_ReasonInTowerCombo";
                }
                else // Carriage Check
                {
                    if (CarriageInfo.IsInCarriage(Singleton<PlayerInfoManager>.ins.LocalPlayer, info.m_info.id))
                    {
                        info.m_isSelected = false;
                        info.m_isExcluded = true;
                        info.m_reason = "MAID_ReasonCarriage";
                    }
                }
            }

            // 初始化阵型缓存
			lastFormation = MainPanelController.Instance().CurrentFormation;
            
            // The formation was cached just before this call for the comparison in
            // OnSelectComplete. EliminateFormating assigns a fresh array instead of writing into
            // the old one, so the cached array keeps the pre-pick ids. The picker reports the
            // chosen ids to OnSelectComplete.
            Singleton<MenuMaidSelection>.ins.Show(
                lstSelectMaidData, 4,
                MainPanelController.Instance().GetCurrentCPEliminateCurrentPot(),
                dataCenter.PlayerInfo.CP, false, OnSelectComplete);
        }
    }

    /// <summary>
    /// Opens the picker with two fixed maid entries built here, not read from the player, and
    /// routes the result to OnTutorialMaidSelected.
    /// </summary>
    private void OnTutorialSelectMaid()
    {
        List<MaidSelNode> inList = new List<MaidSelNode>();
        inList.Add(new MaidSelNode
        {
            m_info = new MaidInfo
            {
                id = 11,
                configid = 1001,
                lv = 1
            }
        });
        inList.Add(new MaidSelNode
        {
            m_info = new MaidInfo
            {
                id = 12,
                configid = 2011,
                lv = 1
            }
        });
        Singleton<MenuMaidSelection>.ins.Show(inList, 4, 0, 0, false, OnTutorialMaidSelected, false);
    }

    /// <summary>
    /// Same write-back as OnSelectComplete, but mIsChangedFormation is not updated.
    /// </summary>
    void OnTutorialMaidSelected(long[] maidIDs)
    {
        long[] curFormation = MainPanelController.Instance().CurrentFormation;
        this.EliminateFormating(maidIDs, ref curFormation, mAlchemyPotIndex);
        MainPanelController.Instance().CurrentFormation = curFormation;
        MainPanelController.Instance().ExpressData();
    }


    /// <summary>
    /// 女仆选择结束
    /// </summary>
    private void OnSelectComplete(long[] select_maids)
    {
        long[] curFormation = MainPanelController.Instance().CurrentFormation;
        this.EliminateFormating(select_maids, ref curFormation, mAlchemyPotIndex);
        MainPanelController.Instance().CurrentFormation = curFormation;
        // After the redraw, mIsChangedFormation becomes true only if the new formation differs
        // element by element from the one cached when the picker opened. Picking the same maids
        // into the same slots leaves it false.
        MainPanelController.Instance().ExpressData();

        // 修改成功调转主界面
        MainPanelController.Instance().mIsChangedFormation = !lastFormation.SequenceEqual(MainPanelController.Instance().CurrentFormation);

    }


    /// <summary>
    /// 使配方中仅保留当前阵容
    /// </summary>
    private void EliminateFormating(long[] select_maids, ref long[] formation, int pot_index)
    {
        // The formation holds 12 ids, four slots per pot: pot 0 uses 0–3, pot 1 uses 4–7 and pot 2
        // uses 8–11. Slots a pot doesn't fill stay 0. Each pot's list must hold at most four ids,
        // or CopyTo throws.
        long[] new_formation = new long[12];
        DataCenter dataCenter = SingletonProvider<DataCenter>.Instance;

        AlchemyPotInfo[] potsInfo = dataCenter.AlchemyPotsInfo;

        long[] first_maids = dataCenter.GetSinglePotMembers(formation, 0);
        long[] secnd_maids = dataCenter.GetSinglePotMembers(formation, 1);
        long[] third_maids = dataCenter.GetSinglePotMembers(formation, 2);

        // The chosen pot takes select_maids outright. The two other pots lose any of those maids
        // unless they are Metallurge, whose members stay untouched. Example: pot_index 1,
        // select_maids [5,6], pot 0 idle with [5,7], pot 2 working with [6,8]. Pot 0 becomes [7],
        // pot 1 [5,6], pot 2 keeps [6,8], giving [7,0,0,0,5,6,0,0,6,8,0,0]. Any other pot_index
        // keeps all three lists as read.
        switch (pot_index)
        {
            case 0:
                first_maids = select_maids;
                if (potsInfo[1].PotState != AlchemyPotState.Metallurge)
                {
                    secnd_maids = secnd_maids.Except(select_maids).ToArray();
                }

                if (potsInfo[2].PotState != AlchemyPotState.Metallurge)
                {
                    third_maids = third_maids.Except(select_maids).ToArray();
                }
                break;
            case 1:
                secnd_maids = select_maids;
                if (potsInfo[0].PotState != AlchemyPotState.Metallurge)
                {
                    first_maids = first_maids.Except(select_maids).ToArray();
                }

                if (potsInfo[2].PotState != AlchemyPotState.Metallurge)
                {
                    third_maids = third_maids.Except(select_maids).ToArray();
                }
                break;
            case 2:
                third_maids = select_maids;
                if (potsInfo[0].PotState != AlchemyPotState.Metallurge)
                {
                    first_maids = first_maids.Except(select_maids).ToArray();
                }

                if (potsInfo[1].PotState != AlchemyPotState.Metallurge)
                {
                    secnd_maids = secnd_maids.Except(select_maids).ToArray();
                }
                break;
            default:
                break;
        }

        first_maids.CopyTo(new_formation, 0);
        secnd_maids.CopyTo(new_formation, 4);
        third_maids.CopyTo(new_formation, 8);
        // The caller's reference is replaced with the new array; the array passed in is not
        // written to.
        formation = new_formation;
    }

    #endregion
}

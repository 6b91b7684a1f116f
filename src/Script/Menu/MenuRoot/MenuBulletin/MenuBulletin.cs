/*
 * Loads the bulletin list as protobuf bytes, then asks the server about those bulletin ids, and
 * only after the reply shows the menu and hands the list to its UI controller. The ids from the
 * reply are kept in m_readBulletinList, which the controller reads to decide whether to show a
 * reward button and adds to after a successful reward request. OpenMenu turns a bulletin's jump
 * target into another menu and unloads this one when that target was handled.
 */
using MobageNative;
using SimpleJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeTitans.JSon;

public class MenuBulletin : MenuBase<MenuBulletin>
{
    /// <summary>
    /// Reply to the bulletin info request; get_ids may be missing, in which case no ids are
    /// recorded.
    /// </summary>
    [JSonSerializable]
    public class RespGetBulletinInfo
    {
        [JSonMember]
        public int[] get_ids;
    }

    /// <summary>
    /// Jump targets a bulletin can name; UIMenuBulletin parses the bulletin's menuName text into
    /// this enum, so that text must match a member name exactly.
    /// </summary>
    public enum E_MenuName
    {
        None,

        Store_Item,

        Store_Gold,

        Gacha,

        PVP,

        Adventure,

        Alchemy,

        Strengthen,

        BreakThrough,

        UpgradeStar,

        Ranking_Maid,

        Ranking_Ladder,

        Recharge,
    }

    public UIMenuBulletin m_menuCtrl;

    /// <summary>
    /// Bulletin ids whose reward button stays hidden; replaced on each Show and extended by the
    /// controller after a reward request succeeds.
    /// </summary>
    public List<int> m_readBulletinList = new List<int>();

    public void Show()
    {
        MonoSingleton<CKResMgr>.ins.AsyncLoad("../WWWLoad/BulletinRes/bulletins", (CKResMgr.CKRes res) =>
        {
            // A missing file and a failed decode both show the same error box and leave the menu
            // closed.
            if (res.m_bytes == null)
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_-2000"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
                return;
            }
            List<CKBulletin> bulletinList = null;
            try
            {
                bulletinList = res.m_bytes.FromProtoBuff<List<CKBulletin>>();
            }
            catch
            {
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_-2000"), string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
                return;
            }

            JsonObject reqData = new JsonObject();
            // Sends every decoded id, including bulletins outside their date range, because date
            // filtering only happens later in the controller.
            reqData.Add("check_ids", bulletinList.Select(x => x.id).ToArray());
            MonoSingleton<WWWConnect>.ins.Request("area.billboardHandler.getBillboardInfo", reqData, E_SignalType.OnBillboardInfo, data =>
            {
                if (data.StandardErrorHandler(null))
                {
                    return;
                }
                RespGetBulletinInfo respData = data.ToString().FromJSonString<RespGetBulletinInfo>();
                // Cleared before filling so ids from an earlier opening do not carry over; a null
                // get_ids leaves the list empty.
                m_readBulletinList.Clear();
                if (respData.get_ids != null)
                {
                    m_readBulletinList.AddRange(respData.get_ids);
                }
                // The menu appears only once the server has answered, and Controller is read after
                // base.Show so that Initialize runs on the controller of the menu just shown.
                base.Show(true);

                m_menuCtrl = Controller as UIMenuBulletin;
                m_menuCtrl.Initialize(bulletinList);
            });
        }, null, ".bytes", CKResMgr.E_AsyncLoadOptions.JAVA_URL | CKResMgr.E_AsyncLoadOptions.NoCache | CKResMgr.E_AsyncLoadOptions.LAN_ALLOWED);
    }

    /// <summary>
    /// Null, empty and the literal "None" all count as having no jump target.
    /// </summary>
    public static bool IsNull(string menuName)
    {
        return string.IsNullOrEmpty(menuName) || menuName == "None";
    }

    public void OpenMenu(E_MenuName menuName)
    {
        // Starts true so each handled target unloads the bulletin menu; None and unknown values
        // keep it open, Alchemy keeps it open only when MenuManager.OpenMenu returns false, and
        // Recharge closes it even when no bank UI is shown.
        bool bCloseThis = true;
        switch (menuName)
        {
            case E_MenuName.Store_Item:
                Singleton<MenuStore>.ins.Show(MenuStore.StorePage.BuyItem, null);
                break;
            case E_MenuName.Store_Gold:
                Singleton<MenuStore>.ins.Show(MenuStore.StorePage.ExchangeGold, null);
                break;
            case E_MenuName.Gacha:
                Singleton<MenuGacha>.ins.Show(null);
                break;
            case E_MenuName.PVP:
                Singleton<MenuPVP>.ins.Show();
                break;
            case E_MenuName.Adventure:
                Singleton<MenuWorldMap>.ins.Show(null);
                break;
            case E_MenuName.Alchemy:
                bCloseThis = !MenuManager.OpenMenu("MenuMetallurge");
                break;
            case E_MenuName.Strengthen:
                Singleton<MenuMaidStrengthen>.ins.Show();
                break;
            case E_MenuName.BreakThrough:
                Singleton<MenuMaidGive>.ins.Show();
                break;
            case E_MenuName.UpgradeStar:
                Singleton<MenuMaidCombine>.ins.Show();
                break;
            case E_MenuName.Ranking_Maid:
                Singleton<MenuRanking>.ins.Show(12);
                break;
            // Opens the PVP menu first and then its rank view on top of it.
            case E_MenuName.Ranking_Ladder:
                Singleton<MenuPVP>.ins.Show();
                Singleton<MenuPVPRank>.ins.Show();
                break;
            case E_MenuName.Recharge:
                if (Singleton<GameDefine>.ins.MOBAGE)
                {
                    MobageClient.Instance.showBankUI();
                }
                break;
            default:
                bCloseThis = false;
                break;
        }
        if (bCloseThis)
        {
            Unload();
        }
    }
}

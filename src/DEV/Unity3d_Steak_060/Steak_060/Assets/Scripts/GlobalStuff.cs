/*
 * Holds app-wide constants and a few helpers on a singleton reached through
 * SingletonProvider<Global>. The constants cover resource paths, server route strings passed to
 * request calls, and pot and gacha limits, and the instance also keeps per-session player fields.
 * ALCHEMY_LEVEL_MAX is taken from the last entry of StaticConfigure's alchemyExp table when the
 * static fields are initialised. The helpers cache the device id, intersect two lists by their
 * string form, build user info according to a build flag, and map the running platform to
 * DeviceOSType.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class Global : SingletonProvider<Global>
{
    public const string PREFAB_PATH = "Prefabs/";
    public const string PREFAB_PATH_PRO = "";
    public const string PREFAB_PATH_METALLURGE = "Prefabs/Metallurge/";
    public const string PREFAB_PATH_GACHA = "Prefabs/GaCha/";

    public const string ATLAS_PATH_METALLURGE = "Atlases/";

    public const int mUnitFrienPtReduceAlcheTime = 6;//1个F减少炼金时间
    

    public const int mAlchemistCount = 4;//女仆最大数量
    

    public Player mPlayer;
    public int mSelectRoleId;
    public string mInputName;
    //  used to mobage callBack number
    public int m_mobageCallbackNumber;

    //  used to loginname is mobageID or other ID(device Id)
    public bool m_loginNameIsMobageId;

    //  used to 获取设备ID
    private string m_deviceId;

    // used to send e to client_server
    #region ROUTE
    public const string CREATE_ROLE_ROUTE = "area.playerHandler.createRole";
    public const string START_ALCHEMY_ROUTE = "area.alchemyHandler.startAlchemy";
    public const string STOP_ALCHEMY_ROUTE = "area.alchemyHandler.abortAlchemy";
    public const string GET_PRODUCT_ROUTE = "area.alchemyHandler.extractAlchemy";
    public const string FINISH_RIGHT_NOW_ROUTE = "area.alchemyHandler.speedUpAlchemy";
    public const string ENSURE_ALCHEMY_MEMBERS_ROUTE = "area.playerHandler.adjustAlchemyInfo";
    public const string GET_ALCHEMY_INFORMATION_ROUTE = "area.alchemyHandler.getAlchemyInfo";
    public const string GACHA_ROUTE = "area.playerHandler.gacha";

    public const string SET_MISSION_INFO_ROUTE = "area.missionHandler.setMissionInfo";
    public const string SET_ONE_BRANCH_INFO_ROUTE = "area.missionHandler.setOneBranchInfo";
    #endregion

    #region POT

    /// <summary>
    /// This static initialiser runs once, when Global's static fields are first set up. It reads
    /// the Level of the final alchemyExp entry, so that table must be loaded and not empty by then,
    /// and its last entry alone sets the cap.
    /// </summary>
    public static int ALCHEMY_LEVEL_MAX = StaticConfigure.ins.alchemyExp[StaticConfigure.ins.alchemyExp.Length - 1].Level; //炼金术师等级上限

    public const int mAlchemyPotCount = 3; //炼金药壶数量

    #region MapServer
    //  map system
    public const string GET_LEVELINFO_ROUTE = "area.mapHandler.getLevelInfo";
    public const string GET_BOX_ROUTE = "area.mapHandler.openTreasureBox";
    public const string GET_MAPFINISH_ROUTE = "area.mapHandler.finishStage";
    public const string GET_SWEEPFINISH_ROUTE = "area.mapHandler.finishSweep";
    public const string GET_MAPLEAVE_ROUTE = "area.mapHandler.leaveStage";
    #endregion
    #endregion
    public const string NPC_PHOTO_IMAGE_PATH = "Images/NpcPhoto/";

    //  used to talking with story
    public const int MAX_COUNT_OF_TALKING_NPC = 3;

    #region constant
    public const float BANNER_HEIGHT = 64f;//批量恢复体力Panel高度,值由litteGrid确定
    //  used to only to hold the number of the array length of the matrial
    public const int FORMULA_MATRIAL_COUNT = 6;
    //  used to order sentence like war_atk
    public const char SPLIT_CHAR = '_';
    //  used to gacha has cost 10 FP
    public const int GACHA_FRIENDSHIP_POINT_NEEDED = 10;

    public const string ATLAS_PATH = "Atlases/";

    #endregion

    // visit mobage
    public const string REQUEST_TEMPLE_CREDENTIAL_ROUTE = "auth.mobageHandler.requestTempToken";
    public const string REQUEST_TOKEN_CREDENTIAL_ROUTE = "auth.mobageHandler.requestTokenCredential";
    public const string REQUEST_TRANSACTION_ROUTE = "area.mobageHandler.confirmBilling";
    //  used to for alche pot to the player's level
    public const int ALCHE_POT_1_UNLOCK_LEVEL = 1;
    /// <summary>
    /// Player level at which each of the mAlchemyPotCount pots opens; pot 1 is available from level
    /// 1.
    /// </summary>
    public const int ALCHE_POT_2_UNLOCK_LEVEL = 20;
    public const int ALCHE_POT_3_UNLOCK_LEVEL = 30;

    /// <summary>
    /// Reads SystemInfo.deviceUniqueIdentifier on first access and caches it in m_deviceId. An
    /// empty result fails the IsNullOrEmpty test, so the lookup is repeated on the next access.
    /// </summary>
    public string DeviceId
    {
        get
        {
            if (string.IsNullOrEmpty(m_deviceId))
            {
                m_deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
                Debug.Log("device id is " + m_deviceId);
            }
            return m_deviceId;
        }
    }

    /// <summary>
    /// Returns the items of pArr1 that also appear in pArr2, kept in pArr1's order and compared by
    /// ToString() rather than Equals. Each duplicate in pArr1 is kept, so [1,2,2,3] against [2,3,4]
    /// gives [2,2,3]. The result is null, not an empty list, when nothing matches or pArr1 is
    /// empty, so callers must check for null. At worst this costs pArr1.Count × pArr2.Count string
    /// comparisons.
    /// </summary>
    public List<T> ArraySubArray<T>(IList<T> pArr1, IList<T> pArr2)
    {
        List<T> destArr = null;

        //  find the can removed objects
        //  search the duplicate objects
        for (int i = 0; i < pArr1.Count; i++)
        {
            T t1 = pArr1[i];
            for (int j = 0; j < pArr2.Count; j++)
            {
                T t2 = pArr2[j];
                if (t1.ToString().Equals(t2.ToString()))
                {
                    //  no need to iterate others
                    //  so optimize
                    if (destArr == null)
                        destArr = new List<T>();
                    destArr.Add(t1);
                    break;
                }
            }
        }
        return destArr;
    }

    /// <summary>
    /// Fills a new MobageUserInfo from MobageClient when GameDefine's MOBAGE flag is on, and
    /// otherwise uses the fixed id "0" and name "MobageClose".
    /// </summary>
    public MobageUserInfo GetMobageUserInfo()
    {
        MobageUserInfo mobageUserInfo = new MobageUserInfo();
        if (Singleton<GameDefine>.ins.MOBAGE)
        {
            //  实际环境下的
            mobageUserInfo.m_userId = MobageClient.Instance.UserId;
            mobageUserInfo.m_userName = MobageClient.Instance.UserName;
        }
        else
        {
            //  debug环境下
            mobageUserInfo.m_userId = "0";
            mobageUserInfo.m_userName = "MobageClose";
        }
        return mobageUserInfo;
    }

    /// <summary>
    /// Maps Application.platform to DeviceOSType; every platform other than the three checked gives
    /// DeviceOSType.None.
    /// </summary>
    public DeviceOSType GetDeviceOSType()
    {
        DeviceOSType os = DeviceOSType.None;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            os = DeviceOSType.iOS;
        else if (Application.platform == RuntimePlatform.Android)
            os = DeviceOSType.Android;
        else if (Application.platform == RuntimePlatform.WP8Player)
            os = DeviceOSType.WindowsPhone;

        return os;
    }
}

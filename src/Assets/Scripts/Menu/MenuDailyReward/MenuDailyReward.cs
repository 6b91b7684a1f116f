/*
 * Fetches the player's monthly login-reward status from the server and opens the reward panel with
 * it. Show stores an optional close callback, shows a connecting overlay and requests the reward
 * list. The response handler turns the server's flags into a login state and a count of claimed
 * days, shows the base menu, then passes both to the panel controller's Init and Show in that
 * order. A failed response shows a message box whose callback unloads the menu. Close runs the
 * stored callback before unloading.
 */
using System;
using Assets.Scripts.Menu.Common;
using CodeTitans.JSon;
using ProtoBuf;
using SimpleJson;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Menu.MenuDailyReward
{
    /// <summary>
    /// Server reply for the reward list, readable as JSON and as protobuf. The two flag fields
    /// choose the login state, and flags is counted by its length after trimming '0' from both
    /// ends.
    /// </summary>
    [ProtoContract]
    [JSonSerializable]
	public class JsonResponseOfDailyLoginReward
	{
		[JSonMember, ProtoMember(1)]
		public int monthlyLogin;

		[JSonMember, ProtoMember(2)]
		public int monthlyFlag;

		[JSonMember, ProtoMember(3)]
		public int monthlyFillFlag;

		[JSonMember, ProtoMember(4)]
		public string flags;
	}

    public class MenuDailyReward : MenuBase<MenuDailyReward>
    {
        private Action _onCloseAction;

        /// <summary>
        /// The param argument is not read; the menu opens with no close callback and the method
        /// always returns true.
        /// </summary>
        public static bool OpenMenu(string param)
        {
            ins.Show();
            return true;
        }

        public UIDailyRewardController MenuCtrl { get; private set; }

        public override bool IsFullScreen
        {
            get { return false; }
        }

        /// <param name="onClose">
        /// if you want to excute a method while this Menu is closed, please add it.
        /// </param>
        public void Show(Action onClose = null)
        {
            // Overwritten on every Show, so only the latest caller's callback runs on Close.
            _onCloseAction = onClose;
            Singleton<MenuConnecting>.ins.Show();
            // The menu itself is shown only inside the callback, after the data arrives.
            MonoSingleton<WWWConnect>.ins.Request("area.achieveHandler.getMonthLoginRewardList", new JsonObject(),
                E_SignalType.OnRefreshDailyLoginReward, CallBackDailyLoginRewardData);
        }


        public void Close()
        {
            // The callback runs before Unload, so it sees the menu still loaded.
            if (_onCloseAction != null)
                _onCloseAction.Invoke();
            Unload();
        }

        #region CallBack
        void CallBackDailyLoginRewardData(JsonObject response)
        {
            Debug.Log("CallBackDailyLoginRewardData");
            // A null response and an error response both show a localized message box whose close
            // unloads the menu, which base.Show has not yet shown.
            if (response == null)
            {
                Singleton<MenuMessageBox>.ins.Show(
                    Localization.instance.Get("ERR_-2000"), string.Empty,
                    UIWidget.Pivot.Center, Unload);
                return;
            }
            if (response.IsError())
            {
                var errorCode = response.GetErrorCode();
                Singleton<MenuMessageBox>.ins.Show(
                    Localization.instance.Get("ERR_" + errorCode), string.Empty,
                    UIWidget.Pivot.Center, Unload);
                return;
            }
            // Re-parses the response through its string form into the typed reply.
            var serverRewardData = response.ToString().FromJSonString<JsonResponseOfDailyLoginReward>();
            // A '0' left after trimming zeros from both ends means zeros sit between other
            // characters, e.g. "1011" is logged and "0110" is not; only a warning is written and
            // processing continues.
            if (serverRewardData.flags == null || serverRewardData.flags.Trim(new[] { '0' }).Contains("0"))
            {
                Debug.LogWarning(">>>>[response]DailyLoginReward.flag:" + serverRewardData.flags);
            }

            // Trimmed length, so inner zeros are counted too: "0110" gives 2, "1011" gives 4, and
            // null gives 0.
            uint daysHasBeenTaken = (uint)(null != serverRewardData.flags ? serverRewardData.flags.Trim(new[] { '0' }).Length : 0);

            UIDailyRewardController.EveryDayLoginState state;
            // monthlyFlag 1 offers today's claim and monthlyFillFlag 1 a retroactive claim; any
            // other combination, including values other than 0 and 1, gives ClaimEnd.
            if(serverRewardData.monthlyFlag == 1 && serverRewardData.monthlyFillFlag == 1)
            {
                state = UIDailyRewardController.EveryDayLoginState.HaveTwoClaims;
            }
            else if(serverRewardData.monthlyFlag == 1 && serverRewardData.monthlyFillFlag == 0)
            {
                state = UIDailyRewardController.EveryDayLoginState.OnlyHaveAClaim;
            }
            else if(serverRewardData.monthlyFlag == 0 && serverRewardData.monthlyFillFlag == 1)
            {
                state = UIDailyRewardController.EveryDayLoginState.OnlyHaveARetroactiveClaim;
            }
            else
            {
                state= UIDailyRewardController.EveryDayLoginState.ClaimEnd;
            }
            
            // The base menu must be shown before Controller is read, because the controller is
            // cast from it here.
            base.Show(true);
            MenuCtrl = Controller as UIDailyRewardController;
            // If the controller is not a UIDailyRewardController, the menu stays open but is never
            // filled.
            if (MenuCtrl == null)
            {
                return;
            }
            // Init clamps the count and state before Show builds the day entries from them.
            MenuCtrl.Init(state, daysHasBeenTaken);
            MenuCtrl.Show();
        }
        #endregion
    }
}

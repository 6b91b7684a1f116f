/*
 * Shows the player's Mobage coin balance. Init or Refresh request the balance from
 * MobageService.getBalance, the callbacks record the reply and the outcome in CurrentUpdateState,
 * and the per-frame Update writes the labels once the state is Finish. IsDoing marks a pending
 * request, so overlapping Init or Refresh calls start no second one, while Finish, Failed and None
 * all allow a new request.
 */
namespace Assets.Scripts.Menu.MenuStoreUI.SubPanel {
    public class MobageCoinUI : Common.UIBaseControl {
        public UnityEngine.GameObject Main;
        public UILabel Title;
        public UILabel Value;

        /// <summary>
        /// 成功之后收到的消息
        /// </summary>
        private string _successfulMessage = null;

        public override void OnCreate() {
            gameObject.SetActive(true);
            // Main stays hidden until a balance arrives; Show is only called from Update after a
            // successful reply.
            Main.SetActive(false);
        }

        public override void Show() {
            Main.SetActive(true);
        }
        public void OnClickIcon() {
            UnityEngine.Debug.Log(GetType() + ">>OnClickIcon");
            // The bank UI opens only when the GameDefine MOBAGE flag is set; otherwise the tap
            // only logs.
            if (Singleton<GameDefine>.ins.MOBAGE)
                MobageClient.Instance.showBankUI();
        }

        /// <summary>
        /// 重写初始化方法
        /// </summary>
        public override void Init() {
            UnityEngine.Debug.Log(GetType() + ">>Init");
            if (CurrentUpdateState == UpdateState.IsDoing)
                return;
            CurrentUpdateState = UpdateState.IsDoing;
            MobageService.getBalance(CallBackOfSuccess, CallBackOfFailed);
        }
        public override void Refresh() {
            UnityEngine.Debug.LogWarning(GetType() + ">>Refresh");
            if (CurrentUpdateState == UpdateState.IsDoing)
                return;

            CurrentUpdateState = UpdateState.IsDoing;

            MobageService.getBalance(CallBackOfSuccess, CallBackOfFailed);
        }

        public override void Close() {
            Main.SetActive(false);
        }

        private void CallBackOfSuccess(string message) {
            UnityEngine.Debug.Log(GetType() + ">>CallBackOfSuccess:" + message);
            CurrentUpdateState = UpdateState.Finish;
            // Only the reply is stored here; the labels are written on the next Update.
            _successfulMessage = message;
        }
        private void CallBackOfFailed(MobageError error) {
            UnityEngine.Debug.LogWarning(GetType() + ">>CallBackOfFailed" + error);
            CurrentUpdateState = UpdateState.Failed;
        }

        private void Update() {
            if (CurrentUpdateState == UpdateState.Finish) {
                Show();
                UnityEngine.Debug.Log(GetType() + ">>SetValue");

                // Resetting to None makes this block run once per successful reply.
                CurrentUpdateState = UpdateState.None;
                Title.text = Localization.instance.Get("STORE_AndroidMB");

                string temp = null;
                try
                {
                    // Keeps the text before the first comma, e.g. a reply of "350,x" shows 350; a
                    // null reply makes Split throw and the catch shows "FF".
                    temp = _successfulMessage.Split(',')[0];
                }
                catch(System.Exception)
                {
                    temp = "FF";
                }
                Value.text = temp;
            }
        }
    }
}

using Xunit;

namespace Game.Tests
{
    /// <summary>Steps of the battle tests.</summary>
    public sealed partial class TestGame
    {
        /// <summary>Logs in and waits for the lobby.</summary>
        public void EnterLobby(string user)
        {
            LogIn(user, "secret");
            Assert.True(RunUntil(() => State is GS_Lobby && Singleton<MenuLobby>.ins.IsShown), "the lobby opens");
        }

        /// <summary>Presses the battle button of the prepare screen and waits for the replay.</summary>
        public void FightFromPrepare()
        {
            Assert.True(RunUntil(() => Singleton<MenuBattlePrepare>.ins.IsShown), "the prepare screen opens");
            Do("frames 5", "click MenuBattlePrepare OnBattle");
        }

        /// <summary>Drags the maid of one slot (1..5) of the prepare screen onto another, as NGUI delivers a
        /// press, the hit under the finger and the release.</summary>
        public void DragMaid(int from, int to)
        {
            UIMenuBattlePrepare menu = Singleton<MenuBattlePrepare>.ins.m_menuCtrl;
            if (UICamera.current == null) UICamera.current = new UnityEngine.GameObject("UICamera").AddComponent<UICamera>();
            UnityEngine.GameObject majou = menu.m_myTextures[from - 1].gameObject;
            majou.SendMessage("OnPress", true);
            UICamera.lastHit = new UnityEngine.RaycastHit { collider = menu.m_myTextures[to - 1].GetComponent<UnityEngine.Collider>() };
            majou.SendMessage("OnPress", false);
            Do("frames 30");
        }

        /// <summary>Taps through the level-up screens after a battle until the condition holds.</summary>
        public bool TapThroughLevelUps(System.Func<bool> until)
        {
            return RunUntil(() =>
            {
                if (Singleton<MenuMaidLevelUpAnim>.ins.IsShown) Do("click MenuMaidLevelUpAnim OnClicked");
                if (Singleton<MenuPlayerLevelUpAnim>.ins.IsShown) Do("click MenuPlayerLevelUpAnim OnClicked");
                return until();
            }, 4000);
        }
    }
}

/*
 * Shows the login menu, caches its UIMenuLogin controller and blocks input until the fade-in
 * animation ends; EnterLocalMode switches to local play with a default player only during
 * GS_Startup.
 */
using Assets.Scripts.Menu.MenuLoginUI.States;
using MobageUnity.UIFramework;

public class MenuLogin : MenuBase<MenuLogin>
{
    public UIMenuLogin m_menuCtrl;
    
    public void Show()
    {
        base.Show(true);

        m_menuCtrl = (Controller as UIMenuLogin);
        FadeIn();
    }

    public override void FadeIn()
    {
        BlockInput();
        m_menuCtrl.m_fadeinAnim.Play(OpenInput);
    }
    
    public static void EnterLocalMode()
    {
        if (MonoSingleton<GameStateManager>.ins.CurState is GS_Startup)
        {
            MonoSingleton<WWWConnect>.ins.EnterLocalMode();
            Singleton<PlayerInfoManager>.ins.LocalPlayer = PlayerInfo.GetDefaultPlayerInfo();
        }
    }
}

/*
 * Boots the main scene. Awake sets the language, starts or guards MobageClient setup depending on
 * Splash.InitFromSplash, resets several Singleton instances, caps the frame rate, touches the
 * needed MonoSingletons and enters GS_Startup through GameStateManager. Start then sets
 * InitFromSplash and runs the SDK setup when the scene was entered without Splash. Escape opens a
 * quit prompt whose answer goes to OnQuitGame, and quitting disconnects WWWConnect.
 */
using UnityEngine;

public class GameMain : MonoBehaviour
{
	void Awake()
	{
        Localization.instance.currentLanguage = "Simplified";

        if( Splash.InitFromSplash )
        {
            //to avoid Init multi times
            if( !MobageClient.Instance.IsInInit )
            {
                // Only Init runs here, because the Splash path already called SetupSDK itself. A
                // later ReLogin reloads this scene with InitFromSplash already true, and the
                // IsInInit guard then stops a second Init.
                MobageClient.Instance.Init();
            }
        }
        else
        {
    		// Without Splash, the MobageCallback prefab that Splash.Awake would have made is
    		// created here instead.
    		GameObject goMobage_CallbackGUIItem = Resources.Load("Prefabs/MobageCallback") as GameObject;
    		MonoUtil.CreatePrefab(goMobage_CallbackGUIItem, "MobageCallback");
        }

        //重置资源界面
        Singleton<SignalSlot>.ResetInstance();
        Singleton<TutorialManager>.ResetInstance();
        Singleton<PlayerInfoManager>.ResetInstance();
		Singleton<MenuConnecting>.ResetInstance();
        Singleton<MenuAnnounce>.ResetInstance();
        Singleton<MenuStore>.ResetInstance();

		// Turning vSync off lets targetFrameRate apply, so the game aims for 20 frames per second.
		QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 20;

        // GetInstance is called only for its side effect; the returned instances are not kept.
        MonoSingleton<FPS>.GetInstance();
        MonoSingleton<ServerTime>.GetInstance();
        MonoSingleton<Cheat>.GetInstance();
        MonoSingleton<WWWCallback>.GetInstance();
        
        ExecuteKnockKnockMission.KnockStartGame();
        
		// Entered last, after the singleton resets above have run.
		MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Startup));

	}
    
    // Use this for initialization
    void Start()
    {
        if( !Splash.InitFromSplash )
        {
            // Set before the SDK calls, so any later load of this scene takes the splash branch in
            // Awake.
            Splash.InitFromSplash = true;

            //Mobage
            if(Singleton<GameDefine>.ins.MOBAGE)
            {
                MobageClient.Instance.Init();
                MobageClient.Instance.SetupSDK();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {       
        // While MenuAnnounce is shown, Escape opens no quit prompt.
        if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<MenuAnnounce>.ins.IsShown)
        {
            Singleton<MenuMessageBox>.ins.Show(
               Localization.instance.Get("LOBBY_SureQuitGame"),
                           null,
               OnQuitGame,
               UIWidget.Pivot.TopLeft,
               0,
               E_ModalLayer.System);
        }
    }

    void OnQuitGame(bool bSure)
    {
        if(bSure)
        {
            Application.Quit();
        }
        else
        {
            Application.CancelQuit();
        }
    }

    void OnApplicationQuit()
    {
        //退出服务器
        MonoSingleton<WWWConnect>.ins.Disconnect();
    }
    
    //IOS Mobage Init error
    public static void ReLogin()
    {   
        // Reloads the Startup scene; Splash also calls this to leave the splash screen.
        Application.LoadLevel("Startup");
    }
}

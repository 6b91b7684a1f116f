/*
 * Runs the splash scene. Awake sets InitFromSplash so GameMain takes its splash branch, and
 * creates the MobageCallback prefab. Start sets up the SDK when GameDefine.MOBAGE is on and plays
 * a progress animation that ends by loading the start scene. A click can skip ahead early.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    public static bool InitFromSplash = false;

    void Awake()
    {
        MobageManager.InitActivity();

        //为IOS else 时使用
        InitFromSplash = true;

        GameObject goMobage_CallbackGUIItem = Resources.Load("Prefabs/MobageCallback") as GameObject;
        MonoUtil.CreatePrefab(goMobage_CallbackGUIItem, "MobageCallback");
    }

    // Use this for initialization
    void Start()
    {
        //Mobage
        if(Singleton<GameDefine>.ins.MOBAGE)
        {
            InitMobageSDK();
        }

        Singleton<MenuProgressAnim>.ins.Play(99, GoToStartScene, false);
    }

    // Update is called once per frame
    void Update()
    {
        // The skip needs both a finished SDK init and more than 3 seconds of real time since the
        // app started.
        if (Input.GetButtonDown("Fire1") 
            && MobageClient.Instance.IsInitSDKCompleted
            && Time.realtimeSinceStartup > 3) 
        {
            GoToStartScene();
        }
    }

    void InitMobageSDK()
    {
        MobageClient.Instance.Init();
        MobageClient.Instance.SetupSDK();
    }
    
    void GoToStartScene()
    {
        // Leaving goes through GameMain.ReLogin, which loads the Startup scene.
        GameMain.ReLogin();
    }
}

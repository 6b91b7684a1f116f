/*
 * Runs the scripted opening boss battle as one coroutine that moves forward by polling menu state
 * each frame. It may first show role creation, then plays progress animations and builds a battle
 * log from a bundled protobuf asset with fixed foe placement. It starts that battle and walks the
 * player through the preparation steps with prompts whose callbacks perform the actions. It then
 * waits on the battle's pause flag, plays the voice and form-change effects, tears the battle down
 * and ends. A local `waiting` flag is set by callbacks, and each finished stage is logged with a
 * rising step index, 0 to 12 and then 20.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;



public class BGB2_MaouBattle : TutorialBehaviour
{
    protected override IEnumerator GuideProcess()
    {
        MonoSingleton<AudioManager>.ins.StopBGM();
        bool waiting = true;
        MonoSingleton<TutorialLib>.GetInstance("Prefabs/TutorialEditor");

        // Role creation runs only when the connection is not Local and the stage is not
        // GuideNotCompleted; in either of those two cases the coroutine goes straight to the
        // progress animation.
        if (!(MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local || MonoSingleton<WWWConnect>.ins.Stage == E_PlayerStage.GuideNotCompleted))
        {
            MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 0, -1);
            Singleton<MenuRoleCreate>.ins.Show(true);

            while (Singleton<MenuRoleCreate>.ins.IsShown)
            {
                yield return null;
            }
        }

        Singleton<MenuProgressAnim>.ins.Play(10, null, true);
        while (Singleton<MenuProgressAnim>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 1, -1);
        Singleton<MenuProgressAnim>.ins.Play(11, null, true);

        while (Singleton<MenuProgressAnim>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 2, -1);
        // `as TextAsset` yields null if the asset is missing or of another type, so `.bytes` would
        // then throw a NullReferenceException before any battle is set up.
        var battleLog = (Resources.Load("Battle/battle_0") as TextAsset).bytes.FromProtoBuff<BattleLog>();

        List<string> requiredResources = new List<string>();
        // Each Team1 unit adds two entries, sprite variants 0 and 1, both prefixed "Maid256/";
        // three units give six entries.
        foreach (BattleUnit battleUnit in battleLog.m_init.Team1Units)
        {
            requiredResources.Add("Maid256/" + battleUnit.GetSpriteName(0));
            requiredResources.Add("Maid256/" + battleUnit.GetSpriteName(1));
        }
        battleLog.m_requiredReses = requiredResources.ToArray();

        // Foe overrides are keyed by id: id 5 gets full root, texture, scale and bar positions,
        // and id 6 gets a zero-filled three-element root position. Id 7 is placed at x 576.
        battleLog.m_swapPosArray = new int[]{1, 3};
        battleLog.m_foePRS = new BattleUnitPRS[] { new BattleUnitPRS { id=5,
					m_rootPos=new float[]{288,-43,0},
					m_texturePos=new float[]{0,-80,-0.1f},
					m_textureScl=new float[]{440,440,1f},
					m_barPos=new float[]{-70,-34,0}},

                                new BattleUnitPRS { id=6,
					m_rootPos = new float[3]}
                                ,
                                new BattleUnitPRS { id=7,
					m_rootPos=new float[]{576,0,0}}
                            };
        battleLog.m_BGPath = "bg_14";
        battleLog.m_BGM = "BGM_Boss";
        BattleProxy.StartTutorialBattle(battleLog);
        TutorialCommand tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep0_1");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, new Action(() =>
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }), 1.5f);
        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 3, -1);

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep0_2");
        // The drag source is the third entry of m_myTextures and the drop target is the container
        // above the first entry, so at least three textures must exist or indexing throws.
        UIDragableMajou dragable = Singleton<MenuBattlePrepare>.ins.m_menuCtrl.m_myTextures[2].GetComponent<UIDragableMajou>();
        UIMajouContainer container = Singleton<MenuBattlePrepare>.ins.m_menuCtrl.m_myTextures[0].cachedTransform.parent.GetComponent<UIMajouContainer>();

        // The press and drag callbacks forward the player's input to the dragged object through
        // SendMessage. The completion callback performs the drop itself. DontRequireReceiver keeps
        // a missing handler from raising an error.
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
        {
            dragable.DropOnContainer(container);
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, delegate (bool isPressed)
        {
            dragable.gameObject.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver);
        }, delegate
        {
            dragable.gameObject.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 4, -1);

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep0_3");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
        {
            Singleton<MenuCommonTutorial>.ins.Unload();

        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 5, -1);

        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep0_4");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
        {
            // Completing this step starts the battle by sending OnBattle to the preparation menu's
            // controller, the same message its own button would send.
            Singleton<MenuBattlePrepare>.ins.m_menuCtrl.SendMessage("OnBattle", SendMessageOptions.DontRequireReceiver);
            Singleton<MenuCommonTutorial>.ins.Unload();

        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 6, -1);


        // The null check comes first because CurView may not exist yet while the battle view
        // loads; the loop ends only once the battle has paused itself.
        while (!(BattleView.CurView != null && BattleView.CurView.m_paused))
        {
            yield return null;
        }
        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 7, -1);

        Singleton<MenuBattle>.ins.BlockInput();
        Singleton<MenuBattle>.ins.SetSpeedUp(false);
        // Reset before creating the skill image, because only that image's completion callback
        // clears the flag and releases the loop below.
        waiting = true;

        string voxID = "4003_04";
        List<string> sprites = new List<string>();
        MonoSingleton<AudioManager>.ins.PlayVOX(voxID, 0f);
        foreach (BattleUnit unit in battleLog.m_init.Team1Units)
        {
            sprites.Add(unit.Conf.spriteName);
        }

        // The skill image sits under the battle's skill panel and is tied to the "voice_" + voxID
        // key. It receives the spells of a freshly constructed PlayerDetails rather than the
        // player's own.
        UISkillImage.Create(sprites.ToArray(), Singleton<MenuBattle>.ins.m_menuCtrl.m_skillPanel.cachedTransform, "voice_" + voxID, new Color(1f, 1f, 1f, 0.3f),
            new Color(0.4f, 0.2f, 0.2f, 0f), new Color(0.102f, 0.114f, 0.2f, 0f), new PlayerDetails().Spells, delegate ()
            {
                waiting = false;
            });

        while (waiting)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 8, -1);

        // Unpausing resumes the battle, and the loop below then waits for the battle itself to set
        // m_paused again.
        BattleView.CurView.m_paused = false;

        while (!BattleView.CurView.m_paused)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 9, -1);

        yield return new WaitForSeconds(1f);
        BattleView.ShakeScreen();
        MonoSingleton<AudioManager>.ins.PlaySFX("SFX_Boss_7");
        // The screen starts to shake, and one second after the ep0_12 prompt appears the shaking
        // is stopped while the prompt may still be open.
        Singleton<MenuLOMO>.ins.FadeIn(Color.black, 0.4f);
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep0_12");
        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 1f);
        yield return new WaitForSeconds(1f);

        BattleView.ShakeScreen(false);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 10, -1);
        tuCommand = MonoSingleton<TutorialLib>.ins.Find("ep0_11");

        Singleton<MenuCommonTutorial>.ins.Show(tuCommand, delegate
        {
            Singleton<MenuCommonTutorial>.ins.Unload();
        }, 0f);

        while (Singleton<MenuCommonTutorial>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 11, -1);

        BattleView.ScreenFlash();
        yield return new WaitForSeconds(0.8f);
        MonoSingleton<AudioManager>.ins.PlaySFX("SFX_Boss_8");
        Transform trHero = Singleton<MenuBattle>.ins.m_menuCtrl.m_myUnitsGrid.transform;


        // Only the first five children of the unit grid are visited, and inactive ones are
        // skipped; the grid must have at least five children or GetChild throws. Form 1 is applied
        // here, and the second loop restores form 0 two seconds later.
        for (int i = 0; i < 5; ++i)
        {
            Transform trBU = trHero.GetChild(i);
            if (!trBU.gameObject.activeInHierarchy)
            {
                continue;
            }
            trBU.GetComponent<UIBattleUnit>().ChangeForm(1);
        }

        yield return new WaitForSeconds(2f);
        BattleView.ScreenFlash();


        yield return new WaitForSeconds(0.8f);
        MonoSingleton<AudioManager>.ins.PlaySFX("SFX_Boss_8");
        for (int i = 0; i < 5; ++i)
        {
            Transform trBU = trHero.GetChild(i);
            if (!trBU.gameObject.activeInHierarchy)
            {
                continue;
            }
            trBU.GetComponent<UIBattleUnit>().ChangeForm(0);
        }

        yield return new WaitForSeconds(2f);
        waiting = true;
        // Teardown runs inside the fade callback, so the battle manager and both battle menus are
        // gone before `waiting` clears and the coroutine continues.
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate ()
        {
            UnityEngine.Object.Destroy(BattleManager.ins.gameObject);
            Singleton<MenuBattle>.ins.Unload();
            Singleton<MenuBattlePrepare>.ins.Unload();
            waiting = false;
            Singleton<MenuBlackScreen>.ins.FadeOut();
        }, false);

        while (waiting)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 12, -1);
        Singleton<MenuLOMO>.ins.Unload();
        var devType = SingletonProvider<Global>.Instance.GetDeviceOSType();

        // Device types other than Android and iOS make no call here.
        if (devType == DeviceOSType.Android)
            TapjoyManager.DoTapjoy("TAPJOY_ANDROID_ID_PLACEHOLDER");
        else if (devType == DeviceOSType.iOS)
            TapjoyManager.DoTapjoy("TAPJOY_IOS_ID_PLACEHOLDER");

        Singleton<MenuProgressAnim>.ins.Play(12, null, true);

        while (Singleton<MenuProgressAnim>.ins.IsShown)
        {
            yield return null;
        }

        MonoSingleton<WWWConnect>.ins.LogDMPTutorialCompleteAction("tutorial", 0, 20, -1);
        // OnTutorialEnd runs from the fade callback, not from the coroutine body, so it may fire
        // after this coroutine has already reached yield break.
        Singleton<MenuBlackScreen>.ins.FadeIn(Color.black, delegate
        {
            Singleton<MenuBlackScreen>.ins.FadeOut();
           OnTutorialEnd();
        }, false);
        yield break;
    }
}

/*
 * Shows one lobby tip whose text depends on the current lobby page. UpdateLabel walks that page's
 * own priority order of GameHintManager.IsNew checks and takes the first that is new, storing
 * localized text and an action that OnHint later runs. When none is new, it picks a random general
 * tip with no action, leaving some out early in progression. The tip is hidden by zero scale
 * during tutorials or when the lobby page control isn't ready; otherwise the animation plays after
 * each update.
 */
using UnityEngine;
using CodeTitans.JSon;

public class UILobbyTip : MonoBehaviour 
{
    /// <summary>
    /// Points to the most recently awakened instance; any instance's OnDestroy sets it back to
    /// null.
    /// </summary>
    public static UILobbyTip	s_current	= null;

    public UILabel m_label;
    public UIAnimController     m_anim;

    /// <summary>
    /// Action for the shown tip; null for general tips, so OnHint then does nothing.
    /// </summary>
    private System.Action m_onHint = null;


    void Awake()
    {
        s_current = this;
    }

	/// <summary>
	/// Hidden when a tutorial runs, the lobby is not shown, there is no page control, or the stone
	/// State is zero or less; hiding returns before the animation plays.
	/// </summary>
	public void UpdateLabel()
    {
        if (TutorialManager.ins.IsInTutorial ||
            !Singleton<MenuLobby>.ins.IsShown ||
            Singleton<MenuLobby>.ins.m_menuCtrl.m_pageCtrl == null ||
            Singleton<MenuLobby>.ins.m_menuCtrl.m_stone.State <= 0)
        {
            transform.localScale = Vector3.zero;
            return;
        }


        // Each page checks the same hints in a different order; for example, page 1 puts NewQuest
        // and NewMap first, while page 2 checks them last.
        switch (Singleton<MenuLobby>.ins.m_menuCtrl.m_pageCtrl.CurrentPage)
        {
            case 0:
                if (GameHintManager.ins.IsNew(E_HintType.NewFriendRequest))
                {
                    SetLabel("HINT_NewFriendRequest", Singleton<MenuFriendList>.ins.ShowRequestList);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.MaidCountMax))
                {
                    SetLabel("HINT_MaidCountMax", Singleton<MenuMaidStrengthen>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.AlchemyComplete))
                {
                    SetLabel("HINT_AlchemyComplete", Singleton<MenuMetallurge>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.CollectComplete))
                {
                    SetLabel("HINT_CollectComplete", Singleton<MenuCarriage>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewMail))
                {
                    SetLabel("HINT_NewMail", Singleton<MenuBag>.ins.ShowGift);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewQuest))
                {
                    SetLabel("HINT_NewQuest", Singleton<MenuTutorial>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.CanMakeSoul))
                {
                    SetLabel("HINT_CanMakeSoul", Singleton<MenuBag>.ins.ShowSoul);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewMap))
                {
                    SetLabel("HINT_NewMap", () =>
                    {
                        Singleton<MenuWorldMap>.ins.Show();
                    });
                }
                else
                {
                    var exceptionHandle = new System.Collections.Generic.List<int>(); 
                    // Early players (tutorialIndex 2 or less) lose tip 0, so GetRandom(0, 2, [0])
                    // can only return 1, and HINT_Friend always shows.
                    if (PlayerInfoManager.ins.LocalPlayer.profile.tutorialIndex <= 2)
                    {
                        exceptionHandle.Add(0);
                    }

                    int random = GetRandom(0, 2, exceptionHandle.ToArray());
                    if (random == 0)
                    {
                        SetLabel("HINT_Spell", null);
                    }
                    else if (random == 1)
                    {
                        SetLabel("HINT_Friend", null);
                    }
                }
                break;

            case 1:
                if (GameHintManager.ins.IsNew(E_HintType.NewQuest))
                {
                    SetLabel("HINT_NewQuest", Singleton<MenuTutorial>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewMap))
                {
                    SetLabel("HINT_NewMap", () =>
                    {
                        Singleton<MenuWorldMap>.ins.Show();
                    });
                }
                else if (GameHintManager.ins.IsNew(E_HintType.MaidCountMax))
                {
                    SetLabel("HINT_MaidCountMax", Singleton<MenuMaidStrengthen>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.AlchemyComplete))
                {
                    SetLabel("HINT_AlchemyComplete", Singleton<MenuMetallurge>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.CollectComplete))
                {
                    SetLabel("HINT_CollectComplete", Singleton<MenuCarriage>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewMail))
                {
                    SetLabel("HINT_NewMail", Singleton<MenuBag>.ins.ShowGift);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.CanMakeSoul))
                {
                    SetLabel("HINT_CanMakeSoul", Singleton<MenuBag>.ins.ShowSoul);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewFriendRequest))
                {
                    SetLabel("HINT_NewFriendRequest", Singleton<MenuFriendList>.ins.ShowRequestList);
                }
                else
                {
                    var exceptionHandle = new System.Collections.Generic.List<int>();
                    // Early players lose tip 2, so only HINT_PVE or HINT_PVP is chosen.
                    if (PlayerInfoManager.ins.LocalPlayer.profile.tutorialIndex <= 2)
                    {
                        exceptionHandle.Add(2);
                    }
                 
                    int random = GetRandom(0, 3, exceptionHandle.ToArray());
                    if (random == 0)
                    {
                        SetLabel("HINT_PVE", null);
                    }
                    else if (random == 1)
                    {
                        SetLabel("HINT_PVP", null);
                    }
                    else
                    {
                        // The else covers every value other than 0 and 1, and GetRandom here
                        // returns only 0 to 2.
                        SetLabel("HINT_Formation", null);
                    }
                }
                break;

            case 2:
                if (GameHintManager.ins.IsNew(E_HintType.MaidCountMax))
                {
                    SetLabel("HINT_MaidCountMax", Singleton<MenuMaidStrengthen>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.AlchemyComplete))
                {
                    SetLabel("HINT_AlchemyComplete", Singleton<MenuMetallurge>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.CollectComplete))
                {
                    SetLabel("HINT_CollectComplete", Singleton<MenuCarriage>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewMail))
                {
                    SetLabel("HINT_NewMail", Singleton<MenuBag>.ins.ShowGift);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.CanMakeSoul))
                {
                    SetLabel("HINT_CanMakeSoul", Singleton<MenuBag>.ins.ShowSoul);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewFriendRequest))
                {
                    SetLabel("HINT_NewFriendRequest", Singleton<MenuFriendList>.ins.ShowRequestList);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewQuest))
                {
                    SetLabel("HINT_NewQuest", Singleton<MenuTutorial>.ins.Show);
                }
                else if (GameHintManager.ins.IsNew(E_HintType.NewMap))
                {
                    SetLabel("HINT_NewMap", () =>
                    {
                        Singleton<MenuWorldMap>.ins.Show();
                    });
                }
                else
                {
                    var exceptionHandle = new System.Collections.Generic.List<int>(); 
                    // Mission ids up to 14 exclude tip 4, leaving tips 0 to 3; HINT_Alchemy is
                    // reached only by 4.
                    if (PlayerInfoManager.ins.MissionEngine.GetMissionId() <= 14)
                    {
                        exceptionHandle.Add(4);
                    }

                    int random = GetRandom(0, 5, exceptionHandle.ToArray());
                    if (random == 0)
                    {
                        SetLabel("HINT_Strengthen", null);
                    }
                    else if (random == 1)
                    {
                        SetLabel("HINT_Give", null);
                    }
                    else if (random == 2)
                    {
                        SetLabel("HINT_Combine", null);
                    }
                    else if (random == 3)
                    {
                        SetLabel("HINT_Sell", null);
                    }
                    else
                    {
                        SetLabel("HINT_Alchemy", null);
                    }
                }
                break;

            // Other pages keep the previous label and action, yet the animation below still plays.
            default:
                break;
        }

        // m_anim is played with a null argument on every path that gets past the hide check.
        m_anim.Play(null);
    }

    /// <summary>
    /// Replaces the previous action as well, so a null onHint clears it.
    /// </summary>
    void SetLabel(string msg, System.Action onHint)
    {
        m_label.text = Localization.instance.Get(msg);
        m_onHint = onHint;
    }

    /// <summary>
    /// Returns a value in [min, max) that is not listed in exceptionArray, relying on Unity's
    /// integer Random.Range excluding max. It throws when the exceptions are as many as the values
    /// in range, since nothing would remain. Null or empty exceptions fall straight to
    /// Random.Range.
    /// </summary>
    int GetRandom(int min, int max, int[] exceptionArray)
    {
        if (exceptionArray == null || exceptionArray.Length == 0)
        {
            return Random.Range(min, max);
        }

        if (exceptionArray.Length >= max - min)
        {
            throw new System.ArgumentException("exceptionArray");
        }

        // The size assumes each exception is distinct and inside [min, max), which holds for the
        // single values the callers pass. Example: (0, 5, [4]) gives an array of 4 holding 0, 1, 2
        // and 3, and one of its indexes is drawn.
        int[] array = new int[max - min - exceptionArray.Length];
        for (int i = min, j = 0; i < max && j < array.Length; i++)
        {
            if (exceptionArray.Exists(i))
            {
                continue;
            }

            array[j] = i;
            j++;
        }

        return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Runs the stored action if the current tip has one.
    /// </summary>
    void OnHint()
    {
        if (m_onHint != null)
        {
            m_onHint();
        }
    }

    void OnDestroy()
    {
        s_current = null;
    }
}

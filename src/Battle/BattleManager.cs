using UnityEngine;

/// <summary>
/// The root of a battle scene, made from Resources "Prefabs/BattleRoot" by whoever plays a battle first
/// (BattleView.Play, UIMenuBattlePrepare) and destroyed when the battle is over (MenuBattleResultPVE.FinishBattle).
/// It holds where battle views go, the skill display library and the battle resources.
/// ins is null while there is no battle root.
/// </summary>
public class BattleManager : MonoBehaviour
{
    private static BattleManager s_ins;

    public Transform m_viewRoot;
    public BattleSkillLib m_skillLib;
    public BattleResources m_res;

    public static BattleManager ins
    {
        get
        {
            return s_ins;
        }
    }

    void Awake()
    {
        s_ins = this;
    }

    void OnDestroy()
    {
        if (s_ins == this)
        {
            s_ins = null;
        }
    }
}

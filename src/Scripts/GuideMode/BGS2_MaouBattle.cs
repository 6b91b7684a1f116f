/// <summary>
/// Guide state that, on Enter, creates a BGB2_MaouBattle behaviour through MonoUtil.CreateBehaviour
/// and, on Exit, destroys that behaviour's GameObject and clears the reference if one is held.
/// </summary>
public class BGS2_MaouBattle : State<BeginnerGuideManager>
{
    //************************************************
    //step8_4　魔王戦
    //************************************************
    private BGB2_MaouBattle m_bgb;

    public BGS2_MaouBattle()
    {

    }

    public override void Enter(BeginnerGuideManager beginnerGuideManager)
    {
        m_bgb = MonoUtil.CreateBehaviour<BGB2_MaouBattle>("BGB2_MaouBattle");
    }

    public override void Exit(BeginnerGuideManager beginnerGuideManager)
    {
        if (m_bgb != null)
        {
            UnityEngine.Object.Destroy(m_bgb.gameObject);
            m_bgb = null;
        }
    }
}

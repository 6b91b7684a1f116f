/// <summary>
/// A guide state whose Enter creates and keeps a BGB2_BattleAndStrengthen behaviour. Exit destroys
/// that behaviour's GameObject, if one exists, and clears the reference.
/// </summary>
public class BGS2_BattleAndStrengthen : State<BeginnerGuideManager>
{
	 BGB2_BattleAndStrengthen m_bgb;

	public override void Enter(BeginnerGuideManager beginnerGuideManager)
	{
		m_bgb = MonoUtil.CreateBehaviour<BGB2_BattleAndStrengthen>("BGB2_BattleAndStrengthen", null);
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

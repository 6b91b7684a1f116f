/// <summary>
/// NPC type whose Attack and direction overrides have empty bodies.
/// </summary>
public class EnemyNPC : NPCController {
	//
	// Use this for initialization
	void Start()
	{

	}
	public void Attack()
	{
	}

	public override void ChangeToward(int toward) {
	}

	public override void ChangeContentDirection (bool direction) {
	}
}

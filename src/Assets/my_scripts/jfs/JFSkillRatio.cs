/// <summary>
/// The float ratio fields start at 1, and the two integer restore fields start at 0.
/// </summary>
public class JFSkillRatio
{
	public float attack = 1f;
	public float defence = 1f;
	public float health = 1f;
	public int restoreAP;
	public int restoreBP;
	public float expRatio = 1f;
	public float additionAttackRatio = 1f;
	public float additionDefenceRatio = 1f;
}

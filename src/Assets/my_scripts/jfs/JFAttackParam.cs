/// <summary>
/// Plain data holder pairing an integer type with an attack value.
/// </summary>
public class JFAttackParam
{
	public int type;
	public int attack_value;
}

/// <summary>
/// Data holder pairing a killed flag with an integer attack value.
/// </summary>
public class JFAttackResult
{
	public bool be_killed;
	public int attack_value;
}

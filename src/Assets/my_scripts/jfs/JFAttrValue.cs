/// <summary>
/// Data holder with two float fields, relation and ratio, both starting at zero.
/// </summary>
public class JFAttrValue
{
	public float relation;
	public float ratio;
}

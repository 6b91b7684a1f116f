/// <summary>
/// Per-region list data: config, selection and exclusion flags, and exclusion text.
/// </summary>
public class CarriageRegionNode : CKListNode
{
	public CarriageRegionConfigure m_conf;
	public bool m_isSelected = false;
	public bool m_isExcluded = false;
	public string m_reason;
}

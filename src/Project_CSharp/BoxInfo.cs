/// <summary>
/// Plain data record for one reward box, with empty name and icon by default.
/// </summary>
public class BoxInfo
{
    public long id;
    public int amount;
    public int quality;
    public EBoxReward type;
    public string name = string.Empty;
    public string icon = string.Empty;
}

/// <summary>
/// A plain field holder pairing a name and icon with an id, amount, quality and ETowerBoxReward
/// type.
/// </summary>
public class TowerBoxInfo
{
    public string name = string.Empty;
    public string icon = string.Empty;
    public long id;
    public int amount;
    public int quality;
    public ETowerBoxReward type;
}

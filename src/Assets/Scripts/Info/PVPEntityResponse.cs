/*
 * JSON wrapper for a PVP entity array, starting as an empty array.
 */
using CodeTitans.JSon;

[JSonSerializable]
public class PVPEntityResponse
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public PVPEntity[] pvpEntities = new PVPEntity[0];
}

// Stand-in for the Mobage SDK's user record (what MobagePeople.getCurrentUser returns):
// the signed-in user's id and display name.

public class MobageUser
{
    public string id;
    public string displayName;

    public override string ToString()
    {
        return "MobageUser(" + id + ", " + displayName + ")";
    }
}

/*
 * JSON pairs for maid capture: a contract choice per requested card, and a success flag per
 * result.
 */
using CodeTitans.JSon;

[JSonSerializable]
public class MaidCatchPair
{
    //maidid: 对应卡片ID
    [JSonMember]
    public int maidid;

    [JSonMember]
    public int contract;
}

[JSonSerializable]
public class MaidCatchResultPair
{
    [JSonMember]
    public int maidid;

    [JSonMember]
    public int success;
}

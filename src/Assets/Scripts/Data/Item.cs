using CodeTitans.JSon;
using ProtoBuf;

/// <summary>
/// Proto tags start at 2 and must stay fixed for the wire format. uid and id lack
/// SuppressThrowWhenMissing, so JSON without them fails to parse; the other fields keep their
/// defaults when absent.
/// </summary>
[ProtoContract]
[JSonSerializable()]
public class RespBoxinfoChange
{
    /// <summary>
    /// 玩家id
    /// </summary>
    [ProtoMember(2)]
    [JSonMember()]
    public long uid;
    /// <summary>
    /// 宝箱id
    /// </summary>
    [ProtoMember(3)]
    [JSonMember]
    public long id;
    /// <summary>
    /// 玩家属性变化
    /// </summary>
    [ProtoMember(4)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public RespProfileChange profile;
    /// <summary>
    /// 物品变化
    /// </summary>
    [ProtoMember(5)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public RespItemChange[] items_add;
    /// <summary>
    /// 副本中获取的金币数,普通宝箱用这个字段
    /// </summary>
    [ProtoMember(6)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long stageGold;
    /// <summary>
    /// 副本中获取的钻石数量，支持充值宝箱
    /// </summary>
    [ProtoMember(7)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long stageMoney;
    /// <summary>
    /// 副本中获得的体力数量
    /// </summary>
    [ProtoMember(8)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long APget;
    /// <summary>
    /// 副本中获取的小乌龟点数
    /// </summary>
    [ProtoMember(9)]
    [JSonMember(SuppressThrowWhenMissing = true)]
    public long BPget;
}

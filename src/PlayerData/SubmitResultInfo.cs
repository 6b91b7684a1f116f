using System;

/// <summary>
/// 订单兑换后获得的一项奖励 (type 同订单奖励类型: 1道具 2女仆 3马车币 4金币 5友情点 6扭蛋券 7碎片)
/// </summary>
public class SubmitResultInfo
{
    public long id;
    public string name;     // 本地化key
    public int quality;     // 女仆稀有度, 其他为 -1
    public string icon;
    public int amount;
    /// <summary>
    /// Code 1 to 7 per the summary; quality is meaningful only for 2 (maid).
    /// </summary>
    public int type;
}

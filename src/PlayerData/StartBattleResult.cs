using System;

/// <summary>
/// BattleProxy.StartXXXBattle 的结果: 出错时 error 为 true, message 为已本地化的原因
/// </summary>
public class StartBattleResult
{
    public bool error = false;
    public string message = string.Empty;
}

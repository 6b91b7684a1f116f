using System;

public class StartBattleResult
{
}

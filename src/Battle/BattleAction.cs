using System;

public class BattleAction
{
}

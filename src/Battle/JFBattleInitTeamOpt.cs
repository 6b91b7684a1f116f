using System;

public class JFBattleInitTeamOpt
{
}

using System;

public class PlayerInfo
{
}

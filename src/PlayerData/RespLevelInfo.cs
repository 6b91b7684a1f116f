using System;

public class RespLevelInfo
{
}

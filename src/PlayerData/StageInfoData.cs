using System;

public class StageInfoData
{
}

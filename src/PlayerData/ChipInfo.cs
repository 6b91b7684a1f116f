using System;

public class ChipInfo
{
}

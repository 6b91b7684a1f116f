using System;

public class AlchemyPotInfo
{
}

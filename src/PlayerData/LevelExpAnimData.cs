using System;

public class LevelExpAnimData
{
}

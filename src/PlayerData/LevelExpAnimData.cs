using System;

/// <summary>
/// 经验条动画数据: 起始等级, 起始等级内已有的经验, 获得的经验, 以及每升一级所需的经验
/// (nextLevelExpArray 为空表示已满级, 只播放经验和升级特效)
/// </summary>
public class LevelExpAnimData
{
    public int initLevel;
    public int initExp;
    public int gainedExp;
    public int[] nextLevelExpArray = new int[0];
}

/*
 * A serializable track that pairs one target transform with its ordered frames; the frame list
 * defaults to empty, not null.
 */
using System;
using UnityEngine;

/// <summary>
/// UI动画的一条轨道：按顺序播放的帧，作用于同一个目标
/// </summary>
[Serializable]
public class UIAnimData
{
    public Transform m_target;
    public UIAnimFrame[] m_frames = new UIAnimFrame[0];
}

using System;
using System.Collections.Generic;

/// <summary>
/// One named animation: its frames in order and what happens after the last one. With
/// LOOPTOFRAME the animation goes on from frameToLoop.
/// </summary>
[Serializable]
public class SpriteAnimationData
{
	public string name;
	public List<SpriteAnimationFrameData> frames = new List<SpriteAnimationFrameData>();
	public SpriteAnimationLoopMode loopMode;
	public int frameToLoop;
}

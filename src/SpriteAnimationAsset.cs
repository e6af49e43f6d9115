/*
 * Serializable sprite-animation data: each frame holds a sprite, a time and an optional named
 * event, and the asset holds a list of animations.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteAnimationFrameData
{
	public Sprite sprite;
	public float time;
	public bool eventEnabled;
	public string eventName;
}

public class SpriteAnimationAsset : ScriptableObject
{
	public bool editorConfirmations = true;
	public List<SpriteAnimationData> animations = new List<SpriteAnimationData>();
}

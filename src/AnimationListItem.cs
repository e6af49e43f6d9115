/*
 * Serializable entry pairing an animation name with its animation data and asset.
 */
using System;

[Serializable]
public class AnimationListItem {
    public string animationName;
    public SpriteAnimationData animation;
    public SpriteAnimationAsset file;
}

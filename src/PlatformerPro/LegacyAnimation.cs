/*
 * Serializable per-state settings for a legacy Animation clip: clip, wrap mode and fade time.
 */
using System;
using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// Legacy animation.
	/// </summary>
	[Serializable]
	public class LegacyAnimation
	{
		public AnimationState state;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public float fadeTime;
	}
}

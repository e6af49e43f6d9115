/*
 * Serializable pairing of an AnimationState with an animation name string.
 */
using System;
using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// Animation mapping.
	/// </summary>
	[Serializable]
	public class AnimationMapping
	{
		public AnimationState state;
		public string animationName;
	}
}

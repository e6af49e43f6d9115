using System;
using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// Animation transition mapping.
	/// </summary>
	[Serializable]
	public class AnimationTransitionMapping
	{
		/// <summary>
		/// One transition, from previousState to newState.
		/// </summary>
		[Tooltip ("The state we are moving from")]
		public AnimationState previousState; // The state we are moving from
		[Tooltip ("The state we are moving to")]
		public AnimationState newState; // The state we are moving to
	}
}

/*
 * Serializable pairing of an overrrideState name string with an AnimatorOverrideController asset.
 */
using System;
using UnityEngine;

namespace PlatformerPro
{
	/// <summary>
	/// Animator controller mapping.
	/// </summary>
	[Serializable]
	public class AnimatorControllerMapping
	{
		// ==================================================
		// VARIABLES
		// ==================================================

		public string overrrideState;
		public AnimatorOverrideController controller;
	}
}

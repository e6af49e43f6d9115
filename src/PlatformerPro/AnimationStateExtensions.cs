/*
 * Builds a lookup from each AnimationState's integer value to its enum member name once, in the
 * static constructor, so AsString returns a stored string on every call rather than asking Enum
 * for the name again.
 */
using System;
using System.Collections.Generic;

namespace PlatformerPro
{
	/// <summary>
	/// Animation state extensions.
	/// </summary>
	public static class AnimationStateExtensions
	{
		// ==================================================
		// VARIABLES
		// ==================================================

		private static Dictionary<int,string> animationStatesAsStrings; // A dictionary of animation states and their related constants

		// ==================================================
		// CONSTRUCTORS
		// ==================================================

		static AnimationStateExtensions()
		{
			animationStatesAsStrings = new Dictionary<int, string> ();

			// Dictionary.Add requires each enum member to have a distinct underlying value, or
			// type initialisation fails.
			foreach (AnimationState item in System.Enum.GetValues(typeof(AnimationState)))
			{
				animationStatesAsStrings.Add (((int)item),System.Enum.GetName(typeof(AnimationState), item));
			}
		}

		// ==================================================
		// PUBLIC
		// ==================================================

		public static string AsString(this AnimationState state)
		{
			// Throws KeyNotFoundException for an integer cast to AnimationState that matches no
			// declared member.
			return animationStatesAsStrings [((int)state)];
		}
	}
}

/*
 * A popup view whose overridable finished property defaults to true.
 */
using UnityEngine;

public class RewardPopup : ViewComponent
{
	public virtual bool finished
	{
		get
		{
			return true;
		}
	}
}

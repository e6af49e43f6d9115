/*
 * An empty ViewComponent subclass; all of its behaviour comes from the base class.
 */
using UnityEngine;

public class PlayerPreview : ViewComponent
{
}

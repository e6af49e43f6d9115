using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opens each view from its prefab (Views/&lt;ViewDefinition&gt;), keeps it until it is closed, and updates
/// the open views every frame. Also gives the screen metrics that views and entities lay themselves
/// out by: the UI is TARGET_WIDTH pixels wide, and a world unit is PIXELS_PER_UNIT UI pixels.
/// </summary>
public class ViewController : Controller
{
	public const float TARGET_WIDTH = 160f;
	public const float PIXELS_PER_UNIT = 16f;

	private Dictionary<ViewDefinition, View> m_views = new Dictionary<ViewDefinition, View>();

	/// <summary>The UI's size in pixels: TARGET_WIDTH wide, as tall as the screen's aspect makes it.</summary>
	public Vector2 targetScreenSize
	{
		get { return new Vector2(TARGET_WIDTH, TARGET_WIDTH * Screen.height / Screen.width); }
	}

	public float pixelsPerUnit
	{
		get { return PIXELS_PER_UNIT; }
	}

	/// <summary>How far, in UI pixels, the camera's centre sits from the UI's centre (they line up).</summary>
	public float pixelOffset
	{
		get { return 0f; }
	}

	/// <summary>The screen's height in world units.</summary>
	public float screenHeight
	{
		get { return targetScreenSize.y / PIXELS_PER_UNIT; }
	}

	/// <summary>The views open now, in the order they were opened.</summary>
	public IEnumerable<View> openViews
	{
		get { return m_views.Values.Where(x => x != null); }
	}

	/// <summary>
	/// Opens the view, or gives back the one already open. A new view is initialized once, then opened.
	/// </summary>
	public T open<T>(ViewDefinition p_view) where T : View
	{
		View view;
		if (m_views.TryGetValue(p_view, out view) && view != null)
		{
			return view as T;
		}

		GameObject prefab = Resources.Load<GameObject>("Views/" + p_view);
		if (prefab == null)
		{
			Debug.LogErrorFormat("No view prefab for {0}", p_view);
			return null;
		}

		GameObject instance = Instantiate(prefab, transform);
		instance.name = p_view.ToString();
		view = instance.GetComponent<View>();
		m_views[p_view] = view;

		view.initialize(m_controller);
		view.open();
		return view as T;
	}

	public T getView<T>(ViewDefinition p_view) where T : View
	{
		View view;
		return m_views.TryGetValue(p_view, out view) ? view as T : null;
	}

	/// <summary>
	/// Closes an open view: it is no longer found at once, and goes when its own close animation ends.
	/// </summary>
	public bool close(ViewDefinition p_view)
	{
		View view;
		if (!m_views.TryGetValue(p_view, out view))
		{
			return false;
		}
		m_views.Remove(p_view);
		if (view != null)
		{
			view.close();
		}
		return true;
	}

	void Update()
	{
		foreach (View view in m_views.Values.ToList())
		{
			if (view != null)
			{
				view.update(Time.deltaTime);
			}
		}
	}
}

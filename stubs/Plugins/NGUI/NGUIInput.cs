// Stand-in for NGUI: event listener, layout, scrolling and NGUITools as the game's scripts call them. Written from the callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The UI camera: the scripts only turn it on and off.</summary>
public class UICamera : MonoBehaviour { }

/// <summary>Per-object UI event delegates; onClick runs when the object gets OnClick.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = NGUITools.Peek<UIEventListener>(go);
		if (l == null) l = go.AddComponent<UIEventListener>();
		return l;
	}
}

public static class NGUITools
{
	/// <summary>Stand-in helper: the component T on go, or null; never adds one.</summary>
	internal static T Peek<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T[] found = go.GetComponents<T>();
		foreach (T c in found) if (c != null) return c;
		return null;
	}

	/// <summary>The first T on go or any of its parents; null if none.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T c = Peek<T>(t.gameObject);
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>Instantiates prefab under parent (local position zero, scale one) with the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("GameObject");
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The topmost object above go (go itself when it has no parent).</summary>
	public static GameObject GetRoot(GameObject go)
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	/// <summary>Active children of t, in child order or by name.</summary>
	internal static List<Transform> Children(Transform t, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (c != null && c.gameObject.activeSelf) list.Add(c);
		}
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

/// <summary>Lays its active children out in cells: a column (Vertical) or a row (Horizontal),
/// wrapping after maxPerLine when it is above 0. No art, so the cell size is fixed.</summary>
public class UIGrid : MonoBehaviour
{
	enum Arrangement { Horizontal, Vertical }

	Arrangement arrangement = Arrangement.Vertical;
	float cellWidth = 200f;
	float cellHeight = 80f;
	int maxPerLine;
	bool sorted;

	public void Reposition()
	{
		List<Transform> list = NGUITools.Children(transform, sorted);
		for (int i = 0; i < list.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			int x = arrangement == Arrangement.Horizontal ? cell : line;
			int y = arrangement == Arrangement.Horizontal ? line : cell;
			float z = list[i].localPosition.z;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, z);
		}
	}
}

/// <summary>Lays its active children out in one column, rowHeight + padding apart (children have
/// no measured bounds here).</summary>
public class UITable : MonoBehaviour
{
	float rowHeight = 100f;
	Vector2 padding;
	bool sorted;

	public void Reposition()
	{
		List<Transform> list = NGUITools.Children(transform, sorted);
		float y = -padding.y;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(padding.x, y, t.localPosition.z);
			y -= rowHeight + 2f * padding.y;
		}
	}
}

/// <summary>
/// A scroll view moves its own transform and shifts its panel's clip offset the opposite way, so
/// the panel's finalClipRegion follows the view. Content has no bounds here: Scroll moves by
/// scrollStep units per unit of delta along its axis, and ResetPosition (and SetDragAmount)
/// return to where it was before it first moved.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	enum Movement { Horizontal, Vertical }

	Movement movement = Movement.Horizontal;
	float scrollStep = 10f;
	public Vector3 currentMomentum { get; set; }

	bool mHasStart;
	Vector3 mStartPos;

	public UIPanel panel
	{
		get
		{
			UIPanel p = NGUITools.Peek<UIPanel>(gameObject);
			if (p == null) p = gameObject.AddComponent<UIPanel>();
			return p;
		}
	}

	void Remember()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPos = transform.localPosition;
	}

	/// <summary>Positive delta moves the view right (or up): the content moves the other way.</summary>
	public void Scroll(float delta)
	{
		Vector3 axis = movement == Movement.Vertical ? Vector3.up : Vector3.right;
		MovePanel(gameObject, -axis * delta * scrollStep);
	}

	public void ResetPosition()
	{
		if (mHasStart) MovePanel(gameObject, mStartPos - transform.localPosition);
		currentMomentum = Vector3.zero;
	}

	/// <summary>Without content bounds every drag amount maps to the start position.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars) { ResetPosition(); }

	/// <summary>Moves go's transform by delta and its panel's clip offset by -delta.</summary>
	internal static void MovePanel(GameObject go, Vector3 delta)
	{
		UIScrollView sv = NGUITools.Peek<UIScrollView>(go);
		if (sv != null) sv.Remember();
		go.transform.localPosition += delta;
		UIPanel p = NGUITools.Peek<UIPanel>(go);
		if (p == null) return;
		p.clipOffset -= new Vector2(delta.x, delta.y);
		if (p.onClipMove != null) p.onClipMove(p);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	[HideInInspector] public UIScrollView scrollView;
}

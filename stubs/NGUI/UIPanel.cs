// Replaces NGUI's scrolling panels (UIPanel, UIDraggablePanel, UIDragPanelContents, SpringPanel, UICenterOnChild),
// written from the game's callers only. Plain: a panel's clipRange (x, y: centre, z, w: size, in the panel's own
// space) moves against its transform, so the view stays put while the contents scroll. Dragging comes as the messages
// OnPress/OnDrag on the contents (UIDragPanelContents, each pointing at its panel); on release the panel moves its
// contents back into its view, reports that move to onRestrict and onRestrictByDrag (a list dragged past its end asks
// for more rows, a page swiped turns) and recentres its UICenterOnChild. SpringPanel eases the panel to its target,
// then calls back.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public float alpha = 1f;

	// Scrolls the panel so that the point pos of its contents is at the centre of its view.
	public static void ScrollTo(UIPanel panel, Vector3 pos)
	{
		if (panel != null)
			panel.Move(new Vector3(panel.clipRange.x - pos.x, panel.clipRange.y - pos.y, 0f));
	}

	internal void Move(Vector3 delta)
	{
		transform.localPosition += delta;
		clipRange.x -= delta.x;
		clipRange.y -= delta.y;
	}

	// Position of t (a transform below the panel) in the panel's own space.
	public Vector3 PositionOf(Transform t)
	{
		Vector3 p = Vector3.zero;
		for (; t != null && t != transform; t = t.parent)
		{
			Vector3 s = t.localScale;
			p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
		}
		return p;
	}

	internal static UIPanel Of(Component c)
	{
		for (Transform t = c.transform; t != null; t = t.parent)
		{
			UIPanel[] panels = t.GetComponents<UIPanel>();
			if (panels.Length > 0)
				return panels[0];
		}
		return null;
	}

	internal static void MovePanel(Transform t, Vector3 delta)
	{
		UIPanel[] panels = t.GetComponents<UIPanel>();
		if (panels.Length > 0)
			panels[0].Move(delta);
		else
			t.localPosition += delta;
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	[NonSerialized] public Action<Vector3> onMove;
	[NonSerialized] public Action<Vector3> onRestrict;
	[NonSerialized] public Action<Vector3> onRestrictByDrag;

	Vector3 mDragged;

	internal void Press(bool pressed)
	{
		if (pressed)
		{
			mDragged = Vector3.zero;
			return;
		}
		if (!enabled || mDragged == Vector3.zero)
			return;
		Vector3 back = Restrict(mDragged);
		mDragged = Vector3.zero;
		UIPanel.MovePanel(transform, back);
		if (onRestrict != null)
			onRestrict(back);
		if (onRestrictByDrag != null)
			onRestrictByDrag(back);
		foreach (UICenterOnChild center in GetComponentsInChildren<UICenterOnChild>())
			if (center.enabled)
				center.Recenter();
	}

	internal void Drag(Vector2 delta)
	{
		if (!enabled)
			return;
		Vector3 move = new Vector3(delta.x, delta.y, 0f);
		UIPanel.MovePanel(transform, move);
		mDragged += move;
		if (onMove != null)
			onMove(move);
	}

	// The move that brings the contents (the active widgets below) back into the panel's view after a drag: on each axis,
	// contents longer than the view come back so that neither end of them is left inside it; contents that fit in it (or
	// none) go back where the press found them.
	Vector3 Restrict(Vector3 dragged)
	{
		UIPanel panel = UIPanel.Of(this);
		Vector3 min, max;
		if (!Bounds(panel, out min, out max))
			return -dragged;
		Vector4 clip = panel.clipRange;
		return new Vector3(Back(min.x, max.x, clip.x, clip.z, dragged.x), Back(min.y, max.y, clip.y, clip.w, dragged.y), 0f);
	}

	// The corners of the contents (the active widgets below) in the panel's space; false when there are none.
	bool Bounds(UIPanel panel, out Vector3 min, out Vector3 max)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		min = max = Vector3.zero;
		if (panel == null || widgets.Length == 0)
			return false;
		min = max = panel.PositionOf(widgets[0].transform);
		foreach (UIWidget w in widgets)
		{
			Vector3 p = panel.PositionOf(w.transform);
			min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), 0f);
			max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), 0f);
		}
		return true;
	}

	static float Back(float min, float max, float centre, float size, float dragged)
	{
		if (max - min <= size)
			return -dragged;
		if (min > centre - size / 2f)
			return centre - size / 2f - min;
		if (max < centre + size / 2f)
			return centre + size / 2f - max;
		return 0f;
	}

	// Scrolls to a fraction (0: left/top, 1: right/bottom) of the contents, measured from the widgets' positions.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel panel = UIPanel.Of(this);
		Vector3 min, max;
		if (!Bounds(panel, out min, out max))
			return;
		Vector4 clip = panel.clipRange;
		float cx = (max.x - min.x > clip.z) ? min.x + clip.z / 2f + (max.x - min.x - clip.z) * x : clip.x;
		float cy = (max.y - min.y > clip.w) ? max.y - clip.w / 2f - (max.y - min.y - clip.w) * y : clip.y;
		UIPanel.ScrollTo(panel, new Vector3(cx, cy, 0f));
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void OnPress(bool pressed)
	{
		if (draggablePanel != null)
			draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (draggablePanel != null)
			draggablePanel.Drag(delta);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	[NonSerialized] public OnFinished onFinished;

	[SerializeField] bool mTargetSet;

	void Awake()
	{
		// A spring that nobody has aimed rests where its panel is.
		if (!mTargetSet)
		{
			mTargetSet = true;
			target = transform.localPosition;
		}
	}

	void Update()
	{
		Vector3 now = transform.localPosition;
		Vector3 next = now + (target - now) * Math.Min(1f, 8f * Time.deltaTime);
		bool arrived = (target - next).sqrMagnitude < 0.01f;
		if (arrived)
			next = target;
		UIPanel.MovePanel(transform, next - now);
		if (arrived)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	[NonSerialized] public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void OnEnable()
	{
		Recenter();
	}

	// Picks the child nearest to the centre of the panel's view and springs the panel to centre it.
	public void Recenter()
	{
		UIPanel panel = UIPanel.Of(this);
		if (panel == null)
			return;
		Vector3 centre = new Vector3(panel.clipRange.x, panel.clipRange.y, 0f);
		float best = float.MaxValue;
		Vector3 offset = Vector3.zero;
		mCenteredObject = null;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			Vector3 p = panel.PositionOf(child);
			Vector3 d = new Vector3(centre.x - p.x, centre.y - p.y, 0f);
			if (d.sqrMagnitude < best)
			{
				best = d.sqrMagnitude;
				offset = d;
				mCenteredObject = child.gameObject;
			}
		}
		if (mCenteredObject == null)
			return;
		SpringPanel[] springs = panel.GetComponents<SpringPanel>();
		SpringPanel spring = springs.Length > 0 ? springs[0] : panel.gameObject.AddComponent<SpringPanel>();
		spring.target = panel.transform.localPosition + offset;
		spring.onFinished = Finished;
		spring.enabled = true;
	}

	void Finished()
	{
		if (onFinished != null)
			onFinished();
	}
}

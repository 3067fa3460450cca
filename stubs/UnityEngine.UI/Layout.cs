// Unity engine stand-in: uGUI layout components. They hold their settings; no layout pass runs
// (a layout group places its children only when its SetLayoutHorizontal is called).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		protected RectTransform rectTransform { get { return transform as RectTransform; } }

		// The active RectTransform children that do not ignore layout, gathered on each read.
		protected List<RectTransform> rectChildren
		{
			get
			{
				m_RectChildren.Clear();
				foreach (Transform child in transform)
				{
					RectTransform rect = child as RectTransform;
					if (rect == null || !rect.gameObject.activeInHierarchy)
						continue;
					LayoutElement element = rect.GetComponent<LayoutElement>();
					if (element != null && element.ignoreLayout)
						continue;
					m_RectChildren.Add(rect);
				}
				return m_RectChildren;
			}
		}

		public abstract void SetLayoutHorizontal();

		// Places the child along one axis from the parent's top-left corner, as Unity does.
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			if (rect == null)
				return;
			rect.anchorMin = new Vector2(axis == 0 ? 0f : rect.anchorMin.x, axis == 1 ? 1f : rect.anchorMin.y);
			rect.anchorMax = new Vector2(axis == 0 ? 0f : rect.anchorMax.x, axis == 1 ? 1f : rect.anchorMax.y);
			Vector2 sizeDelta = rect.sizeDelta;
			Vector2 anchored = rect.anchoredPosition;
			if (axis == 0)
			{
				sizeDelta.x = size;
				anchored.x = pos + size * rect.pivot.x;
			}
			else
			{
				sizeDelta.y = size;
				anchored.y = -pos - size * (1f - rect.pivot.y);
			}
			rect.sizeDelta = sizeDelta;
			rect.anchoredPosition = anchored;
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void SetLayoutHorizontal() { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1f;

		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
	}

	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}

/*
 * Lays children out as a vertical group but replaces horizontal placement. Each child's left edge
 * is set at the parent's centre plus a sine offset of its index, which gives a winding path.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLayoutGroup : VerticalLayoutGroup
{
	public enum Axis
	{
		Horizontal = 0,
		Vertical = 1
	}

	public override void SetLayoutHorizontal()
	{
		SetCellsAlongAxis(Axis.Horizontal);
	}

	private void SetCellsAlongAxis(Axis axis)
	{
		if (axis == Axis.Vertical)
		{
			return;
		}
		
		if (transform.childCount == 0)
		{
			return;
		}
		else
		{
			float parentWidth = rectTransform.rect.width;
			float horizontalCenter = parentWidth / 2;
			float scrollOffsetX = padding.left;

			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				// Index 0 sits at the centre, index 1 at +252, index 2 at +273 and index 3 at +42.
				scrollOffsetX = horizontalCenter + Mathf.Sin(i) * 300;
				SetChildAlongAxis(child, 0, scrollOffsetX, child.rect.width);
				scrollOffsetX += child.rect.width;

				LayoutRebuilder.MarkLayoutForRebuild(child);
			}
		}
	}
}

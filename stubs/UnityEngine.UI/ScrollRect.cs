// Unity engine stand-in: uGUI ScrollRect. It holds its scroll position (no dragging, no inertia).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			// The value is only stored here; Unity's ScrollRect moves its content to match.
			set
			{
				if (m_NormalizedPosition == value)
					return;
				m_NormalizedPosition = value;
			}
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}
	}
}

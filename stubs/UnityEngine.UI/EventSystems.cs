// Unity engine stand-in: UnityEngine.EventSystems (UIBehaviour, EventSystem, pointer data, handler
// interfaces). No raycasting: a press's drag goes to the live drag handler.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		[SerializeField] int m_DragThreshold = 10;

		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

		protected override void OnEnable()
		{
			if (current == null)
				current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
				current = null;
		}

		// the input module's part: a pointer that moves while pressed begins a drag of the handler found
		// at its press, drags it by each frame's move and ends the drag on release
		PointerEventData m_Pointer;
		IDragHandler m_DragTarget;
		bool m_Dragging;

		protected virtual void Update()
		{
			Vector2 position = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				m_Pointer = new PointerEventData { position = position };
				m_DragTarget = FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).OfType<IDragHandler>().FirstOrDefault();
				m_Dragging = false;
			}
			else if (m_DragTarget != null && Input.GetMouseButton(0) && position != m_Pointer.position)
			{
				m_Pointer.delta = position - m_Pointer.position;
				m_Pointer.position = position;
				if (!m_Dragging && m_DragTarget is IBeginDragHandler begin)
					begin.OnBeginDrag(m_Pointer);
				m_Dragging = true;
				m_DragTarget.OnDrag(m_Pointer);
			}
			if (Input.GetMouseButtonUp(0) && m_DragTarget != null)
			{
				if (m_Dragging && m_DragTarget is IEndDragHandler end)
					end.OnEndDrag(m_Pointer);
				m_DragTarget = null;
			}
		}
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

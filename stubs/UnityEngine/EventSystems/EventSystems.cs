// Stand-in for UnityEngine.EventSystems: the UI base behaviour, pointer event data and the handler interfaces.
namespace UnityEngine.EventSystems
{
	/// Base of the UI components.
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	/// A pointer (touch) event: where it is now, where it was pressed, and the object pressed.
	public class PointerEventData
	{
		public Vector2 position, pressPosition;
		public GameObject pointerPress;
	}

	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

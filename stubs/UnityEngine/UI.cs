// Stands in for Unity's engine: the UI and event-system types the scripts use. Nothing is drawn;
// the values are held.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public virtual void Select() => EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition = 1;
	}

	public class CanvasScaler : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

	public class BaseEventData
	{
		public EventSystem currentInputModule { get; }
		public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class EventSystem : MonoBehaviour
	{
		internal static List<EventSystem> all = new List<EventSystem>();
		public static EventSystem current => all.FirstOrDefault();

		GameObject selected;
		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject => selected;

		void OnEnable() => all.Add(this);
		void OnDisable() => all.Remove(this);

		public void SetSelectedGameObject(GameObject selected)
		{
			// Only the new object gets OnSelect here; Unity also sends OnDeselect to the object
			// that was selected before.
			if (selected == this.selected) return;
			this.selected = selected;
			if (selected == null) return;
			var data = new BaseEventData(this);
			foreach (var handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(data);
		}
	}
}

using UnityEngine;
using UnityEngine.EventSystems;

namespace elbeRo.UI.UGUI
{
	/// <summary>
	/// Turns the pointer events of a uGUI object into delegates others can subscribe to; while not
	/// Interactable nothing is passed on.
	/// </summary>
	public class UGUIEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public delegate void VoidDelegate(GameObject go);

		public VoidDelegate onPointerClick;
		public VoidDelegate onPointerDown;
		public VoidDelegate onPointerUp;
		public VoidDelegate onPointerEnter;
		public VoidDelegate onPointerExit;

		private bool interactable = true;

		public bool Interactable
		{
			get { return interactable; }
			set { interactable = value; }
		}

		/// <summary>
		/// The listener of the object, added when there is none yet.
		/// </summary>
		public static UGUIEventListener Get(GameObject go)
		{
			UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
			if(!listener)
			{
				listener = go.AddComponent<UGUIEventListener>();
			}
			return listener;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			Call(onPointerClick);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			Call(onPointerDown);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			Call(onPointerUp);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Call(onPointerEnter);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Call(onPointerExit);
		}

		private void Call(VoidDelegate handler)
		{
			if(interactable && handler != null)
			{
				handler(gameObject);
			}
		}
	}
}

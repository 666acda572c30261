/*
 * On each menu switch, finds the transition whose previous and to names match the old and new menu
 * names. It sends that transition's event name to every PlayMaker FSM under target, or under this
 * object when target is unset.
 */
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using System.Linq;

[AddComponentMenu("CYVATRA/Dolphin/DolphinMenuTransition")]
public class DolphinMenuTransition : MonoBehaviour {
	public GameObject target;
	
	[HideInInspector]
	public DolphinTransition[] transitions;
	
	private PlayMakerFSM[] fsms;
	
	// Use this for initialization
	void Awake () {
		if(target)
		{
			this.fsms = target.GetComponentsInChildren<PlayMakerFSM>();
		}
		else
		{
			this.fsms = GetComponentsInChildren<PlayMakerFSM>();
		}
	}
	
	void OnEnable () {
		EventSystem.Instance.AddListener<MenuSwitchEvent>(this.HandleMenuSwitch);
	}

	void OnDisable()
	{
		EventSystem.Instance.RemoveListener<MenuSwitchEvent>(this.HandleMenuSwitch);
	}

	void HandleMenuSwitch(MenuSwitchEvent e)
	{
		if(e.Menu && e.PreviousMenu)
		{
			// Each name pair must be unique, because SingleOrDefault throws when more than one
			// transition matches.
			DolphinTransition transition = transitions.SingleOrDefault(t => t.previous == e.PreviousMenu.name && t.to == e.Menu.name);
			if(transition != null)
			{
				int nB = this.fsms.Length;
				for(int n = 0; n < nB; n++)
				{
					this.fsms[n].SendEvent(transition.eventName);
				}
			}
		}
	}
	
}

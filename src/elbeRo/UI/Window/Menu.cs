/*
 * A menu window that moves through Deactivated, PendingActivation, Active and PendingDeactivation
 * states as it is shown and hidden with its child transitions. Activate and Deactivate set the
 * pending state, tween, and then settle in the final state. waitTweenIn and waitTweenOut choose
 * whether the caller's callback waits for the tween or runs at once; the completion events wait
 * for the tween unless the menu is already in the target state. The Immediately variants set the
 * final state at once. On destroy the menu unregisters from MenuManager unless the application is
 * shutting down.
 */
using System;
using UnityEngine;
using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.UI.Transition;
using elbeRo.UI.UGUI;
using elbeRo.Singleton;

namespace elbeRo.UI.Window
{
	[AddComponentMenu("elbeRo/UI/Window/Menu")]
	public class Menu : CachedMonoBehaviour, IWindow, ITransitionContainer
	{
		[SerializeField]
		private AudioObject music;

		[SerializeField]
		private bool waitTweenIn = true;

		[SerializeField]
		private bool waitTweenOut = true;

		/// <summary>
		/// Filled once, including inactive children, by the Transitions getter and kept afterwards,
		/// so transitions added later are not seen.
		/// </summary>
		private AbstractTransition[] transitionsDoNotUseDirectly;

		public event Action<IWindow> OnActivationCompleted = delegate { };
		public event Action<IWindow> OnDeactivationCompleted = delegate { };

		private CanvasGroup cachedCanvasGroup;

		public UnityEngine.Object Object
		{
			get
			{
				return gameObject;
			}
		}
		
		public string Name
		{
			get
			{
				return gameObject.name;
			}
		}

		public AudioObject Music
		{
			get
			{
				return music;
			}
		}

		private MenuState State
		{
			get;
			set;
		}

		public bool IsActive
		{
			get
			{
				return State == MenuState.Active;
			}
		}
		
		public bool IsActiveOrPending
		{
			get
			{
				return IsActive || State == MenuState.PendingActivation;
			}
		}

		public bool IsDeactivated
		{
			get
			{
				return State == MenuState.Deactivated;
			}
		}
		
		public bool IsDeactivatedOrPending
		{
			get
			{
				return IsDeactivated || State == MenuState.PendingDeactivation;
			}
		}

		public bool IsPending
		{
			get
			{
				return State == MenuState.PendingActivation || State == MenuState.PendingDeactivation;
			}
		}

		public virtual AbstractTransition[] Transitions
		{
			get
			{
				if(transitionsDoNotUseDirectly == null)
				{
					transitionsDoNotUseDirectly = GetComponentsInChildren<AbstractTransition>(true);
				}

				return transitionsDoNotUseDirectly;
			}
		}

		public virtual void SetInteractable(bool interactable)
		{
			if(!cachedCanvasGroup)
			{
				cachedCanvasGroup = GetComponent<CanvasGroup>();
			}

			if(cachedCanvasGroup)
			{
				cachedCanvasGroup.interactable = interactable;
			}

			foreach(UGUIEventListener eventListener in GetComponentsInChildren<UGUIEventListener>(true))
			{
				eventListener.Interactable = interactable;
			}
		}

		protected virtual void OnDestroy()
		{
			if(!IsApplicationShuttingDown && MenuManager.Instance)
			{
				MenuManager.Instance.RemoveMenu(this);
			}
		}

		protected virtual void OnActivate()
		{
		}

		public virtual void Activate(Action onComplete = null)
		{
			// An already active menu runs the callback and event at once without tweening. A menu
			// in PendingActivation is not caught here, so a second call runs Show and TweenIn
			// again.
			if(State == MenuState.Active)
			{
				if(onComplete != null)
				{
					onComplete();
				}

				OnActivationCompleted(this);

				return;
			}

			// Show comes before OnActivate and the tween, so the GameObject is active while they
			// run.
			State = MenuState.PendingActivation;

			Show(false);

			OnActivate();

			if(waitTweenIn)
			{
				this.TweenIn(() =>
				{
					State = MenuState.Active;

					if(onComplete != null)
					{
						onComplete();
					}

					OnActivationCompleted(this);
				});
			}
			else
			{
				// Without waiting, the callback below runs right after the tween starts, while
				// State is still PendingActivation; the state change and event still wait for the
				// tween.
				this.TweenIn(() =>
				{
					State = MenuState.Active;
					OnActivationCompleted(this);
				});

				if(onComplete != null)
				{
					onComplete();
				}
			}
		}

		public virtual void Deactivate(Action onComplete = null)
		{
			// An already deactivated menu runs the callback and event at once; a menu in
			// PendingDeactivation goes through the tween again.
			if(State == MenuState.Deactivated)
			{
				if(onComplete != null)
				{
					onComplete();
				}

				OnDeactivationCompleted(this);

				return;
			}

			State = MenuState.PendingDeactivation;

			// When waiting, the callback runs only after DeactivateImmediately has hidden the
			// menu, set Deactivated and raised OnDeactivationCompleted.
			if(waitTweenOut)
			{
				this.TweenOut(() =>
				{
					DeactivateImmediately();

					if(onComplete != null)
					{
						onComplete();
					}
				});
			}
			else
			{
				// These are the same final steps as DeactivateImmediately, but the callback below
				// runs before the tween finishes, while the menu is still active and
				// PendingDeactivation.
				this.TweenOut(() =>
				{
					Hide();
					State = MenuState.Deactivated;
					OnDeactivationCompleted(this);
				});

				if(onComplete != null)
				{
					onComplete();
				}
			}
		}

		public virtual void DeactivateImmediately()
		{
			Hide();
			State = MenuState.Deactivated;
			OnDeactivationCompleted(this);
		}

		public virtual void ActivateImmediately()
		{
			Show(true);
			State = MenuState.Active;
			OnActivationCompleted(this);
		}

		public virtual void Hide()
		{
			gameObject.SetActiveAndNotifyChildren(false);
		}

		public virtual void Show(bool skipTransitions = false)
		{
			gameObject.SetActiveAndNotifyChildren(true);

			// With skipTransitions, GoTo(0) is called on this container instead of tweening;
			// ActivateImmediately uses this path.
			if(skipTransitions)
			{
				this.GoTo(0);
			}
		}
	}
}

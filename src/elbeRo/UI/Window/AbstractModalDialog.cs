/*
 * Base for singleton modal dialogs. Showing activates the GameObject, refreshes content through
 * UpdateData and tweens the child transitions in; hiding tweens them out and then deactivates the
 * GameObject. isHiding tracks visibility and IsPending marks that a transition is running.
 * Callbacks passed to show or hide are queued on onShow and onHide, invoked when the tween
 * completes, and then cleared. When HideCurrentMenu is set, the menu that was current at show time
 * is tweened out and restored on hide. Escape runs the default action, which hides the dialog,
 * while UseBackButton is true.
 */
using UnityEngine;
using System;

using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.UI.UGUI;
using elbeRo.UI.Transition;
using elbeRo.Singleton;

namespace elbeRo.UI.Window
{
	public abstract class AbstractModalDialog<T> : MonoBehaviourSingleton<T>, ITransitionContainer, IModalDialog where T : MonoBehaviour, ISingleton, IModalDialog
	{
		[SerializeField]
		[Header ("Settings")]
		private bool hideCurrentMenu;

		[SerializeField]
		private bool enableBackButton = true;

		[SerializeField]
		[Header ("Sound")]
		private AudioObject openAudio;

		[SerializeField]
		[PostSpace(32)]
		private AudioObject closeAudio;

		private AbstractTransition[] transitions;
		private Menu lastMenu;
		private CanvasGroup cachedCanvasGroup;

		/// <summary>
		/// Starts true so the first ShowInternal call is accepted.
		/// </summary>
		protected bool isHiding = true;

		protected Action onShow = delegate { };
		protected Action onHide = delegate { };

		public event Action<IWindow> OnActivationCompleted = delegate { };
		public event Action<IWindow> OnDeactivationCompleted = delegate { };

		public UnityEngine.Object Object
		{
			get
			{
				return gameObject;
			}
		}
		
		public virtual bool HideCurrentMenu
		{
			get
			{
				return hideCurrentMenu;
			}

			set
			{
				hideCurrentMenu = value;
			}
		}

		public virtual bool UseBackButton
		{
			get
			{
				return enableBackButton;
			}
		}

		public bool IsHiding
		{
			get
			{
				return isHiding;
			}
		}

		public bool IsPending
		{
			get;
			protected set;
		}

		public virtual bool IsActive
		{
			get
			{
				return gameObject.activeInHierarchy;
			}
		}

		public AbstractTransition[] Transitions
		{
			get
			{
				// Searched again on every access, so transitions added or removed at runtime are
				// picked up; inactive children are not included.
				transitions = GetComponentsInChildren<AbstractTransition>();
				return transitions;
			}
		}

		public string Name
		{
			get
			{
				return gameObject.name;
			}
		}

		protected virtual void Update()
		{
			if(UnityEngine.Input.GetKeyDown(KeyCode.Escape) && UseBackButton)
			{
				PerformDefaultAction();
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

			// Inactive children are included so listeners that are enabled later already have the
			// right state.
			foreach(UGUIEventListener eventListener in GetComponentsInChildren<UGUIEventListener>(true))
			{
				eventListener.Interactable = interactable;
			}
		}

		protected virtual bool ShowInternal(Action onHide = null, Action onCompleted = null)
		{
			// Callbacks are queued before the visibility check, so when this call is rejected they
			// run with the next completed show or hide.
			IsPending = true;
			this.onHide += onHide;
			this.onShow += onCompleted;

			if(!isHiding)
			{
				Debug.LogWarning(string.Format("The dialog {0} is already visible.", name));
				return false;
			}

			isHiding = false;

			cachedGameObject.SetActiveAndNotifyChildren(true);

			// Content is refreshed after activation and before the tween, so the dialog animates
			// in with current data.
			UpdateData();

			if(openAudio)
			{
				AudioManager.Play(openAudio);
			}

			if(HideCurrentMenu)
			{
				lastMenu = MenuManager.Instance.CurrentMenu;
				
				if(lastMenu != null)
				{
					lastMenu.TweenOut();
				}
			}

			TweenInInternal(() =>
			{
				IsPending = false;

				onShow();
				onShow = delegate { };

				OnActivationCompleted(this);
			});

			return true;
		}

		public virtual bool Hide(Action onComplete = null)
		{
			// Queued before the check, so a callback passed while the dialog is already hidden
			// runs when the next hide completes.
			onHide += onComplete;

			if(isHiding)
			{
				Debug.LogWarning(string.Format("The dialog {0} is already hidden.", name));
				return false;
			}

			IsPending = true;
			isHiding = true;

			if(closeAudio)
			{
				AudioManager.Play(closeAudio);
			}

			if(HideCurrentMenu && lastMenu)
			{
				lastMenu.TweenIn();
				// Clearing lastMenu stops HideImmediately from restoring the same menu a second
				// time when the tween ends.
				lastMenu = null;
			}

			TweenOutInternal(() =>
			{
				HideImmediately();
			});

			return true;
		}

		/// <summary>
		/// Finishes a hide: Hide calls it at the end of the tween, and calling it directly skips
		/// the tween. The GameObject is deactivated before the callbacks and
		/// OnDeactivationCompleted run, so listeners already see the dialog as inactive.
		/// </summary>
		protected virtual void HideImmediately()
		{
			isHiding = true;

			if(HideCurrentMenu && lastMenu)
			{
				lastMenu.TweenIn();
				lastMenu = null;
			}

			cachedGameObject.SetActiveAndNotifyChildren(false);

			IsPending = false;

			onHide();
			onHide = delegate { };

			OnDeactivationCompleted(this);
		}

		protected virtual void TweenInInternal(Action onCompleted = null)
		{
			this.TweenIn(onCompleted);
		}

		protected virtual void TweenOutInternal(Action onCompleted = null)
		{
			this.TweenOut(onCompleted);
		}

		public abstract void UpdateData();

		protected virtual void PerformDefaultAction()
		{
			Hide(null);
		}

		protected virtual void OnLocalize()
		{
			UpdateData();
		}
	}
}

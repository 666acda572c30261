using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.UI.Window
{

	/// <summary>
	/// This Class is used as a Menu System Manager that connects all Menus of a Layout.
	/// </summary>
	[AddComponentMenu("elbeRo/UI/Window/MenuManager")]
	public class MenuManager : MonoBehaviourSingleton<MenuManager>
	{


		#region Events

		/// <summary>
		/// Is fired every time any sub Menu is activated
		/// </summary>
		public event Action<Menu> onActivateMenu = (Menu a) => { };

		/// <summary>
		/// Is fired every time any sub Menu is deactivated
		/// </summary>
		public event Action<Menu> onDeactivateMenu = (Menu a) => { };

		#endregion


		#region Serialized Fields

		/// <summary>
		/// Start menu is looked up by GameObject name, so it must match a child Menu's name exactly
		/// or nothing opens at start.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		string startMenu;
		[SerializeField]
		[HideInInspector]
		string editorStartMenu;
		[SerializeField]
		[HideInInspector]
		bool useEditorStartMenu;

		/// <summary>
		/// Every entry must carry a component implementing IModalDialog; the dialog lookups below
		/// cast it without a null check.
		/// </summary>
		[SerializeField]
		[ReorderableList(true, true, true, true)]
		GameObject[] modalDialogs;

		#endregion


		#region Private Fields

		AudioObjectComponent currentMusic;

		#endregion


		#region Properties

		[HideInInspector]
		public Menu CurrentMenu { get; private set; }

		public bool IsPendingTransition { get; private set; }

		/// <summary>
		/// Entries lacking IModalDialog are logged and skipped, so a misconfigured dialog never
		/// counts as active.
		/// </summary>
		public bool IsAnyDialogActive
		{
			get
			{
				for(int i = 0; i < modalDialogs.Length; i++)
				{
					IModalDialog dialog = modalDialogs[i].GetComponent(typeof(IModalDialog)) as IModalDialog;

					if(dialog == null)
					{
						Debug.LogWarning(modalDialogs[i].name + " - is not of type IModalDialog!");
					}
					else if(dialog.IsActive)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Only dialogs that are active and use the back button count as blocking here.
		/// </summary>
		public bool IsAnyBlockingDialogActive
		{
			get
			{
				for(int i = 0; i < modalDialogs.Length; i++)
				{
					IModalDialog dialog = modalDialogs[i].GetComponent(typeof(IModalDialog)) as IModalDialog;

					if(dialog == null)
					{
						Debug.LogWarning(modalDialogs[i].name + " - is not of type IModalDialog!");
					}
					else if(dialog.IsActive && dialog.UseBackButton)
					{
						return true;
					}
				}

				return false;
			}
		}

		#endregion


		#region Private Variables

		Dictionary<string, Menu> Menus = new Dictionary<string, Menu>();

		/// <summary>
		/// Holds activation requests made while the current menu is still mid-transition; they run
		/// in order, one after each activation completes.
		/// </summary>
		Queue<MenuActivationDelegate> activationQueue = new Queue<MenuActivationDelegate>();

		#endregion


		#region Unity Funktions

		protected override void OnAwake()
		{
			base.OnAwake();

			// initial setup of our modal dialogs to force them to start
			foreach(var modalDialog in modalDialogs)
			{
				// Toggling on then off runs each dialog's Awake and OnEnable once, so it is
				// initialised before first use while still starting hidden.
				modalDialog.SetActive(true);
				modalDialog.SetActive(false);
			}

			Menus.Clear();

			Menu[] allMenus = GetComponentsInChildren<Menu>(true);

			foreach(Menu menu in allMenus)
			{
				// Menus are keyed by GameObject name; a second menu with the same name is logged
				// and left out of the lookup, and is not deactivated here.
				if(Menus.ContainsKey(menu.name))
				{
					Debug.LogError(string.Format("MenuManager already contains a menu with the name {0}", menu.name), menu);
				}
				else
				{
					//deactivate all menus
					menu.gameObject.SetActive(false);

					Menus.Add(menu.name, menu);
				}
			}
		}

		protected override void OnStart()
		{
			base.OnStart();

			if(Application.isEditor)
			{
				// In the editor, the editor start menu wins only when the flag is set and its name
				// is non-empty.
				this.ActivateMenu((string.IsNullOrEmpty(editorStartMenu) == false && useEditorStartMenu) ? editorStartMenu : startMenu, null, MenuDeactivationType.Deactivate);
			}
			else
			{
				this.ActivateMenu(startMenu, null, MenuDeactivationType.Deactivate);
			}
		}

		#endregion


		#region Menu Handling

		/// <summary>
		/// Activates the Menu with the given Name
		/// </summary>
		/// <param name="menuName"></param>
		/// <returns></returns>
		public void ActivateMenu(string menuName, Action onCompleted = null, MenuDeactivationType deactivateCurrent = MenuDeactivationType.Deactivate)
		{
			Menu menu = GetMenu(menuName);
			this.ActivateMenu(menu, onCompleted, deactivateCurrent);
		}

		/// <summary>
		/// Activates the given Menu.
		/// </summary>
		/// <returns></returns>
		public void ActivateMenu(Menu menu, Action onCompleted = null, MenuDeactivationType deactivateCurrent = MenuDeactivationType.Deactivate)
		{
			// Set before any early return so callers see a transition in progress; the queued
			// branch below leaves it true until a later activation clears it.
			IsPendingTransition = true;

			// if the currentMenu is pending
			if(CurrentMenu)
			{
				// if the target menu and the current are the same
				if(menu == CurrentMenu)
				{
					if(onCompleted != null)
						onCompleted();

					IsPendingTransition = false;

					return;
				}

				// While the current menu is still animating, the request is queued and replayed
				// once the active transition completes.
				if(CurrentMenu.IsPending)
				{
					MenuActivationDelegate activationHandle = new MenuActivationDelegate(menu, onCompleted, deactivateCurrent);
					activationQueue.Enqueue(activationHandle);

					return;
				}
			}

			//try to send event so we can give other scripts the possibilty to cancel the activation ( ex. revoke )
			EventSystem.Instance.SendEvent<MenuSwitchEvent>(e =>
			{
				e.Menu = menu;
				e.PreviousMenu = CurrentMenu;
			});

			// if we need to deactivate the currentMenu first
			if(CurrentMenu)
			{
				if(deactivateCurrent == MenuDeactivationType.Deactivate)
				{
					// With Deactivate, the new menu is only activated after the old one finishes
					// its deactivation.
					CurrentMenu.Deactivate(() =>
					{
						if(menu)
						{
							ActivateMenuInternal(menu, onCompleted);
						}
						else
						{
							CurrentMenu = null;

							if(onCompleted != null)
								onCompleted();
						}
					});
				}
				else
				{
					// Hide and any other non-Deactivate type keep the previous menu around; only
					// Hide calls Hide on it, and the new menu activates at once.
					Menu previousMenu = CurrentMenu;

					if(deactivateCurrent == MenuDeactivationType.Hide)
					{
						previousMenu.Hide();
					}

					if(menu)
					{
						ActivateMenuInternal(menu, onCompleted);
					}
					else
					{
						if(onCompleted != null)
							onCompleted();
					}
				}
			}
			// if there is no menu active
			else
			{
				// A null target is allowed; the callback still fires so callers never wait
				// forever.
				if(menu)
				{
					ActivateMenuInternal(menu, onCompleted);
				}
				else
				{
					if(onCompleted != null)
						onCompleted();
				}

			}
		}

		/// <summary>
		///  ActivateMenuInternal
		/// </summary>
		/// <param name="menu"></param>
		/// <param name="onCompleted"></param>
		void ActivateMenuInternal(Menu menu, Action onCompleted = null)
		{
			//send activation callback
			onActivateMenu(menu);

			// CurrentMenu is switched before activation finishes, so a request arriving meanwhile
			// sees the new menu as pending and is queued.
			CurrentMenu = menu;

			// A menu already active or pending is only shown again rather than activated a second
			// time.
			if(CurrentMenu.IsActiveOrPending == false)
			{
				CurrentMenu.Activate(() =>
				{
					if(onCompleted != null)
						onCompleted();


					if(menu.Music != null)
						PlayMusic(menu.Music);


					// check if there is an menu activation left to activate
					if(activationQueue.Count > 0)
					{
						// Only one queued request is replayed here; the rest follow as each
						// replayed activation completes.
						var activation = activationQueue.Dequeue();
						ActivateMenu(activation.Menu, activation.OnCompleted, activation.DeactivateCurrent);
					}
				});
			}
			else
			{
				CurrentMenu.Show(true);

				if(onCompleted != null)
					onCompleted();

				if(menu.Music != null)
					PlayMusic(menu.Music);


				// check if there is an menu activation left to activate
				if(activationQueue.Count > 0)
				{
					var activation = activationQueue.Dequeue();
					ActivateMenu(activation.Menu, activation.OnCompleted, activation.DeactivateCurrent);
				}
			}

			// Cleared synchronously, so with an animated activation it turns false before the
			// Activate callback has run.
			IsPendingTransition = false;
		}

		/// <summary>
		/// Deactivates the Menu with the given Name.
		/// </summary>
		/// <param name="menuName"></param>
		/// <returns></returns>
		public void DeactivateMenu(string menuName, Action onCompleted = null)
		{
			DeactivateMenu(GetMenu(menuName), onCompleted);
		}

		/// <summary>
		/// Get a menu by the name of it.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Menu GetMenu(string name)
		{
			Menu menu = null;
			// Returns null for unknown names; callers pass that on to ActivateMenu, which then
			// only runs the callback.
			if(Menus.TryGetValue(name, out menu))
			{
				return menu;
			}

			return null;
		}

		public void RemoveMenu(Menu menu)
		{
			// Removal goes by the menu's current name, so renaming a menu after Awake breaks this.
			if(Menus.ContainsValue(menu))
			{
				Menus.Remove(menu.name);
			}
		}

		/// <summary>
		/// Tries to activate the Menu immedietly or adds it to the Queue or changes the current one.
		/// </summary>
		/// <returns><c>true</c> if not allready active, <c>false</c> otherwise.</returns>
		public bool ActivateMenuImmediately(string menuName)
		{
			return this.ActivateMenuImmediately(GetMenu(menuName));
		}

		/// <summary>
		/// Tries to activate the Menu immedietly or adds it to the Queue or changes the current one.
		/// </summary>
		/// <returns><c>true</c> if not allready active, <c>false</c> otherwise.</returns>
		public bool ActivateMenuImmediately(Menu menu)
		{
			// Skips the transition animation and the activation queue, and never deactivates the
			// previous menu.
			if(menu && menu.IsActiveOrPending == false)
			{
				//send activation callback
				onActivateMenu(menu);

				menu.ActivateImmediately();

				CurrentMenu = menu;

				if(menu.Music != null)
					PlayMusic(menu.Music);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries to deactivate Menu immedietly.
		/// </summary>
		/// <returns><c>true</c> if we could deactivate the menu, <c>false</c> otherwise.</returns>
		public bool DeactivateMenuImmediately(string menuName, bool updateCurrentMenu = false)
		{
			return this.DeactivateMenuImmediately(GetMenu(menuName), updateCurrentMenu);
		}

		/// <summary>
		/// Tries to deactivate Menu immedietly.
		/// </summary>
		/// <returns><c>true</c> if we could deactivate the menu, <c>false</c> otherwise.</returns>
		public bool DeactivateMenuImmediately(Menu menu, bool updateCurrentMenu = false)
		{
			// When updateCurrentMenu is false, CurrentMenu may keep pointing at a menu that is now
			// deactivated.
			if(menu && menu.IsDeactivatedOrPending == false)
			{
				//send deactivate callback
				onDeactivateMenu(menu);

				menu.DeactivateImmediately();

				// if this is the current menu and we do want to update it, then reset that value
				if(updateCurrentMenu && CurrentMenu == menu)
				{
					CurrentMenu = null;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Deactivates the given menu.
		/// </summary>
		/// <param name="menu"></param>
		public bool DeactivateMenu(Menu menu, Action onCompleted = null)
		{
			IsPendingTransition = true;

			if(menu && menu.IsDeactivatedOrPending == false)
			{
				//send deactivate callback
				onDeactivateMenu(menu);

				// deactivate given menu
				menu.Deactivate(() =>
				{
					if(onCompleted != null)
					{
						onCompleted();
					}

					IsPendingTransition = false;
				});

				// CurrentMenu is cleared at once, before the deactivation animation finishes.
				if(CurrentMenu == menu)
				{
					CurrentMenu = null;
				}

				return true;
			}
			else
			{
				if(onCompleted != null)
				{
					onCompleted();
				}
			}

			IsPendingTransition = false;
			return false;
		}

		void PlayMusic(AudioObject newMusic)
		{
			// Crossfading is skipped when the same music object is already playing, so switching
			// between menus sharing music does not restart it.
			if(currentMusic == null || currentMusic.CurrentAudioObject != newMusic)
			{
				currentMusic = AudioManager.CrossFadeMusic(newMusic);
			}
		}

		#endregion


		#region Modal Dialog

		public T GetModalDialog<T>() where T : class, IModalDialog
		{
			var modalDialog = GetModalDialog(typeof(T));

			if(modalDialog != null)
			{
				// Lookup in GetModalDialog(Type) searches children, but this cast reads the root's
				// IModalDialog; T must be that root component to get a non-null result.
				return modalDialog.GetComponent(typeof(IModalDialog)) as T;
			}

			return null;
		}

		public IModalDialog FindFirstModalDialog(Predicate<IModalDialog> predicate)
		{
			for(int i = 0; i < modalDialogs.Length; i++)
			{
				// The direct cast means a dialog without IModalDialog passes null to the
				// predicate.
				IModalDialog dialog = (IModalDialog)modalDialogs[i].GetComponent(typeof(IModalDialog));

				if(predicate(dialog))
				{
					return dialog;
				}
			}

			return null;
		}

		public IModalDialog GetModalDialog(string name)
		{
			for(int i = 0; i < modalDialogs.Length; i++)
			{
				if(modalDialogs[i].name == name)
				{
					return (IModalDialog)modalDialogs[i].GetComponent(typeof(IModalDialog));
				}
			}

			return null;
		}

		public GameObject GetModalDialog(Type type)
		{
			for(int i = 0; i < modalDialogs.Length; i++)
			{
				// Inactive children are included, since dialogs sit disabled until opened.
				Component component = modalDialogs[i].GetComponentInChildren(type, true);

				if(component != null)
				{
					return modalDialogs[i];
				}
			}

			return null;
		}

		#endregion


		#region Internal Types

		/// <summary>
		/// Captures one deferred ActivateMenu call with all its arguments for replay from the
		/// queue.
		/// </summary>
		public class MenuActivationDelegate
		{
			public MenuActivationDelegate(Menu menu, Action onCompleted, MenuDeactivationType deactivateCurrent)
			{
				this.Menu = menu;
				this.OnCompleted = onCompleted;
				this.DeactivateCurrent = deactivateCurrent;
			}

			public Menu Menu { get; private set; }

			public Action OnCompleted { get; private set; }

			public MenuDeactivationType DeactivateCurrent { get; private set; }
		}

		#endregion
		
	}

}

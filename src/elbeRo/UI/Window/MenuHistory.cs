/*
 * Keeps an ordered history of menus for back navigation, with the most recently activated menu
 * last. The list fills itself from the menu manager's activate and deactivate events, subscribed
 * in OnAwake. When a scene finishes loading, it can reset to just the current menu.
 */
using System.Collections.Generic;
using elbeRo.Singleton;
using elbeRo.Utilities;
using UnityEngine;

namespace elbeRo.UI.Window
{
    [AddComponentMenu("elbeRo/UI/Window/MenuHistory")]
    public class MenuHistory : MonoBehaviourSingleton<MenuHistory>
    {
        [SerializeField]
        private bool clearOnSceneChanged = true;

        private LinkedList<Menu> navigationHistory = new LinkedList<Menu>();

        public LinkedList<Menu> NavigationHistory
        {
            get
            {
                return navigationHistory;
            }
        }

        #region UnityCallbacks

        protected override void OnAwake()
        {
            base.OnAwake();

            SceneUtility.OnFinishedLoadLevel += HandleFinishedLoadLevel;

            MenuManager.Instance.onActivateMenu += HandleActivateMenuEvent;
            MenuManager.Instance.onDeactivateMenu += HandleDeactivateMenuEvent;
        }

        #endregion

        #region Menu Management

        /// <summary>
        /// Goes back to the menu before the last. With toMenu, it first drops entries until toMenu
        /// is that previous menu or only two remain. Example: history A, B, C, D with toMenu B
        /// drops D, then removes C and activates B, leaving A, B. If toMenu is not in the list, it
        /// ends at the first menu. With one entry or none, it does nothing.
        /// </summary>
        public void NavigateBack(Menu toMenu = null, System.Action onComplete = null)
        {
            if (NavigationHistory.Count > 1)
            {
                Menu menu = NavigationHistory.Last.Previous.Value;

                if (toMenu != null && NavigationHistory.Count > 1)
                {
                    while (NavigationHistory.Count > 2 && toMenu != menu)
                    {
                        NavigationHistory.RemoveLast();
                        menu = NavigationHistory.Last.Previous.Value;
                    }
                }

                NavigationHistory.RemoveLast();

                MenuManager.Instance.ActivateMenu(menu, () =>
                {
                    onComplete?.Invoke();
                }, MenuDeactivationType.Deactivate);
            }
        }

        public Menu GetPreviousMenu(Menu menu)
        {
            LinkedListNode<Menu> node = NavigationHistory.Find(menu);

            return node.Previous == null ? null : node.Previous.Value;
        }

        public Menu GetNextMenu(Menu menu)
        {
            LinkedListNode<Menu> node = NavigationHistory.Find(menu);

            return node.Next == null ? null : node.Next.Value;
        }

        public void ClearNavigationHistory()
        {
            NavigationHistory.Clear();
            // Leaves only the current menu, so NavigateBack has nothing to return to until another
            // menu is activated.
            NavigationHistory.AddFirst(MenuManager.Instance.CurrentMenu);
        }

        public void RemoveMenuFromNavigation(Menu menu)
        {
            NavigationHistory.Remove(menu);
        }

        #endregion

        #region Event Handling

        private void HandleActivateMenuEvent(Menu menu)
        {
            // Removing before appending keeps each menu in the list at most once and moves a
            // reactivated menu to the end.
            NavigationHistory.Remove(menu);
            NavigationHistory.AddLast(menu);
        }

        private void HandleDeactivateMenuEvent(Menu menu)
        {
            NavigationHistory.Remove(menu);
        }

        private void HandleFinishedLoadLevel(string sceneName)
        {
            if (clearOnSceneChanged)
            {
                ClearNavigationHistory();
            }
        }

        #endregion
    }
}

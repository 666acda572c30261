/*
 * Base behaviour shared by the game's menus: it turns off colliders while a tween plays,
 * broadcasts menu lifecycle messages through UIRoot, and turns the Escape key and a back button
 * into backward navigation through MenuHistory. Activate and Deactivate call Block before the base
 * transition starts and Deblock in its completion callback, so input is off only while the
 * transition plays. Escape is handled only on the current menu. It goes through
 * HandleNavigationButton, which by default clicks the back button; the button's handler calls
 * NavigateBack, which picks its target with GetPreviousAllowedMenu.
 */
using elbeRo.UI.Window;
using elbeRo.UI.Transition;
using CYVATRA.GameLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using TypeReferences;
using UnityEngine;

namespace CYVATRA.UI.Menu {
    public class UIMDSMenu : elbeRo.UI.Window.Menu {
        /// <summary>
        /// Filter for GetPreviousAllowedMenu. An empty list accepts any menu. Entries must match
        /// the runtime type exactly, so a subclass of a listed type is skipped.
        /// </summary>
        [SerializeField]
        [ClassExtends(typeof(UIMDSMenu), AllowAbstract = false, Grouping = ClassGrouping.ByNamespace)]
        protected List<ClassTypeReference> allowedNavigationMenuTypes;

        [HeaderAttribute("Buttons")]
        [SerializeField] protected GameObject backButton;

        /// <summary>
        /// Block and Deblock leave these colliders untouched, so they keep their state during
        /// transitions.
        /// </summary>
        [SerializeField]
        protected List<Collider> ignoredByBlocking = new List<Collider>();

        [SerializeField]
        protected List<AbstractTransition> ignoredTransitions = new List<AbstractTransition>();

        public List<Collider> IgnoredByBlocking {
            get {
                return ignoredByBlocking;
            }
            set {
                ignoredByBlocking = value;
            }
        }

        /// <summary>
        /// Builds a new array on every read and drops any base transition listed in
        /// ignoredTransitions.
        /// </summary>
        public override AbstractTransition[] Transitions {
            get {
                AbstractTransition[] tr = base.Transitions.Where(t => !ignoredTransitions.Contains(t)).ToArray();
                return tr;
            }
        }

        protected override void Awake() {
            base.Awake();

            if (backButton) {
                UIEventListener.Get(backButton).onClick = HandleBackButtonClickEvent;
            }
        }

        protected virtual void Update() {
            // Every enabled menu runs this, and the CurrentMenu check below makes only one of them
            // react to a single key release.
            if (Input.GetKeyUp(KeyCode.Escape)) {
                // Don't perform any key navigation as long as a transition is pending!
                if (MenuManager.Instance.IsPendingTransition) {
                    return;
                }

                // Check if this instance is the current menu, and that there is no dialog active.
                if (!MenuManager.Instance.IsAnyDialogActive && this == MenuManager.Instance.CurrentMenu) {
                    HandleNavigationButton();
                }
            }
        }

        /// <summary>
        /// Saturation is reset to 1 first. Deblock runs before the OnMenuTweenInComplete broadcast
        /// and before the caller's callback, so listeners already find the menu clickable.
        /// </summary>
        public override void Activate(Action onComplete) {
            Block(IgnoredByBlocking);
            gameObject.SetSaturation(1);
            base.Activate(() => {
                          Deblock(IgnoredByBlocking);
                          UIRoot.Broadcast("OnMenuTweenInComplete", this);
                          if (onComplete != null) {
                              onComplete();
                          }});
        }

        protected override void OnActivate() {
            base.OnActivate();
            UIRoot.Broadcast("OnActivatedMenu", this);
        }

        public override void Deactivate(Action onComplete = null) {
            UIRoot.Broadcast("OnMenuDeactivationStarted", this);


            Block(IgnoredByBlocking);
            base.Deactivate(() => {
                            Deblock(IgnoredByBlocking);
                            if (onComplete != null) {
                                onComplete();
                            }});

            // Sent after the tween-out has started, to this object and its children; no error is
            // raised if nothing receives it.
            BroadcastMessage("OnTweenOut", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// No tween runs here, so nothing is blocked and both completion messages are broadcast
        /// right after the base call.
        /// </summary>
        public override void ActivateImmediately() {
            gameObject.SetSaturation(1);
            base.ActivateImmediately();

            UIRoot.Broadcast("OnMenuTweenInComplete", this);
            UIRoot.Broadcast("OnActivatedMenu", this);
        }

        public override void DeactivateImmediately() {
            UIRoot.Broadcast("OnDeactivatedMenu", this);
            base.DeactivateImmediately();
        }

        public override void Show(bool skipTransitions = false) {
            base.Show(skipTransitions);
            UIRoot.Broadcast("OnShowMenu", this);
        }

        public override void Hide() {
            UIRoot.Broadcast("OnHideMenu", this);
            base.Hide();
        }

        /// <summary>
        /// Disables every collider under this object, inactive ones included, except those in the
        /// list; a null list disables them all. Deblock mirrors this and enables each collider not
        /// in the list, whatever its state was before Block.
        /// </summary>
        public void Block(List<Collider> ignoredColliders = null) {
            Collider[] colliders = GetComponentsInChildren<Collider>(true);
            for (int i = 0, imax = colliders.Length; i < imax; ++i) {
                Collider collider = colliders[i];
                if (ignoredColliders == null || !ignoredColliders.Contains(collider)) {
                    collider.enabled = false;
                }
            }
        }

        public void Deblock(List<Collider> ignoredColliders = null) {
            Collider[] colliders = GetComponentsInChildren<Collider>(true);
            for (int i = 0, imax = colliders.Length; i < imax; ++i) {
                Collider collider = colliders[i];
                if (ignoredColliders == null || !ignoredColliders.Contains(collider)) {
                    collider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Walks back through MenuHistory until it finds a menu of an allowed type. With allowed
        /// types [A] and history A, B, this, it skips B and returns A. Returns null when the
        /// history runs out first.
        /// </summary>
        protected virtual elbeRo.UI.Window.Menu GetPreviousAllowedMenu() {
            elbeRo.UI.Window.Menu prev = MenuHistory.Instance.GetPreviousMenu(this);
            while (prev != null && allowedNavigationMenuTypes.Count > 0 &&
                   !allowedNavigationMenuTypes.Exists(t => t.Type == prev.GetType())) {
                prev = MenuHistory.Instance.GetPreviousMenu(prev);
            }
            return prev;
        }

        protected virtual void HandleBackButtonClickEvent(GameObject button) {
            NavigateBack();
        }

        /// <summary>
        /// Escape reaches NavigateBack by sending OnClick to the back button, so a menu with no
        /// back button ignores Escape here.
        /// </summary>
        protected virtual void HandleNavigationButton() {
            if (backButton) {
                backButton.SendMessage("OnClick");
            }
        }

        protected virtual void NavigateBack(Action onComplete = null) {
            MenuHistory.Instance.NavigateBack(GetPreviousAllowedMenu(), onComplete);
        }
    }
}

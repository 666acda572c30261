/*
 * Base for modal dialogs. It hides its object on awake and routes close-button, blocker and
 * Escape/Cancel input to one default action. It keeps child colliders off while a show or hide
 * transition runs. Subclasses fill UpdateData, override PerformDefaultAction or HandleEscapeEvent,
 * and open and close through ShowInternal and Hide.
 */
using System;
using elbeRo.UI.Window;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    public abstract class AbstractDialog<T> : AbstractModalDialog<T> where T : MonoBehaviour, elbeRo.Singleton.ISingleton, IModalDialog
    {
        [SerializeField]
        [Tooltip("The background, if a widget component is attached it will fade in and out\nif a box collider is attached it will close the dialog when being  clicked")]
        private GameObject blocker;

        [SerializeField]
        protected GameObject closeButton;

        protected override void OnAwake()
        {
            base.OnAwake();

            // The dialog starts hidden until it is shown.
            NGUITools.SetActive(cachedGameObject, false);

            if (closeButton)
            {
                UIEventListener.Get(closeButton).onClick += HandleCloseButtonClickedEvent;
            }

            if (blocker)
            {
                UIEventListener.Get(blocker).onClick += HandleBlockerClickedEvent;
            }
        }

        protected override void Update()
        {
            // Key-up polling fires once per release; UseBackButton lets a dialog ignore the back
            // key.
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Cancel"))
            {
                if (UseBackButton)
                    HandleEscapeEvent();
            }
        }

        protected override bool ShowInternal(Action onHide = null, Action onCompleted = null)
        {
            // Colliders stay off until the show completes. The wrapped callback then turns them
            // back on before the caller's onCompleted runs.
            SetInteractable(false);

            bool result = base.ShowInternal(onHide, () =>
            {
                SetInteractable(true);

                if (onCompleted != null)
                {
                    onCompleted();
                }
            });

            // Forces NGUI to build the dialog's draw calls now rather than on a later panel
            // update.
            NGUITools.ImmediatelyCreateDrawCalls(cachedGameObject);

            return result;
        }

        public override void SetInteractable(bool interactable)
        {
            // The true argument includes inactive children. Only a collider on the blocker's own
            // object is skipped, so the background stays clickable.
            Collider[] colliders = GetComponentsInChildren<Collider>(true);

            foreach (Collider c in colliders)
            {
                if (c.gameObject != blocker)
                {
                    c.enabled = interactable;
                }
            }
        }

        public override bool Hide(Action onComplete = null)
        {
            // Blocks clicks during the hide transition.
            SetInteractable(false);

            return base.Hide(onComplete);
        }

        protected virtual void HandleBlockerClickedEvent(GameObject go)
        {
            // Ignores background clicks once hiding has begun, so a second click does not repeat
            // the default action.
            if (!IsHiding)
                PerformDefaultAction();
        }

        protected virtual void HandleCloseButtonClickedEvent(GameObject go)
        {
            PerformDefaultAction();
        }

        protected virtual void HandleEscapeEvent()
        {
            // Sending OnClick makes Escape run the same handlers as clicking the close button.
            if (closeButton)
                closeButton.SendMessage("OnClick");
        }
    }
}

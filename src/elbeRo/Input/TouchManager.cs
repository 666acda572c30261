/*
 * Turns per-frame touch input into events and SendMessage calls that report which physics object
 * each finger is over. The constructor creates a coroutine that calls UpdateTouch every frame.
 * UpdateTouch reads InputHelper.Touches and passes each touch to ProcessTouch, which raycasts from
 * Camera.main through GetGameObject. The touches dictionary, keyed by fingerId, remembers the
 * object each finger was last over, and ProcessTouch compares against it to detect begin, enter,
 * exit, move and end. Pause clears that map and pauses the coroutine, Continue resumes it, and
 * DoReset does both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using elbeRo.General;
using elbeRo.Extensions;
using Coroutine = elbeRo.General.Coroutine;

namespace elbeRo.Input
{
    #region Classes

    public class TouchManager : IPausable, IReset
    {
        #region Events

        public event Action<Touch> OnTouchBegin;
        public event Action<Touch> OnTouchMoved;
        public event Action<Touch> OnTouchEnded;
        public event Action<Touch, GameObject> OnTouchColliderExit;
        public event Action<Touch, GameObject> OnTouchColliderEnter;
        public event Action<Touch, GameObject> OnTouchColliderEnded;
        public event Action<Touch, GameObject> OnTouchColliderBegin;
        public event Action<Touch, GameObject> OnTouchColliderMove;

        #endregion

        #region Fields

        protected Coroutine updateCoroutine;

        /// <summary>
        /// Maps a fingerId to the object under that finger at its last Began or Moved, or to null
        /// if nothing was hit. Entries are added on Began, overwritten on Moved, removed on Ended
        /// or Canceled, and cleared by Pause and DoReset.
        /// </summary>
        protected Dictionary<int, GameObject> touches = new Dictionary<int, GameObject>();

        #endregion

        #region Constructor

        /// <summary>
        /// The default LayerMask has value 0, and GetGameObject passes that value as the raycast
        /// layer mask, which matches no layers. A caller that wants collider events must supply a
        /// mask or set LayerMask later.
        /// </summary>
        public TouchManager(LayerMask layerMask = default(LayerMask))
        {
            LayerMask = layerMask;

            // Starts the per-frame UpdateTouch loop at construction, so touches are processed
            // without any further call.
            updateCoroutine = Coroutine.Create(Update(), true, null);
            NotifyCollider = true;
            AllowMultiTouch = false;
        }

        #endregion

        #region Properties

        public bool IsPaused { get; private set; }

        public LayerMask LayerMask { get; set; }
        public bool NotifyCollider { get; set; }
        public bool AllowMultiTouch { get; set; }

        #endregion

        #region Destructor
        /// <summary>
        /// Stops the update coroutine and forgets all tracked fingers when the manager is
        /// finalized.
        /// </summary>
        ~TouchManager()
        {
            if (updateCoroutine != null) {
                updateCoroutine.KillCoroutine();
                updateCoroutine = null;
            }

			touches.Clear();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the GameObject of the Rigidbody attached to the hit chosen by ClosestHit, or the
        /// collider's own GameObject when there is no Rigidbody, so a body built from child
        /// colliders reports its root. Returns null when there is no main camera or the ray hits
        /// nothing.
        /// </summary>
        protected virtual GameObject GetGameObject(Vector2 screenPosition)
        {
            if (Camera.main == null) {
                Debug.LogError("Camera has been destroyed or is not set, touch input will not be recognized");
            }
            else {
                Ray ray = Camera.main.ScreenPointToRay(screenPosition);
                RaycastHit[] hits = UnityEngine.Physics.RaycastAll(ray, Mathf.Infinity, LayerMask.value);
                if (hits.Length > 0) {
                    RaycastHit firstHit = hits.ClosestHit();
                    if (firstHit.rigidbody) {
                        return firstHit.rigidbody.gameObject;
                    }
                    else {
                        return firstHit.collider.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loops forever, and each yield return null waits one frame before the next UpdateTouch.
        /// </summary>
        protected IEnumerator Update()
        {
            while (true) {
                UpdateTouch();
                yield return null;
            }
        }

        public void UpdateTouch()
        {
            Touch[] towards = InputHelper.Touches;
            for (int i = 0, len = towards.Length; i < len; ++i) {
                Touch touch = towards[i];

                // Without multi-touch, a touch is handled only while no finger is tracked or when
                // it is the tracked finger. Example: finger 0 begins and is stored, then finger 1
                // begins, but Count is 1 and key 1 is missing, so finger 1 is ignored until finger
                // 0 ends.
                if (!AllowMultiTouch) {
                    if (touches.Count == 0 || touches.ContainsKey(touch.fingerId)) {
                        ProcessTouch(touch);
                    }
                }
                else {
                    ProcessTouch(touch);
                }
            }
        }

        /// <summary>
        /// Branches on the touch phase. Stationary touches, and any other phase not tested here,
        /// raise nothing.
        /// </summary>
        public void ProcessTouch(Touch touch)
        {
            if (touch.phase == TouchPhase.Began) {
                GameObject newObj = GetGameObject(touch.position);

                // Stores null as well, so a finger that began over nothing still counts as tracked
                // in single-touch mode.
                touches[touch.fingerId] = newObj;

                // send events
                if (OnTouchBegin != null) {
                    OnTouchBegin.Invoke(touch);
                }
                if (newObj && OnTouchColliderBegin != null) {
                    OnTouchColliderBegin.Invoke(touch, newObj);
                }

            }
            else if (touch.phase == TouchPhase.Moved) {
                GameObject oldObj = null;
                // If the finger isn't tracked, for example after Pause cleared the map
                // mid-gesture, oldObj stays null and the move is treated as starting from nothing.
                if (touches.TryGetValue(touch.fingerId, out oldObj)) {
                }
                
                GameObject newObj = GetGameObject(touch.position);

                // Unity object truthiness makes a destroyed object count as absent. Leaving an
                // object for empty space sends exit only, while moving onto a different object
                // sends exit for the old one and then enter for the new one.
                if (!newObj && oldObj) {
                    // Moved off of the touched object...
                    if (NotifyCollider) {
                        oldObj.gameObject.SendMessage("OnTouchExit", touch, SendMessageOptions.DontRequireReceiver);
                    }
                    if (OnTouchColliderExit != null) {
                        OnTouchColliderExit.Invoke(touch, oldObj);
                    }
                }
                else if (newObj && newObj != oldObj) {
                    // Changed from one object to the other...
                    if (oldObj) {
                        if (NotifyCollider) {
                            oldObj.gameObject.SendMessage("OnTouchExit", touch, SendMessageOptions.DontRequireReceiver);
                        }
                        if (OnTouchColliderExit != null) {
                            OnTouchColliderExit.Invoke(touch, oldObj);
                        }
                    }
                    if (NotifyCollider) {
                        newObj.gameObject.SendMessage("OnTouchEnter", touch, SendMessageOptions.DontRequireReceiver);
                    }
                    if (OnTouchColliderEnter != null) {
                        OnTouchColliderEnter.Invoke(touch, newObj);
                    }
                }
                // Records the current object even for a finger that wasn't tracked, so a move can
                // start tracking it.
                touches[touch.fingerId] = newObj;

                // Send move message...
                if (newObj) {
                    if (NotifyCollider) {
                        newObj.gameObject.SendMessage("OnTouchMove", touch, SendMessageOptions.DontRequireReceiver);
                    }
                    if (OnTouchColliderMove != null) {
                        OnTouchColliderMove.Invoke(touch, newObj);
                    }
                }

                if (OnTouchMoved != null) {
                    OnTouchMoved.Invoke(touch);
                }
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                // Ended and Canceled are handled alike. The object gets the "OnTouchExit" message,
                // but the event raised is OnTouchColliderEnded, not OnTouchColliderExit.
                // OnTouchEnded fires even for untracked fingers.
                GameObject go = null;
                if (touches.TryGetValue(touch.fingerId, out go)) {
                    if (go) {
                        if (NotifyCollider) {
                            go.gameObject.SendMessage("OnTouchExit", touch, SendMessageOptions.DontRequireReceiver);
                        }
                        if (OnTouchColliderEnded != null) {
                            OnTouchColliderEnded.Invoke(touch, go);
                        }
                    }
                    touches.Remove(touch.fingerId);
                }

                if (OnTouchEnded != null) {
                    OnTouchEnded.Invoke(touch);
                }
            }
        }

        /// <summary>
        /// Clearing first means fingers held across the pause lose their objects, so their later
        /// Ended raises only OnTouchEnded. Returns false when the manager is already paused.
        /// </summary>
        public bool Pause()
        {
            if (!IsPaused) {
                touches.Clear();
                IsPaused = true;
                updateCoroutine.Pause();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resumes the coroutine but doesn't restore the fingers cleared by Pause. Returns false
        /// when the manager isn't paused.
        /// </summary>
        public bool Continue()
        {
            if (IsPaused) {
                updateCoroutine.Continue();
                IsPaused = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears tracked fingers and the pause flag, resuming the coroutine if it was paused.
        /// </summary>
        public void DoReset()
        {
            // Continue only resumes a paused manager and doesn't clear anything, so the Clear
            // below is still needed when the manager wasn't paused.
            Continue();
            touches.Clear();
        }
        #endregion
    }

    #endregion
}

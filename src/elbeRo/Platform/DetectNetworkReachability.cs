/*
 * Watches connectivity in two ways. A coroutine created in OnAwake compares
 * Application.internetReachability with its last value every frame and, on a change, sends
 * NetworkReachabilityEvent and raises OnInternetReachabilityChanged. On request, ExecuteAfterPing
 * starts an asynchronous ping and yields until the completion callback clears the shared ping
 * field, then reports InternetAvailable. Pause and focus changes are forwarded to the BecameActive
 * and BecameInactive events.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.General;
using elbeRo.Singleton;
using System.Collections;
using UnityEngine;
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Text;
using System.ComponentModel;

namespace elbeRo.Platform
{
    [AddComponentMenu("elbeRo/General/DetectNetworkReachability")]
    public class DetectNetworkReachability : AutoCreatedMonoBehaviourSingleton<DetectNetworkReachability>
    {
        /// <summary>
        /// Has no default handler, so it is null-checked before being raised.
        /// </summary>
        public event System.Action OnInternetReachabilityChanged;

        public event System.Action OnBecameActive
        {
            add { commonWorkBecameActive += value; }
            remove { commonWorkBecameActive -= value; }
        }

        public event System.Action OnBecameInactive
        {
            add { commonWorkBecameInactive += value; }
            remove { commonWorkBecameInactive -= value; }
        }

        /// <summary>
        /// Non-null while a ping is in flight; IsPending reads it and the completion callback
        /// disposes and clears it.
        /// </summary>
        System.Net.NetworkInformation.Ping ping;
        float pingStartTime;

        System.Action commonWorkBecameActive = () => { };
        System.Action commonWorkBecameInactive = () => { };

        [SerializeField]
        string pingAddress = "8.8.8.8";

        [SerializeField]
        int timeOut = 5000;

        [SerializeField]
        bool allowCarrierDataNetwork = false;  //turn this off to report "internet not reachable" if the only connection is via carrier data network

        public bool IsPending { get { return ping != null; } }

        public bool InternetAvailable { get; private set; }

        /// <summary>
        /// Starts at the enum default, NotReachable, so a device that is reachable at startup
        /// produces one change event on the first frame, while an unreachable one produces none.
        /// </summary>
        NetworkReachability lastReachability;
        elbeRo.General.Coroutine detectCoroutine;

        protected override void OnAwake()
        {
            base.OnAwake();

            InternetAvailable = false;
            detectCoroutine = elbeRo.General.Coroutine.Create(DetectReachability());
        }

        /// <summary>
        /// Runs in the editor as well as in players.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
                commonWorkBecameActive();
            else
                commonWorkBecameInactive();
        }

        void OnApplicationFocus(bool focus) //Editor only
        {
            if(Application.isEditor)
            {
                if (!focus)
                    commonWorkBecameInactive();
                else
                    commonWorkBecameActive();
            }
        }

        protected override void OnDestroy()
        {
            if (detectCoroutine != null)
            {
                detectCoroutine.KillCoroutine();
                detectCoroutine = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Passing an address drops the reference to any pending ping, so its late callback only
        /// disposes it, and forces a new ping; passing none joins a pending ping if there is one.
        /// If PingReachability exits early, ping stays null, the loop ends at once and onComplete
        /// receives false.
        /// </summary>
        public IEnumerator ExecuteAfterPing(string pingAddress = null, System.Action<bool> onComplete = null)
        {
            if(pingAddress != null)
            {
                ping = null;
                InternetAvailable = false;
                PingReachability(pingAddress);
            }
            else
                PingReachability();

            while (IsPending)
                yield return null;

            if (onComplete != null)
                onComplete(InternetAvailable);
        }

        /// <summary>
        /// Does nothing while a ping is pending.
        /// </summary>
        void PingReachability(string pingAddress = null)
        {
            if (!IsPending)
            {
                // Example: on a carrier data connection with allowCarrierDataNetwork false this is
                // false, so InternetAvailable is cleared and no ping is sent.
                bool carrierDataNetworkOK =
                    (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                    (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && allowCarrierDataNetwork));

                if (!carrierDataNetworkOK)
                {
                    InternetAvailable = false;
                    return;
                }

                AutoResetEvent waiter = new AutoResetEvent(false);

                ping = new System.Net.NetworkInformation.Ping();

                // When the PingCompleted event is raised,
                // the PingCompletedCallback method is called.
                ping.PingCompleted +=
                    new PingCompletedEventHandler(PingCompletedCallback);

                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = Encoding.ASCII.GetBytes(data);
                // Time-to-live 64, with fragmentation disabled.
                PingOptions options = new PingOptions(64, true);

                // Send the ping asynchronously.
                // Use the waiter as the user token.

                ping.SendAsync(pingAddress ?? this.pingAddress, timeOut, buffer, options, waiter);
            }
        }

        void PingCompletedCallback(object sender, PingCompletedEventArgs e)
        {
            // A ping that was replaced by a newer one is only released.
            if (sender != ping)
            {
                ((System.Net.NetworkInformation.Ping)sender).Dispose();
                return;
            }

            // An error or cancellation marks the internet unavailable; a reply, if one arrived,
            // still decides the result below.
            if (e.Cancelled || e.Error != null)
            {
                Debug.LogError(e.Error == null ? "ping cancelled" : "Ping failed: " + e.Error.ToString());
                InternetAvailable = false;
            }

            // Varify that the response to the send request was not null.
            PingReply reply = e.Reply;
            // Any status other than Success, such as TimedOut, leaves InternetAvailable false.
            if (reply != null)
                InternetAvailable = reply.Status == IPStatus.Success;

            ping.Dispose();
            // Clearing the field ends IsPending, which releases the wait loop in ExecuteAfterPing.
            ping = null;
        }

        IEnumerator DetectReachability()
        {
            while (true)
            {
                // Only a change is reported, so a steady connection sends nothing.
                if (lastReachability != Application.internetReachability)
                {
                    lastReachability = Application.internetReachability;

                    EventSystem.Instance.SendEvent<NetworkReachabilityEvent>(
                        (e)=> { e.Reachability = lastReachability; });

                    if (OnInternetReachabilityChanged != null)
                        OnInternetReachabilityChanged();
                }
                // One check per frame.
                yield return null;
            }
        }
    }
}

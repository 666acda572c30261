/*
 * Wraps Unity's GameObject.SendMessage and BroadcastMessage so that every overload goes through
 * the one CanSendMessage check. That property returns true, so each call is passed straight to the
 * receiver with the same method name, argument and options.
 */
using UnityEngine;

namespace elbeRo.Utilities
{
    /// <summary>
    /// This class wraps SendMessage and BroadcastMessage calls behind a single switch.
    /// </summary>
    public static class MessageUtility
    {
        /// <summary>
        /// The single switch checked by all eight wrappers; changing it here gates every forwarded
        /// message at once.
        /// </summary>
        private static bool CanSendMessage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Calls the named method on each MonoBehaviour of the receiver itself. The receiver must
        /// not be null.
        /// </summary>
        public static void SendMessage(GameObject receiver, string message)
        {
            if (CanSendMessage)
            {
                receiver.SendMessage(message);
            }
        }

        /// <summary>
        /// The options decide whether Unity logs an error when no component has the method.
        /// </summary>
        public static void SendMessage(GameObject receiver, string message, SendMessageOptions options)
        {
            if (CanSendMessage)
            {
                receiver.SendMessage(message, options);
            }
        }

        /// <summary>
        /// The value is passed as the single argument of the called method.
        /// </summary>
        public static void SendMessage(GameObject receiver, string message, object value)
        {
            if (CanSendMessage)
            {
                receiver.SendMessage(message, value);
            }
        }

        public static void SendMessage(GameObject receiver, string message, object value, SendMessageOptions options)
        {
            if (CanSendMessage)
            {
                receiver.SendMessage(message, value, options);
            }
        }

        /// <summary>
        /// Unlike SendMessage, this also reaches the MonoBehaviours on the receiver's children.
        /// </summary>
        public static void BroadcastMessage(GameObject receiver, string message)
        {
            if (CanSendMessage)
            {
                receiver.BroadcastMessage(message);
            }
        }

        public static void BroadcastMessage(GameObject receiver, string message, SendMessageOptions options)
        {
            if (CanSendMessage)
            {
                receiver.BroadcastMessage(message, options);
            }
        }

        public static void BroadcastMessage(GameObject receiver, string message, object value)
        {
            if (CanSendMessage)
            {
                receiver.BroadcastMessage(message, value);
            }
        }

        public static void BroadcastMessage(GameObject receiver, string message, object value, SendMessageOptions options)
        {
            if (CanSendMessage)
            {
                receiver.BroadcastMessage(message, value, options);
            }
        }
    }
}

// Stand-in for the Parse SDK's setup (ParseClient, ParseInitializeBehaviour) and ParseException.
// No network: the replacement stores objects on this machine, so the app id, key and server address
// are only kept.
using System;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		public static string ApplicationId { get; private set; }
		public static string Server { get; private set; }

		public static void Initialize(string applicationId, string dotnetKey, string server = null)
		{
			ApplicationId = applicationId;
			Server = server;
		}
	}

	public class ParseInitializeBehaviour : MonoBehaviour
	{
		public string applicationID;
		public string dotnetKey;
		public string server;

		public virtual void Awake()
		{
			ParseClient.Initialize(applicationID, dotnetKey, server);
		}
	}

	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			ObjectNotFound = 101
		}

		public ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}

/*
 * Records one verification message with its severity and an optional Unity object as context;
 * Unity serializes the private fields, and getter-only properties expose them once the constructor
 * has set them.
 */
namespace elbeRo.AssetVerifier
{
  using UnityEngine;

  /// <summary>
  /// Used for error reporting; typically when packaging assets.
  /// </summary>
  [System.Serializable]
  public class VerificationMessage
  {
    public enum MessageSeverity
    {
      /// <summary>
      /// Numbering starts at 1, so an unset severity's default value of 0 matches no named member.
      /// </summary>
      Info = 1,
      Warning,
      Error,
      Internal
    };


    [SerializeField]
    private string message;
    [SerializeField]
    private MessageSeverity severity;
    [SerializeField]
    private Object context;


    public VerificationMessage(string message, MessageSeverity severity, Object context = null)
    {
      this.message = message;
      this.severity = severity;
      this.context = context;
    }

    public MessageSeverity Severity
    {
      get { return this.severity; }
    }

    public string Message
    {
      get { return this.message; }
    }

    public Object Context
    {
      get { return this.context; }
    }
  }
}

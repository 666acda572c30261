/*
 * Tells whether an audience event reports its first initialization or a later change.
 */
namespace CYVATRA.Events
{
    public enum AudienceEventType
    {
        Initialized,
        Changed
    }
}

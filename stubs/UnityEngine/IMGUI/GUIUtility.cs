// Stand-in for UnityEngine.GUIUtility: the system clipboard (systemCopyBuffer), held in memory.
namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; }
    }
}

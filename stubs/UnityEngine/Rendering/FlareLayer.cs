// Stand-in for UnityEngine.FlareLayer (Unity engine API): the camera component that draws lens flares; it holds its enabled state only.
namespace UnityEngine
{
    public sealed class FlareLayer : Behaviour
    {
    }
}

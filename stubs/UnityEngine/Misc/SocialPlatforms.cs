// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement: the game names the type only (as the
// result type of its social manager interface) and reads none of its members.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
    }
}

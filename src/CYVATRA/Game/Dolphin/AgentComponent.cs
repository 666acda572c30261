/*
 * Component that finds the player agent above it in the hierarchy and caches it.
 */
using elbeRo.General;

namespace CYVATRA.Game.Dolphin
{
    public class AgentComponent : CachedMonoBehaviour
    {
        #region Private & Protected Variables
        private IPlayerAgent cachedAgent;
        #endregion

        #region Public Properties
        public IPlayerAgent Agent
        {
            get
            {
                if(cachedAgent == null)
                {
                    // GetComponentInParent also checks this object; a null result is not cached,
                    // so the search repeats on the next access.
                    cachedAgent = gameObject.GetComponentInParent<IPlayerAgent>();
                }

                return cachedAgent;
            }
        }
        #endregion
    }
}

/*
 * Replaces the Parse server address with the runtime player setting "parseServer", keeping the
 * serialized value as fallback.
 */
using UnityEngine;
using Parse;

namespace CYVATRA.LevelEditor.CloudStorage
{
    [AddComponentMenu("CYVATRA/LevelEditor/CloudStorage/CustomParseInitializerBehaviour")]
    public class CustomParseInitializerBehaviour : ParseInitializeBehaviour
    {
        public override void Awake()
        {
            server = elbeRo.Platform.RuntimePlayerSettings.Get("parseServer", server);

            // Runs after the override so the base initialization sees the chosen server.
            base.Awake();
        }
    }
}

/*
 * A component that can be added from the component menu and holds a private static array of device
 * model strings; the class declares no methods.
 */
using UnityEngine;

namespace elbeRo.Platform
{
    [AddComponentMenu("elbeRo/General/Fix Kindle Fire Orientation")]
    public class FixKindleFireOrientation : MonoBehaviour
    {
        private static string[] kindleModels = {
                                                   "Amazon KFTT",
                                                   "Amazon KFJWI",
                                                   "Amazon KFJWA",
                                                   "Amazon KFAPWA",
                                                   "Amazon KFAPWI",
                                                   "Amazon KFTHWA",
                                                   "Amazon KFTHWI",
                                                   "Amazon KFSOWI"
                                               };
    }
}

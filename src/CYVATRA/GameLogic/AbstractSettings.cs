/*
 * ScriptableObject base implementing ISettings, with no members of its own.
 */
using UnityEngine;

namespace CYVATRA.GameLogic
{
    public class AbstractSettings : ScriptableObject, ISettings
    {
        public AbstractSettings()
        {
        }
    }
}

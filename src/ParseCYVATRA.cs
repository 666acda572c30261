/*
 * Keeps the object carrying this component alive across scene loads.
 */
using Parse;
using UnityEngine;
using elbeRo.General;

public class ParseCYVATRA : CachedMonoBehaviour {

    #region Messages

    protected override void Awake ()
    {
        base.Awake();
        // persist this object across levels
        DontDestroyOnLoad(gameObject);
    }

    #endregion

}

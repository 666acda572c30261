using UnityEngine;
using elbeRo.Singleton;

public class LevelEditorWorldCamera : WeakMonoBehaviourSingleton<LevelEditorWorldCamera>
{
    [SerializeField]
    private Camera arenaCamera;     //This to use when calculating arena positions

    [SerializeField]
    private Camera objectCamera;    //This to manipulate object depths only

    /// <summary>
    /// The object camera's depth sets its draw order against other cameras.
    /// </summary>
    public float ObjectCameraQueue
    {
        get { return objectCamera.depth; }
        set { objectCamera.depth = value; }
    }

    /// <summary>
    /// Maps a point from the NGUI camera to the arena camera through screen space, dropping depth.
    /// </summary>
    public Vector3 UIToWorldPosition(Vector3 uiObjectPosition)
    {
        //0. Get The worldScreen position of any UI Object
        Vector3 worldScreenPosition = UICamera.mainCamera.WorldToScreenPoint(uiObjectPosition);

        //1. Get the world position of that UI object in the 3D scene
        Vector3 arenaPosition = arenaCamera.ScreenToWorldPoint(worldScreenPosition);

        //2. Return a Vector3 position to keep Z at Zero.
        return new Vector3(arenaPosition.x, arenaPosition.y, 0);
    }

    public Vector3 WorldToUIPosition(Vector3 worldObjectPosition)
    {
        //0. Get the screenPosition of a given object TO THE GAME CAMERA.
        Vector3 screenPosition = arenaCamera.WorldToScreenPoint(worldObjectPosition);

        //1. Get the world position of that object in the UI3D scene
        Vector3 uiObjectPosition = UICamera.mainCamera.ScreenToWorldPoint(screenPosition);

        //2. return a Vector3 position to keep Z at Zero.
        return new Vector3(uiObjectPosition.x, uiObjectPosition.y, 0);
    }
}

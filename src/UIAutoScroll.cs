/*
 * Moves the attached UI object each frame in the chosen direction, at speed world units per
 * second.
 */
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

/// <summary> Continuously moves the UI item this script is attached to in the given direction. </summary>
[AddComponentMenu("ELBERO/UI/UIAutoScroll")]
public class UIAutoScroll : UIBase
{
    public ScrollDirection direction;

    public WrapMode mode;

    public float speed = 1f;

    protected override void OnEnable()
    {
        // base
        base.OnEnable();
    }

    private void Update()
    {
        // Up stays in place for any value outside the four named directions.
        Vector3 moveDir = Vector3.up;

        switch (direction)
        {
            case ScrollDirection.Up:
                moveDir = Vector3.up;
                break;
            case ScrollDirection.Down:
                moveDir = Vector3.down;
                break;
            case ScrollDirection.Left:
                moveDir = Vector3.left;
                break;
            case ScrollDirection.Right:
                moveDir = Vector3.right;
                break;
        }

        // Time.deltaTime keeps motion frame-rate independent; a negative speed reverses the
        // direction.
        cachedTransform.position += moveDir * speed * Time.deltaTime;
    }
}

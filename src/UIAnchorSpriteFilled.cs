using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

/// <summary> Automatically position a game object to be docked against specified side of the specified UISprite,
/// following the sprite's fill amount.<br />
/// Use to dock guis to a UI frame. </summary>
[ExecuteInEditMode, AddComponentMenu("ELBERO/UI/UIAnchorSpriteFilled")]
public class UIAnchorSpriteFilled : UIBase
{
    // sprite to dock to
    [SerializeField]
    private UISprite sprite;

    // dock side
    [SerializeField]
    private UIAnchor.Side side;

    // size of last update to UI sprite
    private Vector2 m_lastSize;

    // property value of last update
    private UIAnchor.Side m_lastSide;

    // offset from the docked position
    public Vector2 offset;

    // watching for changes in offset
    private Vector2 m_lastOffset;

    /// <summary>
    /// Fill amount at the last update; a change in it re-docks the object in Update.
    /// </summary>
    private float lastFillAmount;

    // watching for changes in fill direction
    private UIBasicSprite.FillDirection lastFillDirection;

    /// <summary> Called when this instance is enabled. </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        UpdateAnchor();
    }

    /// <summary>
    /// Recomputes the docked position and records every input, so Update reruns this only when one
    /// of them changes.
    /// </summary>
    private void UpdateAnchor()
    {
        if (!sprite)
        {
            return;
        }

        // remember new property
        m_lastSide = side;
        m_lastSize = sprite.relativeSize;
        m_lastOffset = offset;
        lastFillAmount = sprite.fillAmount;
        lastFillDirection = sprite.fillDirection;

        // transform pivot before translate
        Vector3 pos = Vector3.zero;
        // Local z is shifted by the negative sprite depth.
        pos.z -= sprite.depth;
        Vector2 size = m_lastSize;
        // Moves the origin from the pivot to the sprite's centre, e.g. pivotOffset (0, 1) with
        // size 100x40 gives (50, -20).
        pos.x += (0.5f - sprite.pivotOffset.x) * size.x;
        pos.y += (0.5f - sprite.pivotOffset.y) * size.y;

        float hw = size.x * 0.5f;
        float hh = size.y * 0.5f;
        Vector3 lt = new Vector3(0f, 0f, 0f);

        // is it an anchor point or an offset from one?
        if (side != UIAnchor.Side.Center)
        {
            if (side == UIAnchor.Side.Right ||
                side == UIAnchor.Side.TopRight ||
                side == UIAnchor.Side.BottomRight)
            {
                lt.x = hw;
            }
            else if (side == UIAnchor.Side.Top || side == UIAnchor.Side.Center || side == UIAnchor.Side.Bottom)
            {
                lt.x = 0f;
            }
            else
            {
                lt.x = -hw;
            }

            if (side == UIAnchor.Side.Top ||
                side == UIAnchor.Side.TopRight ||
                side == UIAnchor.Side.TopLeft)
            {
                lt.y = hh;
            }
            else if (side == UIAnchor.Side.Left || side == UIAnchor.Side.Center || side == UIAnchor.Side.Right)
            {
                lt.y = 0f;
            }
            else
            {
                lt.y = -hh;
            }
        }

        // account for fill amount
        if (sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal)
        {
            // A horizontal fill overrides the side's x: width 100 with fill 0.3 gives -50 + 30 =
            // -20, or 50 - 30 = 20 when inverted.
            lt.x = sprite.invert ? hw - sprite.fillAmount * size.x : -hw + sprite.fillAmount * size.x;
        }
        else if (sprite.fillDirection == UIBasicSprite.FillDirection.Vertical)
        {
            // Vertical fill likewise overrides the side's y, measured from the bottom or, when
            // inverted, from the top.
            lt.y = sprite.invert ? hh - sprite.fillAmount * size.y : -hh + sprite.fillAmount * size.y;
        }

        pos += lt;

        // now offset
        pos += (Vector3)offset;

        // transform to world pos and set
        Vector3 wp = sprite.cachedTransform.TransformPoint(pos);
        cachedTransform.position = wp;
    }

    /// <summary> Called once per frame. </summary>
    private void Update()
    {
        // Without a sprite the object keeps its last position.
        if (sprite)
        {
            if (m_lastSize != sprite.relativeSize || m_lastSide != side || offset != m_lastOffset ||
                lastFillAmount != sprite.fillAmount || lastFillDirection != sprite.fillDirection)
            {
                UpdateAnchor();
            }
        }
    }
}

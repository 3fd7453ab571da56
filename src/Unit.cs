/*
 * Base for anything on the road. It holds the unit's side, sprite and collider, the camera's
 * horizontal bounds, and helpers for depth proximity and facing. Facing is stored only in the
 * sprite's flipX, where true means facing left.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    public Gang gang;
    [SerializeField] protected SpriteRenderer art;
    public Collider2D cld;

    protected Vector2 roadBorder;
    protected Vector2 screenBorder;
    protected Vector2 walkScreenBorder;
    float closedZ = 0.3f;

    /// <summary>
    /// Requires GameController.inst.currentStage to be set. The screen bounds taken here stay fixed
    /// as the camera moves until RefreshScreenBorder is called again.
    /// </summary>
    protected void InitBorder()
    {
        roadBorder = GameController.inst.currentStage.road.height;
        RefreshScreenBorder();
    }

    protected void RefreshScreenBorder()
    {
        // x holds the world x of the left screen edge and y the right edge. The walk border sits
        // 0.5 inside each edge, so -8..8 becomes -7.5..7.5.
        screenBorder = new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x);
        walkScreenBorder = new Vector2(Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x + 0.5f, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - 0.5f);
    }

    protected bool IsInScreen()
    {
        return transform.position.x >= screenBorder.x && transform.position.x <= screenBorder.y;
    }

    /// <summary>
    /// True when the depths differ by less than 0.3; a difference of exactly 0.3 returns false.
    /// </summary>
    public bool IsClosedZ(float z)
    {
        return Mathf.Abs(cld.transform.position.z - z) < closedZ;
    }

    public void Face(bool isLeft)
    {
        art.flipX = isLeft;
        OnFaced(isLeft);
    }

    protected virtual void OnFaced(bool isLeft)
    {

    }

    /// <summary>
    /// A target at the same x leaves the facing unchanged.
    /// </summary>
    public void Face(Vector3 pos)
    {
        if (pos.x < transform.position.x)
        {
            Face(true);
        }
        else if (pos.x > transform.position.x)
        {
            Face(false);
        }
    }

    public bool IsFaceRight()
    {
        return !art.flipX;
    }

    /// <summary>
    /// Returns false when the target has the same x, whichever way the unit faces.
    /// </summary>
    public bool IsFaceTarget(Vector3 pos)
    {
        return (IsFaceRight() && pos.x > transform.position.x) || (!IsFaceRight() && pos.x < transform.position.x);
    }
}

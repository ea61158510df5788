/*
 * Probes ground and walls for a unit with a capsule collider. Each frame Check tests five small
 * circles at offsets from the transform against groundLayer and stores the results in public flags
 * for other components to read. Awake can size the side and foot offsets from the collider. CurPos
 * casts a ray down for the ground point below the center, and the gizmos draw the same circles and
 * rays for tuning.
 */
using UnityEngine;
using DG.Tweening;

public class PhysicsCheck : MonoBehaviour
{
    private CapsuleCollider2D coll;

    [Header("檢測參數")]
    public bool IsAuto;
    public Vector2 bottomOffset;
    public Vector2 LeftbottomOffset;
    public Vector2 RightbottomOffset;
    public Vector2 LeftOffset;
    public Vector2 RightOffset;
    /// <summary>
    /// One radius shared by all five probe circles.
    /// </summary>
    public float checkRaduis;
    /// <summary>
    /// Length of the downward ray in CurPos and of the red gizmo rays.
    /// </summary>
    public float checkSlope;
    public LayerMask groundLayer;

    private RaycastHit2D centerGround_Hit;
    private RaycastHit2D LeftGround_Hit;
    private RaycastHit2D RightGround_Hit;

    [Header("狀態")]
    public bool IsGround;
    public bool IsSlope;
    public float L_Slope;
    public float R_Slope;
    public Vector2 centerGroundPoint;
    public Vector2 LeftGroundPoint;
    public Vector2 RightGroundPoint;
    public Vector2 slopeNormalPerp;
    public bool IsLeftGround;
    public bool IsRightGround;
    public bool IsTouchLeftWall;
    public bool IsTouchRightWall;

    //Slope
    private Rigidbody2D rb2D;
    [SerializeField] PhysicsMaterial2D noFriction;
    [SerializeField] PhysicsMaterial2D fullFriction;

    //Debug
    [SerializeField] Transform CPos;
    [SerializeField] Transform LPos;
    [SerializeField] Transform SPos;
    

    private void Awake()
    {
        coll = GetComponent<CapsuleCollider2D>();
        rb2D = GetComponent<Rigidbody2D>();

        //設置外觀尺寸
        if (IsAuto)
        {
            // Bounds are in world space, so scale is included. For example, bounds of 1 by 2 with
            // offset x 0 give RightOffset (0.5, 1) and LeftOffset (-0.5, 1).
            RightOffset = new Vector2(coll.bounds.size.x / 2 + coll.offset.x, coll.bounds.size.y / 2);
            LeftOffset = new Vector2(-coll.bounds.size.x / 2 + coll.offset.x, RightOffset.y);

            // Foot probes sit a quarter further out than the side probes, at the bottom probe's
            // height; continuing the example, their x is -0.625 and 0.625.
            LeftbottomOffset = new Vector2(LeftOffset.x*1.25f, bottomOffset.y);
            RightbottomOffset = new Vector2(RightOffset.x*1.25f, bottomOffset.y);
        }
    }
    private void Update()
    {
        // Refreshing every frame keeps the flags current for readers in later Updates.
        Check();
    }

    public void Check()
    {

        // A flag is true when any collider on groundLayer overlaps its circle; the wall probes use
        // the same mask, so walls must be on that layer too.
        IsGround = Physics2D.OverlapCircle((Vector2)transform.position + bottomOffset, checkRaduis, groundLayer);
        IsLeftGround = Physics2D.OverlapCircle((Vector2)transform.position + LeftbottomOffset, checkRaduis, groundLayer);
        IsRightGround = Physics2D.OverlapCircle((Vector2)transform.position + RightbottomOffset, checkRaduis, groundLayer);

        IsTouchLeftWall= Physics2D.OverlapCircle((Vector2)transform.position + LeftOffset, checkRaduis, groundLayer);
        IsTouchRightWall= Physics2D.OverlapCircle((Vector2)transform.position + RightOffset, checkRaduis, groundLayer);
    }
    /// <summary>
    /// 確認角色中心點位置
    /// </summary>
    /// <returns></returns>
    public Vector2 CurPos()
    {
        // The ray starts at the transform's pivot and reaches only checkSlope units down.
        centerGround_Hit = Physics2D.Raycast(transform.position, Vector2.down, checkSlope, groundLayer);
        if (centerGround_Hit.collider != null)
        {
            // On a hit the point is cached and the CPos marker is moved there, so CPos must be
            // assigned.
            centerGroundPoint = centerGround_Hit.point;
            CPos.transform.position = centerGroundPoint;
            return centerGround_Hit.point;
        }
        else
        {
            // Without a hit, the point at full ray length below the pivot is returned, so callers
            // always get a position.
            return (Vector2)transform.position - new Vector2(0, checkSlope);
        }
    }
    
    /// <summary>
    /// Uses the current field values, so offsets computed by IsAuto show only after Awake has run.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        //外觀
        Gizmos.DrawWireSphere((Vector2)transform.position + bottomOffset, checkRaduis);
        Gizmos.DrawWireSphere((Vector2)transform.position + LeftbottomOffset, checkRaduis);
        Gizmos.DrawWireSphere((Vector2)transform.position + RightbottomOffset, checkRaduis);
        Gizmos.DrawWireSphere((Vector2)transform.position + LeftOffset, checkRaduis);
        Gizmos.DrawWireSphere((Vector2)transform.position + RightOffset, checkRaduis);

        //坡度
        Gizmos.color= Color.red;
        Gizmos.DrawRay((Vector2)transform.position, Vector2.down* checkSlope);
        Gizmos.DrawRay((Vector2)transform.position + LeftbottomOffset, Vector2.down * checkSlope);
        Gizmos.DrawRay((Vector2)transform.position + RightbottomOffset, Vector2.down * checkSlope);
    }

}

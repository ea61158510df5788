/*
 * One segment of a bouncing laser, linked to the next segment through LightningLaser_Point. Each
 * fixed step, a segment casts a ray 30 units along its up axis against obstacleLayer. It stretches
 * its line to the first hit more than 0.5 units away and places the next segment there, facing the
 * reflected direction. The next segment is taken from the pool if none is linked. Aim, Shoot,
 * ShootOver and Hide each act on one segment, then pass the call down the chain. A segment whose
 * index would exceed Max_Index deactivates itself, which limits the chain's length.
 */
using UnityEngine;

public class LightningLaserPoint : MonoBehaviour
{
    public int Max_Index;
    public int Index;
    public SpriteRenderer Line;
    public GameObject ShootLine;
    public SpriteRenderer TargetPos;
    public GameObject ShootPos;

    public Vector2 Pos;
    public Vector2 Normal;

    [SerializeField]
    private bool IsHit = false;
    [SerializeField]
    private LightningLaserPoint LightningLaser_Point;
    [SerializeField]
    private LayerMask obstacleLayer;

    [SerializeField]
    private GameObject AttackArea;

    public void Aim()
    {
        TargetPos.color = new Color(1, 1, 1, 1);
        Line.color = new Color(1, 1, 1, 1);
        ShootLine.SetActive(false);
        ShootPos.SetActive(false);
        LightningLaser_Point?.Aim();
    }

    public void Shoot()
    {
        ShootLine.SetActive(true);
        ShootPos.SetActive(true);
        AttackArea.SetActive(true);
        Line.color = Color.clear;
        TargetPos.color = Color.clear;
        LightningLaser_Point?.Shoot();
    }

    public void ShootOver()
    {
        ShootLine.SetActive(false);
        ShootPos.SetActive(false);
        AttackArea.SetActive(false);
        Hide();
        LightningLaser_Point?.ShootOver();
    }


    public void FixedUpdate()
    {
        Vector2 _Dir = transform.up;
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, _Dir, 30, obstacleLayer);

        IsHit = false;
        for (int i = 0; i < hits.Length; ++i)
        {
            // Hits within 0.5 units are skipped, so a segment placed on a wall does not hit that
            // same wall again.
            if (Vector2.Distance(transform.position, hits[i].point) > 0.5f)
            {
                IsHit = true;
                Pos = hits[i].point;
                TargetPos.transform.position = Pos;

                Vector2 reflectedDirection = _Dir;

                Vector2 dir = hits[i].normal;


                Quaternion rotation;
                rotation = new Quaternion();

                // The marker takes one of four angles from the sign of the normal: an upward
                // normal (0,1) gives 180, and a rightward one gives 90.
                if (dir.x == 0)
                {
                    if (dir.y > 0)
                    {
                        rotation.eulerAngles = new Vector3(0, 0, 180);
                    }
                    else if (dir.y < 0)
                    {
                        rotation.eulerAngles = new Vector3(0, 0, 0);
                    }
                }
                else if (dir.x > 0)
                {
                    rotation.eulerAngles = new Vector3(0, 0, 90);
                }
                else if (dir.x < 0)
                {
                    rotation.eulerAngles = new Vector3(0, 0, -90);
                }

                TargetPos.transform.rotation = rotation;

                Normal = dir;
                reflectedDirection = Vector2.Reflect(_Dir, dir).normalized;
                // A segment travelling up (0,1) into a ceiling with normal (0,-1) reflects to
                // (0,-1), which gives the next segment an angle of 180.
                float angle = Vector2.SignedAngle(Vector2.up, reflectedDirection);

                float Length = Vector2.Distance(transform.position, Pos);
                // The y scale is twice the distance, so a hit 3 units away gives a y scale of 6.
                Line.transform.localScale = new Vector3(1, Length * 2, 1);
                if (LightningLaser_Point == null)
                {
                    LightningLaser_Point = LightningLaserPointPool.instance.GetObj();
                }
                LightningLaser_Point.SetPredictionPos(Index + 1, hits[i].point, angle, Max_Index);
                return;
            }
        }

        if (!IsHit)
        {
            // With no hit, the rest of the chain is hidden.
            LightningLaser_Point?.Hide();
        }
    }

    public void SetPredictionPos(int _Index, Vector3 _Pos, float _angle, int _MaxIndex)
    {
        Max_Index = _MaxIndex;
        // With Max_Index 3, a segment asked to take index 4 hides itself instead.
        if (_Index > Max_Index)
        {
            gameObject.SetActive(false);
            return;
        }

        TargetPos.color = Color.white;
        Line.color = Color.white;
        gameObject.SetActive(true);
        transform.position = _Pos;
        Index = _Index;

        Quaternion rotation;
        rotation = new Quaternion();
        rotation.eulerAngles = new Vector3(0, 0, _angle);
        transform.rotation = rotation;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        LightningLaser_Point?.Hide();
    }
}

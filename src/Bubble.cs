/*
 * A boss bubble that moves forward each physics step, bounces off walls and can trap the target.
 * When it overlaps an object on the target layer, it freezes the player inside it for three
 * seconds, then damages and releases them and re-enables the enemy. Init must run first, since it
 * sets the player reference and clears the hit flag.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Bubble : MonoBehaviour
{
    [SerializeField] EnemyUnit m_Enemy;
    [SerializeField] PlayerUnit Player;
    [SerializeField] float Speed;
    [SerializeField] private int Dir;
    [SerializeField] private bool IsHit;
    [SerializeField] Animator Anim;
    [SerializeField] int Damage;
    public Vector2 checkOffset;

    [SerializeField] LayerMask wallLayer;
    [SerializeField] LayerMask targetLayer;
    public float checkRaduis;
    private bool hasCollided;
    public void Init(GameUnit target)
    {
        Player = target as PlayerUnit;
        IsHit = false;
        var angle = UnityEngine.Random.Range(0, 360);
        // Subtracting 90 means the rotation's up axis (the movement direction) lies at the random
        // angle; for example, 90 gives z = 0, so the bubble moves toward world up.
        transform.rotation = Quaternion.Euler(0, 0 , (angle - 90));

        ZalveTor.AudioManager.instance.PlaySE("Boss_1_Bubble_Spawn");
    }
    public void Move()
    {
        if (IsHit)
            return;

        transform.position += transform.up * Speed * Time.deltaTime;
        var hit = Physics2D.CircleCast((Vector2)transform.position + checkOffset, checkRaduis, Vector2.zero, 0 ,wallLayer);
        if (hit.collider != null)
        {
            // Reflects only on the first step of contact, so a bubble still overlapping the wall
            // doesn't flip back and forth; the flag clears once no wall is found.
            if (hasCollided)
            {
                return;
            }
            var incomingVec = hit.normal;
            var newVec = Vector2.zero;
            // Reflects the bubble's local left axis about the wall normal, then turns local right
            // to face that result.
            newVec = Vector2.Reflect(transform.TransformDirection(Vector2.left), incomingVec);
            var newRotation = Quaternion.FromToRotation(Vector2.right, newVec);
            print("rotation:" + newRotation.eulerAngles.ToString());
            // A 180° turn about Y is swapped for the same turn about Z, which keeps the rotation
            // flat in the 2D plane.
            if (newRotation.eulerAngles == new Vector3(0, 180, 0))
            {
                newRotation.eulerAngles = new Vector3(0, 0, 180);
            }
            transform.rotation = newRotation;

            
            ZalveTor.AudioManager.instance.PlaySE("Boss_1_Bubble_Hit");

            hasCollided = true;

        }
        else
        {
            hasCollided = false;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere((Vector2)transform.position + checkOffset, checkRaduis);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        Move();
    }

    public void TrapOver()
    {
        // IsHit stays true, so a hidden bubble won't move or catch again until Init runs.
        Player.rb2D.isKinematic = false;
        Player.Hurt(Damage);
        gameObject.SetActive(false);
        Player.UnFrozen();
        m_Enemy.isEnable = true;
        m_Enemy.actionTimeCounter = 0;
        ZalveTor.AudioManager.instance.PlaySE("Boss_1_Bubble_Destory");
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (IsHit)
            return;
        var layerNum = other.gameObject.layer;
        // Mask test: an object on layer 8 gives 1 << 8 = 256, which is nonzero only if bit 8 is
        // set in targetLayer.
        if ((1 << layerNum & targetLayer) != 0)
        {
            IsHit = true;
            Player.Anim.SetInteger("FrozenType", 1);
            Player.Frozen();
            transform.position = new Vector3(other.transform.position.x, other.transform.position.y + 0.65f, other.transform.position.z);
            Player.rb2D.velocity = Vector2.zero;
            // Kinematic with zero velocity keeps physics from moving the player while trapped.
            Player.rb2D.isKinematic = true;
            ZalveTor.AudioManager.instance.PlaySE("Boss_1_Bubble_Catch");
            var Value = 0f;
            // Tweens a throwaway float from 0 to 1 as a three-second timer on fixed update that
            // ignores time scale, then ends the trap.
            DOTween.To(() => Value, (x) => Value = x, 1, 3).SetUpdate(UpdateType.Fixed, true).OnComplete(() => 
            {
                TrapOver();
            });
        }
    }
}

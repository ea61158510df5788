/*
 * Runs the mask's laser attack in three phases, each timed by a DOTween timer on the fixed update.
 * Spwan turns on the aiming chain and re-aims it at the player every fixed step for 3 s.
 * ShootLaser then fires the chain for 1 s. ShootOver hides the chain, turns off the spawn point
 * and clears the mask's isActioning flag.
 */
using DG.Tweening;
using UnityEngine;

public class LightningLaser : MonoBehaviour
{
    [SerializeField]
    private NyarlathotepMask nyarlathotepMask;
    [SerializeField]
    private PlayerUnit Player;
    [SerializeField]
    private Transform SpawnPoint;

    [SerializeField]
    private LightningLaserPoint LightningLaser_Point;

    public void Start()
    {
    }

    public void Spwan()
    {
        nyarlathotepMask.Anim.SetBool("IsAim", true);
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_LaserSpawn");
        LightningLaser_Point.gameObject.SetActive(true);
        float Value = 0;
        DOTween.To(() => { return Value; },
                    (x) => { Value = x; },
                    1, 3).SetUpdate(UpdateType.Fixed).OnUpdate(() =>
                    {
                        Aim();
                    }).OnComplete(() =>
                    {
                        ShootLaser();
                    });
    }

    public void Aim()
    {
        AimLaser(SpawnPoint.position, Player.transform.position);
    }

    public void AimLaser(Vector3 Pos, Vector3 TargetPos)
    {
        // Each aiming step restores the chain's aiming visuals.
        LightningLaser_Point.Aim();
        LightningLaser_Point.transform.position = Pos;
        Vector3 DeltaPos = TargetPos - Pos;
        // Atan2 measures from the +x axis, and subtracting 90 turns that into a rotation of the up
        // axis. A target straight to the right gives 0 - 90 = -90.
        float a = Mathf.Atan2(DeltaPos.y, DeltaPos.x) * Mathf.Rad2Deg;
        LightningLaser_Point.transform.rotation = Quaternion.Euler(0 ,0 , a - 90);
        SpawnPoint.transform.rotation = Quaternion.Euler(0, 0, a - 90);
    }

    public void ShootLaser()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_LaserShoot");
        nyarlathotepMask.Anim.SetBool("IsAim", false);
        LightningLaser_Point.Shoot();
        SpawnPoint.gameObject.SetActive(true);
        float Value = 0;
        DOTween.To(() => { return Value; },
                    (x) => { Value = x; },
                    1, 1).SetUpdate(UpdateType.Fixed).OnComplete(() =>
                    {
                        ShootOver();
                    });
    }

    public void ShootOver()
    {
        nyarlathotepMask.isActioning = false;
        LightningLaser_Point.ShootOver();
        SpawnPoint.gameObject.SetActive(false);
    }
}

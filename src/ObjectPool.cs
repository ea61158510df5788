using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out an inactive pooled object, or a new one made from the prefab when all are in use.
/// The caller places and shows what it gets.
/// </summary>
public class ObjectPool<TPool, T> : MonoBehaviour where TPool : ObjectPool<TPool, T> where T : Component
{
    private static TPool s_Instance;

    [SerializeField] private T Prefab;
    [SerializeField] private List<T> Pool = new List<T>();

    public static TPool instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<TPool>();
                if (s_Instance == null)
                {
                    Debug.Log("Could not locate a " + typeof(TPool).Name + " object. \n You have to have exactly one " + typeof(TPool).Name + " in the scene.");
                }
            }
            return s_Instance;
        }
    }

    public T GetObj()
    {
        for (int i = 0; i < Pool.Count; i++)
        {
            if (!Pool[i].gameObject.activeSelf)
            {
                return Pool[i];
            }
        }
        T Obj = Instantiate(Prefab, transform);
        Obj.gameObject.SetActive(false);
        Pool.Add(Obj);
        return Obj;
    }
}

public class AirBreastPool : ObjectPool<AirBreastPool, AirBreast> { }
public class ArrowPool : ObjectPool<ArrowPool, Arrow> { }
public class BigFireBallPool : ObjectPool<BigFireBallPool, BigFireBall> { }
public class BulletPool : ObjectPool<BulletPool, Bullet> { }
public class DamagePool : ObjectPool<DamagePool, DamageDisplay> { }
public class HitEffectPool : ObjectPool<HitEffectPool, HitEffect> { }
public class LandBreastPool : ObjectPool<LandBreastPool, LandBreast> { }
public class LightningBulletPool : ObjectPool<LightningBulletPool, LightningBullet> { }
public class LightningLaserPointPool : ObjectPool<LightningLaserPointPool, LightningLaserPoint> { }
public class TrailEffectPool : ObjectPool<TrailEffectPool, TrailObject> { }

public class BubblePool : ObjectPool<BubblePool, Bubble>
{
    // Bubbles that are out, so the boss can clear them.
    public List<Bubble> Bubbles = new List<Bubble>();
}

public class PillarPool : ObjectPool<PillarPool, Pillar>
{
    // Pillars that are standing, so the boss can break them.
    public List<Pillar> Pillars = new List<Pillar>();
}

public class FishPool : ObjectPool<FishPool, Fish>
{
    // Fish that are out, so the boss can call them back.
    public List<Fish> Fishs = new List<Fish>();

    public void HideAll()
    {
        for (int i = 0; i < Fishs.Count; i++)
        {
            Fishs[i].gameObject.SetActive(false);
        }
        Fishs.Clear();
    }
}

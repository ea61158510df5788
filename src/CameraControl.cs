/*
 * A scene singleton, found lazily, that controls the Cinemachine camera. It plays scripted camera
 * sequences and shakes the view by raising the Perlin noise amplitude for 0.25 s. It also rewrites
 * a four-point confiner polygon that bounds the camera. Points 0 and 1 form the left edge and
 * points 2 and 3 the right edge. Each change is written to both polygon colliders, and the
 * confiner's cache is then invalidated. Start must run before Shake, because it fetches the noise
 * component.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    private static CameraControl s_Instance;
    [SerializeField] List<CameraScript> cameraScripts;
    /// <summary>
    /// For each entry, x is a limit for the left edge and y is the x of the right edge.
    /// </summary>
    [SerializeField] List<Vector2> Borders = new List<Vector2>();

    private float ShakePower = 5f;
    public bool IsLock = false;
    [SerializeField] private bool IsShake = false;
    [SerializeField] private float Border_Space = 0;
    [SerializeField] private PolygonCollider2D polygonCollider2D; //給目前的關卡用
    [SerializeField] private PolygonCollider2D BorderRange;//給全域的使用，讓關卡抓取於此balala
    [SerializeField] private CinemachineVirtualCamera vCam;
    [SerializeField] private CinemachineBasicMultiChannelPerlin vCam_MulticHannelPerlin;
    [SerializeField] private CinemachineConfiner2D cinemachineConfiner2D;
    [SerializeField] private int BorderIndex;
    public static CameraControl instance
    {
        get
        {
            // The first access searches the scene and caches the result. If none is found, it logs
            // and returns null.
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType(typeof(CameraControl)) as CameraControl;

                if (!s_Instance)
                    Debug.Log("Could not locate a CameraControl object. \n You have to have exactly one CameraControl in the scene.");
            }

            return s_Instance;
        }
    }

    public void Start()
    {
        vCam_MulticHannelPerlin = vCam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

    }

    public void PlayStory(int Index)
    {
        PlayCameraScript(cameraScripts[Index]);
    }

    public void PlayCameraScript(CameraScript cameraScript)
    {
        cameraScript.Play();
    }

    public void Shake()
    {
        IsShake = true;
        vCam_MulticHannelPerlin.m_AmplitudeGain = ShakePower;

        float value = 0;
        // Timer tween: the amplitude returns to 0 after 0.25 s. With overlapping shakes, the first
        // timer to finish stops the noise.
        DOTween
            .To(() => value, x => value = x, 1, 0.25f)
            .OnComplete(() => { ShakeOver(); });

    }
    public void ShakeOver()
    {
        IsShake = false;
        vCam_MulticHannelPerlin.m_AmplitudeGain = 0;
    }
    public void SetBorder(int Index)
    {
        BorderIndex = Index;
        // The left edge starts 16 units behind the player. Index must be a valid position in
        // Borders.
        float X = PlayerControl.instance.transform.position.x - 16;
        // For middle indexes, the border x is a cap: X = min(X, border). For the first and last
        // index, it is a floor: X = max(X, border). For example, a player at 40 gives X = 24. A
        // middle border of 20 makes X 20. A first border of 30 makes X 30, and a first border of
        // 20 leaves X at 24.
        if (Index > 0 && Index < Borders.Count - 1)//不是第一個
        {
            if (Borders[Index].x < X)
            {
                X = Borders[Index].x;
            }
        }
        else
        {
            if (Borders[Index].x > X)
            {
                X = Borders[Index].x;
            }
        }
        var points = new Vector2[]
        {
                new Vector2 (X , polygonCollider2D.points[0].y),
                new Vector2 (X, polygonCollider2D.points[1].y),
                new Vector2(Borders[Index].y, polygonCollider2D.points[2].y),
                new Vector2(Borders[Index].y, polygonCollider2D.points[3].y),
        };
        BorderRange.points = points;
        polygonCollider2D.points = points;
        // Makes the confiner rebuild from the changed points; otherwise it keeps using the old
        // shape.
        cinemachineConfiner2D.InvalidateCache();
        print("SetBorder:" + BorderRange.points[0] + "_" + BorderRange.points[1] + "_" + BorderRange.points[2] + "_" + BorderRange.points[3]);
    }

    /// <summary>
    /// Only runs while IsLock is true. Pulls the left edge up to 8 units behind TargetX, keeps it
    /// at least 16 units from the right edge, and caps it at 70. For example, TargetX 70 with the
    /// right edge at 70 gives X = 62. The gap of 8 is under 16, so X becomes 54.
    /// </summary>
    public void BorderFollow(float TargetX)
    {
        if (!IsLock)
        {
            return;
        }
        float X = TargetX - 8;
        if (Mathf.Abs(X - polygonCollider2D.points[2].x) < 16)
        {
            X = polygonCollider2D.points[2].x - 16;
        }
        if (X > 70)
        {
            X = 70;
        }

        var PointsX = new Vector2[]
        {
                new Vector2 (X , polygonCollider2D.points[0].y),
                new Vector2 (X, polygonCollider2D.points[1].y),
                new Vector2 (polygonCollider2D.points[2].x, polygonCollider2D.points[2].y),
                new Vector2 (polygonCollider2D.points[3].x, polygonCollider2D.points[3].y),
        };
        bool IsAbleFollow = false;
        // The left edge only ever moves rightward; a smaller X leaves the polygon unchanged.
        if (polygonCollider2D.points[0].x < X)
        {
            IsAbleFollow = true;
        }

        if (IsAbleFollow)
        {
            BorderRange.points = PointsX;
            polygonCollider2D.points = PointsX;
            cinemachineConfiner2D.InvalidateCache();
        }
    }



}

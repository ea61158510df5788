/*
 * Boss laser beam that is aimed by moving a Target transform and is redrawn toward it every frame.
 * LaserReady and CircleLaserReady show a charge marker, wait three seconds, then fire. Shoot
 * slides the target between two points, and ShootCircle swings it through half a circle. Each
 * frame, Update raycasts from the emitter to the target, stops the beam at the first obstacle, and
 * turns the emitter toward the target. ShootOver hides everything and ends the boss's action.
 */
using DG.Tweening;
using UnityEngine;

public class Laser : MonoBehaviour
{
    [SerializeField] private ShubNiggurath shubNiggurath;
    [SerializeField] private Transform Target;
    [SerializeField] private Transform Line;
    [SerializeField] private Transform Spawn;
    [SerializeField] private Transform Hit;
    [SerializeField] private Transform SpawnPos;
    [SerializeField] private LayerMask obstacleLayer; // 障礙物的 LayerMask

    [SerializeField] private GameObject AttackArea;

    private float circleRadius = 20;

    public void Show()
    {
        gameObject.SetActive(true);
        AttackArea.gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        AttackArea.gameObject.SetActive(false);
    }
    public void LaserReady(Transform Pos_A, Transform Pos_B)
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_3_Laser_Spawn");
        Show();
        Spawn.gameObject.SetActive(false);
        Line.gameObject.SetActive(false);
        SpawnPos.gameObject.SetActive(true);
        float Value = 0;
        // The tween on Value serves only as a timer. SetUpdate with true runs it in fixed update,
        // independent of Time.timeScale.
        DOTween.To(() => Value, (x) => Value = x, 1, 3.0f)
            .SetUpdate(UpdateType.Fixed, true)
            .OnComplete(() => {
                Shoot(Pos_A, Pos_B);
            });
    }

    public void Shoot(Transform Pos_A, Transform Pos_B)
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_3_Laser_Shoot");
        Line.gameObject.SetActive(true);
        Spawn.gameObject.SetActive(true);
        SpawnPos.gameObject.SetActive(false);
        print("Pos_A:" + Pos_A.position.x);
        print("Pos_B:" + Pos_B.position.x);
        Target.transform.position = Pos_A.position;
        // This 1.35-second slide sets where Update aims the beam.
        Target.transform.DOMove(Pos_B.position, 1.35f).OnComplete(()=> {
            ShootOver();
        });
    }

    public void CircleLaserReady(int Dir)
    {
        Show();
        Spawn.gameObject.SetActive(false);
        Line.gameObject.SetActive(false);
        SpawnPos.gameObject.SetActive(true);

        float Value = 0;
        DOTween.To(() => Value, (x) => Value = x, 1, 3.0f)
            .SetUpdate(UpdateType.Fixed, true)
            .OnComplete(() => {
                ShootCircle(Dir);
            });
    }
    public void ShootCircle(int Dir)
    {
        Line.gameObject.SetActive(true);
        Spawn.gameObject.SetActive(true);
        SpawnPos.gameObject.SetActive(false);
        AttackArea.gameObject.SetActive(true);
        Vector3 center = transform.position; // 圓心
        Target.DOKill();
        Target.position = CalculateCirclePosition(center, 90);
        Sequence sequence = DOTween.Sequence();
        float Time = 1.0f;
        int Count = 30;
        for(int i = 0; i <= Count; i++)
        {
            // With Dir 1 the sweep goes from 90 degrees (straight up) through 0 to -90, covering
            // the right half. With Dir -1 it goes from 90 through 180 to 270. With Count at 30,
            // each step is 6 degrees, and the 31 steps take about 1.03 seconds.
            float angle = i * ((180f * -Dir) / Count) + 90; // 計算角度
            Vector3 pos = CalculateCirclePosition(center, angle); // 計算圓上座標
            sequence.Append(Target.DOLocalMove(pos, Time / Count).SetEase(Ease.Linear));
        }
        sequence.OnComplete(() => ShootOver());
    }

    private Vector3 CalculateCirclePosition(Vector3 center, float angle)
    {
        float rad = Mathf.Deg2Rad * angle;
        float x = center.x + Mathf.Cos(rad) * circleRadius;
        float y = center.y + Mathf.Sin(rad) * circleRadius;
        return new Vector3(x, y, center.z);
    }

    public void ShootOver()
    {
        Hide();
        // During the weak state, the boss's isActioning flag is left alone.
        if(shubNiggurath.curState == shubNiggurath.weakState)
        {
            return;
        }
        shubNiggurath.isActioning = false;
    }

    private void Update()
    {
        float distance = Vector2.Distance(transform.position, Target.position);
        Vector2 direction = (Target.position - transform.position);
        RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, direction, distance, obstacleLayer);
        if (hitInfo.collider != null)
        {
            Hit.position = hitInfo.point;
            distance = Vector2.Distance(transform.position, hitInfo.point);
            // The hit marker's rotation is reset only on a surface facing straight up; on other
            // surfaces it keeps its last rotation.
            if(hitInfo.normal.y == 1) Hit.eulerAngles = Vector3.zero;
            Hit.gameObject.SetActive(true);
        }
        else
        {
            Hit.gameObject.SetActive(false);
        }

        Line.localScale = new Vector3(1, distance * 2, 1);
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Subtracting 90 degrees turns the emitter's up axis, not its right axis, toward the
        // target.
        transform.rotation = Quaternion.Euler(0, 0, angle - 90);
    }
}

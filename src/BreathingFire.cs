/*
 * Fires a volley of fireballs at Target. Fire resets the volley budget. Shoot takes one pooled
 * ball, aims it and schedules itself again through a DOTween timer until the budget runs out, and
 * then it tells the DargonHead the breath is over.
 */
using DG.Tweening;
using UnityEngine;
using ZalveTor;

public class BreathingFire : MonoBehaviour
{
    [SerializeField] DargonHead dargonHead;
    [SerializeField] Transform Target;
    [SerializeField] float Time;
    [SerializeField] float spaceTime;
    public void Fire()
    {
        // Fire overwrites the serialized Time and spaceTime, so the inspector values only matter
        // before the first call.
        Time = 5;
        spaceTime = 0.15f; 
        Shoot();
    }
    public void Shoot()
    {
        print("Shoot");
        BigFireBall fireBall = BigFireBallPool.instance.GetObj();                                                       //取得獸炎單位
        fireBall.transform.position = this.transform.position;                                                         //獸炎單位帶到Boss炎位置
        var Temp = (Target.position - this.transform.position);                                                       //目標與Boss炎位置
        // Atan2 gives the aim angle measured from +x, and subtracting 90 turns the ball's up axis,
        // which it moves along, toward the target. A target straight above gives 90, so the
        // rotation is 0.
        var Dir = Mathf.Atan2(Temp.y, Temp.x) * Mathf.Rad2Deg;                                                          //目標與Boss炎位置夾角
        fireBall.transform.rotation = Quaternion.Euler(0, 0, Dir - 90);                                                 //圈態旋轉對應至方向
        fireBall.Init();                                                                                                //初始化
        AudioManager.instance.PlaySE("BOSS_4_DargonHead_Shoot");                                                             
        // The first shot subtracts 0.15 and later shots subtract a random 0.1 to 0.15. A 5-second
        // budget therefore gives roughly 34 to 50 shots, and the last one still fires before
        // breathingOver.
        Time -= spaceTime;
        spaceTime = Random.Range(0.1f, 0.15f);
        if (Time >= 0)
        {
            var Value = 0.0f;
            // The tween on a local value only serves as a delay of spaceTime seconds; its
            // OnComplete fires the next shot.
            DOTween.To(() => Value, x => Value = x, 1, spaceTime).OnComplete(()=> {
                Shoot();
            });
        }
        else
        {
            dargonHead.breathingOver();
        }
    }
}

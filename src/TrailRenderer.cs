/*
 * Leaves afterimages behind a moving object: whenever it has moved more than trailDis from the
 * last spawn point, a pooled TrailObject is set up from this component.
 */
using UnityEngine;

public class TrailRenderer : MonoBehaviour
{
    //顏色
    public Color trailColor = Color.white;

    //持續時間
    public float trailDuration = 0.5f;

    //暫存位置
    public Vector3 tempPos = Vector3.zero;

    //距離
    public float trailDis = 0.5f;

    public SpriteRenderer Target;


    private void OnEnable()
    {
        tempPos = transform.position;
    }
    private void Update()
    {
       // With trailDis 0.5 and 0.2 units of movement per frame, a copy appears every third frame,
       // at 0.6.
       if(Vector3.Distance(tempPos,transform.position)>trailDis)
        {
            //生成殘影
            Spwan();
        }
    }
    public void Spwan()
    {
        // The position is stored before Init because Init places the copy at tempPos.
        tempPos = transform.position;
        TrailEffectPool.instance.GetObj().Init(this);
    }
}

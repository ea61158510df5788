using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Locomotion : MonoBehaviour
{
    private Animator animator;
    private Vector3 positionLastFrame;

    //首先在Awake方法中获取Animator组件
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    //在Start方法中初始化上一帧的位置
    void Start()
    {
        // Seeding with the current position makes the first frame report zero distance.
        positionLastFrame = transform.position;
    }

    //然后在Update方法中计算当前帧与上一帧之间的距离
    void Update()
    {
        // Distance in world units since the last frame, per second. For example, moving 0.1 at a
        // deltaTime of 0.02 sends 5.
        float distance = Vector3.Distance(transform.position, positionLastFrame);

        //将距离值乘以Time.deltaTime
        animator.SetFloat("MoveSpeed", distance / Time.deltaTime);
        //将乘积值作为MoveSpeed参数传递给Animator组件
        positionLastFrame = transform.position;
    }
}

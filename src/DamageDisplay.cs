/*
 * Shows a floating damage number. It places and activates the object, sets the text and color, and
 * launches the number with a physics push. It then hides the object after Life seconds, so the
 * same object can be shown again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DamageDisplay : MonoBehaviour
{
    [SerializeField] private Text Damage_txt;
    [SerializeField] private Image Color_Img;
    [SerializeField] private float Life = 1;//生命時間

    [SerializeField] private Rigidbody2D Rb2d;

    public void ShowDamage(string Info, Vector3 Pos, Color color)
    {
        transform.position = Pos;
        gameObject.SetActive(true);
        Damage_txt.text = Info;
        Damage_txt.color = color;
        // Each time the object is reused, Sleep runs before the same push of (50, 100) is applied.
        Rb2d.Sleep();
        Rb2d.AddForce(new Vector2(50f, 100f));
        float value = 0;
        // Timer tween: Hide runs after Life seconds, which is 1 by default.
        DOTween.To(() => value, x => value = x, 1, Life).OnComplete(() => { Hide(); });
    }

    public void Hide()
    {
        Rb2d.Sleep();
        gameObject.SetActive(false);
    }
}

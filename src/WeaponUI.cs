/*
 * Slides a row of weapon icons so the chosen icon moves toward the Tag marker. On every tween
 * update, each icon fades and shrinks according to its distance from the tag.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WeaponUI : MonoBehaviour
{
    [SerializeField] private List<Image> Weapons;
    [SerializeField] private Transform Group;
    [SerializeField] private Transform Tag;
    public void ShowWeapon(int Index)
    {
        // Stopping any running slide first keeps two tweens from moving the group at once.
        Group.DOKill();
        float LocalMoveX = Tag.position.x - Weapons[Index].transform.localPosition.x;
        Group.DOLocalMoveX(LocalMoveX, 0.5f).OnUpdate(() => { Move(); });
    }

    public void Move()
    {
        for (int i = 0; i < Weapons.Count; i++)
        {
            float distance = Mathf.Abs(Tag.position.x - Weapons[i].transform.position.x);
            // Distance maps to 0 to 1 over 1.5 units. At distance 0 an icon is opaque at scale
            // 1.25. At 0.75 it has alpha 0.5 and scale 1.0. At 1.5 or more it is invisible at
            // scale 0.75.
            float normalizedDistance = NormalizeDistance(distance);
            Weapons[i].color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), normalizedDistance);
            Weapons[i].transform.localScale =
                Vector3.Lerp(new Vector3(1.25f, 1.25f, 1.25f), new Vector3(0.75f, 0.75f, 0.75f), normalizedDistance);
        }
    }
    float NormalizeDistance(float distance)
    {
        float minDistance = 0;
        float maxDistance = 1.5f;
        return Mathf.Clamp01((distance - minDistance) / (maxDistance - minDistance));
        
    }
}

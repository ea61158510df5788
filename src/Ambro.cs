/*
 * Player unit that switches its trail renderer off when it starts.
 */
using ZalveTor;
using UnityEngine;
public class Ambro : PlayerUnit
{
    public void Start()
    {
        trailRenderer.enabled = false;

    }
}

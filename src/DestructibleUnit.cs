using UnityEngine;

public class DestructibleUnit : GameUnit                                   //可毀壞物
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

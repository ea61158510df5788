/// <summary>
/// One flame of a fireball's impact; it shows and hides itself as a hit spark does.
/// </summary>
public class FireBallHitObject : HitEffect
{
}

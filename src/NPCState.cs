/// <summary>
/// The states an enemy's SwitchState can move it into.
/// </summary>
public enum NPCState
{
    Idle,
    Move,
    Chase,
    Attack,
    Skill,
    Transfer,
    Weak,
    Dead
}

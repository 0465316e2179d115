/// <summary>
/// The states of an AI_Brain.
/// </summary>
public enum AIState
{
    Wait,
    DecideAttack,
    Attack,
    PrepAttack,
    Slam,
    JumpSlam,
    BackStep,
    PrepDefend,
    Defend,
    MegaDashPrep,
    MegaDash,
    Stunned,
    Throw
}

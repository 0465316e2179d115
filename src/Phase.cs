/// <summary>
/// The phases of a boss fight, by remaining health.
/// </summary>
public enum Phase
{
    One,
    Two,
    Three
}

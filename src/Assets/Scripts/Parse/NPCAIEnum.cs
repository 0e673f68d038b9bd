/// <summary>
/// Behaviour types that an NPC template's ai element can select.
/// </summary>
public enum NPCAIEnum
{
    AGGRESSIVE,
    GUARD,
    INDIFFERENT,
    SHY,
    RUNAWAY
}

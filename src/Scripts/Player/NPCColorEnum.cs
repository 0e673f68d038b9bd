/// <summary>
/// NPC colour variants; NORMAL is the only one.
/// </summary>
public enum NPCColorEnum
{
    NORMAL
}

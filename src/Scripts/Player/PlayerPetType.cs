/// <summary>
/// Pet behaviours: aggressive, indifferent or guarding.
/// </summary>
public enum PlayerPetType
{
    AGGRESSIVE,
    INDIFFERENT,
    GUARD
}

/// <summary>
/// Two difficulty levels; GameDifficult stores NORMAL unless set otherwise.
/// </summary>
public enum Difficult
{
    NORMAL,
    HARD
}

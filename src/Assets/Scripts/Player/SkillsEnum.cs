/// <summary>
/// Skill identifiers carried by the EventNewSkill and EventUseSkill payloads.
/// </summary>
public enum SkillsEnum
{
    Speed,
    Heal,
    Fireboll,
    OpenMap
}

/// <summary>
/// Carries the SkillsEnum value passed to WorldEvents.UseSkill; it is a separate type from
/// EventNewSkill.
/// </summary>
public class EventUseSkill : WorldEvents
{
    public SkillsEnum skill;

    public EventUseSkill(SkillsEnum skill)
    {
        this.skill = skill;
    }
}

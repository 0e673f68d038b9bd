/// <summary>
/// Carries the SkillsEnum value passed to WorldEvents.NewSkill, unchanged.
/// </summary>
public class EventNewSkill : WorldEvents
{
    public SkillsEnum skill;

    public EventNewSkill(SkillsEnum skill)
    {
        this.skill = skill;
    }
}

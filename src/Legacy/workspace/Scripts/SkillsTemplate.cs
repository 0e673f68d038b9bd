/// <summary>
/// Holds a skill id byte and a float level, both set by the constructor.
/// </summary>
public class SkillsTemplate
{
    public byte skillId;
    public float skillLevel;

    public SkillsTemplate(byte id, float level)
    {
        skillId = id;
        skillLevel = level;
    }
}

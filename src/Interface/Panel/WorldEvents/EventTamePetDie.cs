/// <summary>
/// Carries the NPCTemplate reference passed to WorldEvents.TamePetDie, as given.
/// </summary>
public class EventTamePetDie : WorldEvents
{
    public NPCTemplate template;

    public EventTamePetDie(NPCTemplate template)
    {
        this.template = template;
    }
}

/// <summary>
/// Carries the NPCTemplate reference passed to WorldEvents.TamePetResurrect, as given.
/// </summary>
public class EventTamePetResurrect : WorldEvents
{
    public NPCTemplate template;

    public EventTamePetResurrect(NPCTemplate template)
    {
        this.template = template;
    }
}

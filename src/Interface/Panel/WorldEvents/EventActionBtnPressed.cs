/// <summary>
/// Carries the pressed flag passed unchanged to WorldEvents.EventActionBtn.
/// </summary>
public class EventActionBtnPressed : WorldEvents
{
    public bool isActionBtnPressed;

    public EventActionBtnPressed(bool isActionBtnPressed)
    {
        this.isActionBtnPressed = isActionBtnPressed;
    }
}

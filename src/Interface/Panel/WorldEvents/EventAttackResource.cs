/// <summary>
/// Carries no data and is raised by WorldEvents.AttackResource; only its type matters.
/// </summary>
public class EventAttackResource : WorldEvents
{
}

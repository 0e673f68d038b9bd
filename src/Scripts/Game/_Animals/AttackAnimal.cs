// Раненое дикое животное: его шаблон и оставшееся здоровье (их ведёт AnimalsManager)
public class AttackAnimal
{
	/// <summary>
	/// A class, not a struct: every holder shares and changes one record.
	/// </summary>
	public NPCTemplate template;
	public float hp;
}

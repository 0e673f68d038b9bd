/// <summary>
/// Item categories, from hand and weapons to food, eggs, resources and buildings; quest entities
/// default to NoneType.
/// </summary>
public enum WeaponType
{
    NoneType,
    Hand,
    Axe,
    Pickaxe,
    Club,
    Lance,
    Sword,
    Bow,
    Ammunition,
    Special,
    Armor,
    Food,
    Egg,
    Resource,
    Building
}

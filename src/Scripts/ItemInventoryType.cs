/// <summary>
/// Inventory item categories; the values are numbered from 0 in declared order.
/// </summary>
public enum ItemInventoryType
{
    All,
    Weapon,
    Armor,
    Food,
    Resource,
    Building
}

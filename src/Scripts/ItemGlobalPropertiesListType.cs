/// <summary>
/// Lists two kinds of item global properties: armor and weapon.
/// </summary>
public enum ItemGlobalPropertiesListType
{
    armor,
    weapon
}

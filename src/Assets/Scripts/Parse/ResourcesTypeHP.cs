/// <summary>
/// Values of a template's type_hp attribute, matched by name in the XML.
/// </summary>
public enum ResourcesTypeHP
{
    hp,
    count
}

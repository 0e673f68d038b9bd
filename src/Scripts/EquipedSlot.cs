/// <summary>
/// Equipment slots for an item, plus Inventory for items not worn.
/// </summary>
public enum EquipedSlot
{
    Inventory,
    LeftArm,
    RightArm,
    BothArm,
    Head,
    Head2,
    Body,
    HightLeg,
    BottomLeg,
    Quiver
}

// Поведение ячейки магазина: всегда, бесплатно раз в time минут, пока нет в инвентаре, пока нет дино, пока не куплено
public enum Conduct
{
    /// <summary>
    /// Values are 0 to 4 in this order; inserting one shifts later ones.
    /// </summary>
    STATIC,
    TIMER,
    INVENTORY,
    DINO,
    PURCHASED
}

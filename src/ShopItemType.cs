// Вид товара магазина: страница золота, сапфиров, особых товаров и предметов
public enum ShopItemType
{
    GOLD,
    SAPPHIRE,
    SPECIAL,
    ITEM
}

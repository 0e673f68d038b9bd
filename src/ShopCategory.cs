// Категория товара (для распродаж по категориям)
public enum ShopCategory
{
    GOLD,
    SAPPHIRE,
    Resources,
    Instruments,
    Weapons,
    Clothes,
    Buildings
}

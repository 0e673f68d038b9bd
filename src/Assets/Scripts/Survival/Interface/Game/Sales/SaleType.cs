namespace Survival.Interface.Game.Sales
{
    // На какую страницу магазина ведёт кнопка распродажи
    public enum SaleType
    {
        Egg,
        Item,
        Gold
    }
}

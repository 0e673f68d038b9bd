// Лента на ячейке магазина: None — без ленты, иначе номер ленты (bestPurchase[ribbon - 1])
public enum ShopRibbon
{
    None,
    BestPurchase,
    Popular,
    Profitable
}

namespace Survival.Interface.Game.Shop
{
    // Куда листается страница магазина
    public enum ScrollDirection
    {
        Left,
        Right
    }
}

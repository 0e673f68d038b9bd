// Имя рынков из другой версии: те же значения, что и TargetMarket
public static class Markets
{
    public const TargetMarket RUSTORE = TargetMarket.RUSTORE;
}

// Имя рынков из другой версии: те же значения, что и TargetMarket
public static class Markets
{
    public const TargetMarket GOOGLE_PLAY = TargetMarket.GOOGLE_PLAY;
    public const TargetMarket AMAZON = TargetMarket.AMAZON;
    public const TargetMarket IOS = TargetMarket.IOS;
    public const TargetMarket RUSTORE = TargetMarket.RUSTORE;
}

namespace Survival.Interface.Game.Offer
{
    // Кнопка карты: забрать интервал, купить, уже забрано
    public enum ClaimButtonState
    {
        Claim,
        Buy,
        Locked
    }
}

namespace Survival.Interface.RewardedChest
{
    // Вид набора наград сундука с парашютом
    public enum ParachuteAwardType
    {
        Egg
    }
}

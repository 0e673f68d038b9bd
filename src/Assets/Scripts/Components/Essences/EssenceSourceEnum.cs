// Откуда награда, к которой может добавиться бонус эссенции
public enum EssenceSourceEnum
{
    shop,
    gold_gacha,
    crystal_gacha,
    dino
}

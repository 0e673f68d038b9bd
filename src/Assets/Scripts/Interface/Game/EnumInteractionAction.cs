// Действие игрока, начатое кнопкой взаимодействия (PanelInteraction) и завершаемое событием анимации
public enum EnumInteractionAction
{
    /// <summary>
    /// ActionEvent sets this back after each action resolves.
    /// </summary>
    NONE,
    ANIMAL_ATTACK,
    RESOURCE_TAKE,
    RESOURCE_ATTACK,
    RESOURCE_ATTACK_OTHER,
    ATTACK_FREE,
    SHOOT
}

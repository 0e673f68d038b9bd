using UnityEngine;

// Панель администратора (отладочная сборка): бесконечные показатели
public class PanelAdmin : MonoBehaviour
{
    // здоровье, еда, кислород и здоровье питомца не меняются
    public static bool InfinityStat;

    public void ToggleInfinityStat(bool value)
    {
        InfinityStat = value;
    }
}

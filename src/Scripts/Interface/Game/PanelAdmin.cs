using UnityEngine;

// Панель администратора (отладочная сборка): бесконечные показатели, консоль и счётчик FPS
public class PanelAdmin : MonoBehaviour
{
    // здоровье, еда, кислород и здоровье питомца не меняются
    public static bool InfinityStat;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ToggleInfinityStat(bool value)
    {
        InfinityStat = value;
    }

    public void ToggleConsole(bool value)
    {
        SceneIsland.instance.consoleObj.SetActive(value);
    }

    public void ToggleFPS(bool value)
    {
        SceneIsland.instance.fpsObj.SetActive(value);
    }
}

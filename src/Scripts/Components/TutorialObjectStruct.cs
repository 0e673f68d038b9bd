using System;
using UnityEngine;

// Элементы интерфейса игры, которые главный туториал прячет и показывает по шагам
[Serializable]
public struct TutorialObjectStruct
{
    /// <summary>
    /// Serializable, so the fields are set in the Inspector; a struct, so copies are independent.
    /// </summary>
    public GameObject PanelSliders;
    public GameObject BtnAction;
    public GameObject bntbuild;
    public GameObject panelJoystick;
    public GameObject btnInventory;
    public GameObject BuildButton;
    public GameObject MountButton;
}

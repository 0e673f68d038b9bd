using UnityEngine;

// Метка постройки-кровати: у неё игрок сохраняет точку возрождения (PanelInteraction, PlayerAutoTarget)
public class SavePoint : MonoBehaviour
{
}

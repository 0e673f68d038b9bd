using UnityEngine;

namespace Survival.Interface.Game
{
    // Вкладка карты: отметка игрока на карте региона
    public class PanelMap : MonoBehaviour
    {
        public RectTransform playerMarker;
        // единиц карты (UI) на метр мира и положение начала координат мира на карте
        public float mapScale = 0.1f;
        public Vector2 mapOffset;

        private void OnEnable()
        {
            UpdatePlayerMarker();
        }

        public void UpdatePlayerMarker()
        {
            if (SceneIsland.instance == null || SceneIsland.instance.player == null)
            {
                return;
            }
            Transform player = SceneIsland.instance.player;
            playerMarker.anchoredPosition = mapOffset + new Vector2(player.position.x, player.position.z) * mapScale;
            playerMarker.localRotation = Quaternion.Euler(0f, 0f, -player.eulerAngles.y);
        }
    }
}

/*
 * Publishes itself as a static instance in Awake so the roulette panel can be reached.
 */
using UnityEngine;

using Survival.Interface.Game.Roulette;

public class SceneRoulette : MonoBehaviour
{

    public static SceneRoulette instance;

    public PanelRoulette panelRoulette;

    private void Awake()
    {
        instance = this;
    }
}

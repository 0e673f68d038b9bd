/*
 * Initializes the assigned canvas in Awake, before this component's Start runs.
 */
using UnityEngine;

namespace PelteTra.Unity.Api
{
    public class QuariToInitializeCanvas : MonoBehaviour
    {
        public QuariToCanvas quariToCanvas;
        private void Awake()
        {
            quariToCanvas.Initialize();
        }
    }
}

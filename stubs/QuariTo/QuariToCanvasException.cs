// Stand-in for the QuariTo plug-in's error panel on its canvas: shows itself and prints the error.
using UnityEngine;

namespace PelteTra.Unity.Api
{
    public enum QuariToExceptionType
    {
        NoConnection,
        NoBanner
    }

    public class QuariToCanvasException : MonoBehaviour
    {
        public void Show(QuariToExceptionType type)
        {
            Debug.Log("QuariTo: " + type);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

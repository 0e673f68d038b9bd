/*
 * Stores the height of a trigger tagged Water on entering it, and compares that height with this
 * object's on leaving.
 */
using UnityEngine;

public class WaterCollision : MonoBehaviour
{
    public LayerMask LayerMask;

    private float _waterLine;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Water")
        {
            _waterLine = other.transform.position.y;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Water")
        {
            if (_waterLine < transform.position.y)
            {
            }
            
        }
    }
}

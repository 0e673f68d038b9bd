/*
 * Component with empty Start and Update; holds no data or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class RewardItemBox : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

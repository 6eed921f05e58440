/*
 * A MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class PenView : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

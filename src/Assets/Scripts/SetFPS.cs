/*
 * Sets the application's target frame rate from the inspector FPS value at Awake.
 */
using UnityEngine;

public class SetFPS : MonoBehaviour
{
    public int FPS = 60;

    void Awake()
    {
        Application.targetFrameRate = FPS;
    }
}

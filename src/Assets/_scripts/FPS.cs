/*
 * Sets a target of 60 frames per second once, in Awake.
 */
using UnityEngine;

public class LimitFramerate : MonoBehaviour
{
    private void Awake() {
        Application.targetFrameRate = 60;
    }
}

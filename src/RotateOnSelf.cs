/*
 * Spins the object about its local z axis by SpeedRotation degrees per second of unscaled time,
 * every frame.
 */
using UnityEngine;

public class RotateOnSelf : MonoBehaviour
{

    public float SpeedRotation = 50;

    private bool _isActive;

    public void StartRotate()
    {
        _isActive = true;
    }

    public void StopRotate()
    {
        _isActive = false;
    }

    void Update()
    {
        gameObject.transform.rotation *= Quaternion.Euler(0, 0, SpeedRotation * Time.deltaTime / Time.timeScale);
        
    }
}

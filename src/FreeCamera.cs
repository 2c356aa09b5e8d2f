/*
 * Flies the camera with mouse look and keyboard movement, but only while the cursor is locked. Yaw
 * is read back from the pivot each frame, while pitch is accumulated in a field, clamped and then
 * written to the pivot. Movement uses the camera's right axis and a flattened forward, so forward
 * motion stays horizontal, and its speed ignores time scale.
 */
using UnityEngine;

public class FreeCamera : MonoBehaviour {

    public Transform pivot;

    public float sensitivity = 1;

    public float minPitch = -89;
    public float maxPitch = 89;

    public float speed = 16;

    float _pitch;
    float _yaw;

    void Start()
    {
        if(pivot == null)
            pivot = transform;
    }

    void Update()
    {
        if (Cursor.lockState == CursorLockMode.None)
        {
            return;
        }

        // rotation de la caméra
        float mouseX = Input.GetAxis ("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");

        // Yaw builds on the pivot's current angle, so a rotation set elsewhere is kept.
        _yaw = pivot.localEulerAngles.y + mouseX * sensitivity;
        _pitch += mouseY * sensitivity;

        // With the defaults, pitch stays within -89 to 89 degrees, just short of straight up or
        // down.
        _pitch = Mathf.Clamp(_pitch, minPitch, maxPitch);

        pivot.localEulerAngles = new Vector3(-_pitch, _yaw, 0);

        // deplacements
        Vector3 mov = new Vector3 ();
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.Q))
            mov.x -= 1;
        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            mov.x += 1;
        if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.Z))
            mov.z += 1;
        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            mov.z -= 1;
        
        if (Input.GetKey(KeyCode.Space))
            mov.y += 1;
        if (Input.GetKey(KeyCode.LeftShift))
            mov.y -= 1;
        
        // Normalizing keeps diagonal moves, such as forward plus left, at the same speed as a
        // single direction.
        mov.Normalize();

        Vector3 forward = transform.forward;
        forward = new Vector3(forward.x, 0, forward.z).normalized;

        // Dividing by timeScale gives unscaled time, so the camera keeps its pace when the
        // simulation is slowed.
        float deltaT = Time.deltaTime / Time.timeScale;

        Vector3 position = transform.position;
        position += mov.x * deltaT * speed * transform.right;
        position += mov.z * deltaT * speed * forward;
        position += mov.y * deltaT * speed * Vector3.up;
        
        transform.position = position;
    }
}

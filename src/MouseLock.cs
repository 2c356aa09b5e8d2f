/*
 * Locks and hides the cursor on a left click and frees it on Escape. FreeCamera only moves the
 * view while the cursor is locked.
 */
using UnityEngine;

public class MouseLock : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown (0))
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        if (Input.GetKeyDown ("escape"))
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}

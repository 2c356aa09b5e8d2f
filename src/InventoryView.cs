/*
 * Shows a 3D strip of the inventory's prefabs. Setup instantiates each prefab as a child on the 3D
 * UI layer, untagged so the simulation's Blocks search skips it, scaled to a common size and
 * spaced 2 units apart along x. Each frame the camera slides toward the selected view while that
 * view spins, so Setup must run before Update.
 */
using UnityEngine;

public class InventoryView : MonoBehaviour
{
    public Camera _camera;

    static Quaternion DEFAULT_ROTATION = Quaternion.Euler(-30, 30, 0);

    private Inventory _inventory;
    private GameObject[] _blockViews;

    private float _cameraTargetX;

    private GameObject _currentObject;

    public void Setup(Inventory inv)
    {
        _inventory = inv;

        _blockViews = new GameObject[inv.blockCount];

        Vector3 basePosition = new Vector3(0, 0, 10);

        for (int i = 0; i < inv.blockCount; i++)
        {
            InventorySlot slot = inv.GetSlot(i);

            GameObject blockView = Instantiate(slot.prefab);

            // setup block view
            blockView.transform.parent = transform;
            blockView.transform.localPosition = basePosition - new Vector3(0, 5, 0);
            blockView.transform.localRotation = DEFAULT_ROTATION;
            blockView.tag = "Untagged";
            Util.SetLayerRecursively(blockView, LayerMask.NameToLayer("3D UI"));

            _blockViews[i] = blockView;

            Bounds b = Util.CalculateBounds(blockView);
            // The scale is 35 divided by the diagonal of the bounds. A view whose diagonal
            // measures 7 gets scale 5.
            float scale = 35f / (b.max - b.min).magnitude;
            blockView.transform.localScale = new Vector3(scale, scale, scale);

            basePosition.x += 2;
        }

        OnCurrentBlockChanged();
    }

    public void OnCurrentBlockChanged()
    {
        if (_currentObject != null)
        {
            // Puts the previously selected view back to its resting angle before the selection
            // switches.
            _currentObject.transform.localRotation = DEFAULT_ROTATION;
        }

        int index = _inventory.currentIndex;
        GameObject go = _blockViews[index];

        _currentObject = go;

        _cameraTargetX = go.transform.localPosition.x;
    }

    void Update()
    {
        float deltaT = Time.deltaTime / Time.timeScale;

        Vector3 cameraPos = _camera.gameObject.transform.localPosition;
        // Each frame the camera covers a fraction deltaT*20 of the remaining gap, about a third at
        // 60 frames per second. Lerp caps the fraction at the whole gap.
        cameraPos.x = Mathf.Lerp(cameraPos.x, _cameraTargetX, deltaT * 20);
        _camera.gameObject.transform.localPosition = cameraPos;

        _currentObject.transform.Rotate(Vector3.up, deltaT * 360);
    }

    internal void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}

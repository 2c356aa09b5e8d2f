using UnityEngine;

/// <summary>
/// A place on the track that holds one block. Its highlight shows while the player points at it.
/// </summary>
public class Slot : MonoBehaviour
{
    public GameObject highlight;

    private GameObject _block;

    public void SetBlock(GameObject prefab)
    {
        if (_block != null)
        {
            Destroy(_block);
        }
        _block = null;

        if (prefab != null)
        {
            _block = Instantiate(prefab);
            _block.transform.position = transform.position;
            _block.transform.rotation = transform.rotation;
        }
    }

    public GameObject GetCurrentBlock()
    {
        return _block;
    }

    public void OnSelect()
    {
        highlight.SetActive(true);
    }

    public void OnDeselect()
    {
        highlight.SetActive(false);
    }
}

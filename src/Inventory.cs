/*
 * Keeps the placeable block prefabs and tracks which one is selected. Awake sets each slot's
 * current amount from its initial amount, selects the first slot and builds the view, so the
 * inventory needs at least one slot. NextBlock and PrevBlock step the selection with wrap-around,
 * notify the view and play a sound.
 */
using UnityEngine;

[System.Serializable]
public class InventorySlot
{
    public GameObject prefab;

    [HideInInspector]
    public int currentAmount;
    public int initialAmount = 1;
}

public class Inventory : MonoBehaviour
{
    public InventorySlot[] inventory;
    public InventoryView view;
    public AudioClip nextSound;
    public AudioClip prevSound;

    [HideInInspector]
    public InventorySlot currentBlock;

    private int _currentIndex;

    private AudioSource _audio;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();

        foreach (InventorySlot slot in inventory)
        {
            slot.currentAmount = slot.initialAmount;
        }

        currentBlock = inventory[_currentIndex];
        view.Setup(this);
    }

    public int currentIndex
    {
        get
        {
            return _currentIndex;
        }
    }

    public int blockCount
    {
        get
        {
            return inventory.Length;
        }
    }

    public InventorySlot GetSlot(int i)
    {
        return inventory[i];
    }

    public void NextBlock()
    {

        _currentIndex++;
        // Wraps past the end. With 4 slots, stepping from index 3 goes back to 0.
        if (_currentIndex >= inventory.Length)
        {
            _currentIndex = 0;
        }

        currentBlock = inventory[_currentIndex];

        view.OnCurrentBlockChanged();

        _audio.clip = nextSound;
        _audio.Play();
    }

    public void PrevBlock()
    {
        _currentIndex--;
        // Wraps below zero to the last slot, for example to index 3 when there are 4 slots.
        if (_currentIndex < 0)
        {
            _currentIndex = inventory.Length - 1;
        }

        currentBlock = inventory[_currentIndex];

        view.OnCurrentBlockChanged();

        _audio.clip = prevSound;
        _audio.Play();
    }
}

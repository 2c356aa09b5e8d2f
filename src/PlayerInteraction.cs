/*
 * Turns player input into building and simulation control. Each frame a ray picks the TrackSlot
 * within reach as the selected slot. Outside simulation, a pointed slot is edited directly and the
 * ghost is hidden. Otherwise the ghost, an instance of the selected prefab on the Ignore Raycast
 * layer, follows the ray's hit point and is left in the world when placed. Enter toggles the
 * simulation and Backspace stops it.
 */
using UnityEngine;

public class PlayerInteraction : MonoBehaviour
{
    /// <summary>
    /// Both raycasts stop at 10 units, so slots and surfaces further away cannot be reached.
    /// </summary>
    private const float REACH_DISTANCE = 10;

    private Inventory _inventory;
    private SimulationTrigger _simTrigger;
    private Slot _pointedSlot;
    private GameObject _freeBlock;
    /// <summary>
    /// Height of the ghost above the hit point. Keypad plus and minus change it by 0.25, so two
    /// plus presses take it from 1 to 1.5.
    /// </summary>
    private float _freeBlockOffsetY = 1;
    /// <summary>
    /// Last rotation given with R. It is reapplied to each new ghost so the facing carries over.
    /// </summary>
    private Quaternion _freeRotation;
    private AudioSource _audio;

    [SerializeField]
    private AudioClip placeSound;
    [SerializeField]
    private AudioClip removeSound;
    [SerializeField]
    private AudioClip rotateSound;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
    }

    void Start()
    {
        _inventory = GetComponent<Inventory>();
        _simTrigger = GetComponent<SimulationTrigger>();

        SetFreeBlock(_inventory.currentBlock.prefab);
    }

    void Update()
    {
        Vector3 forward = transform.forward;

        RaycastHit hit;

        Slot slot = null;

        // A miss leaves slot null, which deselects any slot that was pointed at last frame.
        if (Physics.Raycast(new Ray(transform.position, forward), out hit, REACH_DISTANCE, GameLayers.TrackSlot))
        {
            slot = hit.collider.GetComponent<Slot>();
        }

        SetCurrentSlot(slot);

        bool mouseLeftDown = Input.GetMouseButtonDown(0);
        bool mouseRightDown = Input.GetMouseButtonDown(1);

        bool mouseWheelUp = Input.GetAxis("Mouse ScrollWheel") > 0;
        bool mouseWheelDown = Input.GetAxis("Mouse ScrollWheel") < 0;

        bool keyRotateDown = Input.GetKeyDown(KeyCode.R);

        bool simulateKey = Input.GetKeyDown(KeyCode.Return);
        bool stopSimKey = Input.GetKeyDown(KeyCode.Backspace);

        bool keypadPlusKey = Input.GetKeyDown(KeyCode.KeypadPlus);
        bool keypadMinusKey = Input.GetKeyDown(KeyCode.KeypadMinus);

        if (!_simTrigger.isSimulating)
        {
            if (mouseWheelDown)
            {
                _inventory.NextBlock();
            }

            if (mouseWheelUp)
            {
                _inventory.PrevBlock();
            }

            // The ghost follows the selection even while a slot is pointed, for when the slot is
            // left.
            if (mouseWheelDown || mouseWheelUp)
            {
                SetFreeBlock(_inventory.currentBlock.prefab);
            }

            if (_pointedSlot != null)
            {
                if (_freeBlock != null)
                {
                    _freeBlock.SetActive(false);
                }

                if (mouseLeftDown)
                {
                    _pointedSlot.SetBlock(_inventory.currentBlock.prefab);
                }
                if (mouseRightDown)
                {
                    _pointedSlot.SetBlock(null);
                }

                if (keyRotateDown)
                {
                    GameObject block = _pointedSlot.GetCurrentBlock();
                    block.transform.Rotate(new Vector3(0, 90, 0));
                }

                // Scrolling while pointing at a slot also swaps that slot's block for the newly
                // selected prefab.
                if (mouseWheelDown || mouseWheelUp)
                {
                    _pointedSlot.SetBlock(_inventory.currentBlock.prefab);
                }
            }
            else
            {
                if (keypadPlusKey)
                {
                    _freeBlockOffsetY += 0.25f;
                }
                if (keypadMinusKey)
                {
                    _freeBlockOffsetY -= 0.25f;
                }

                // The ghost is shown before the ray test and hidden again below if the ray hits
                // nothing.
                _freeBlock.SetActive(true);

                RaycastHit hitInfo;
                // This ray has no layer mask, so any collider except those on Ignore Raycast, such
                // as the ghost itself, can receive the ghost.
                if (Physics.Raycast(new Ray(transform.position, transform.forward), out hitInfo, REACH_DISTANCE))
                {
                    _freeBlock.transform.position = hitInfo.point + new Vector3(0, _freeBlockOffsetY, 0);
                    _freeBlock.SetActive(true);

                    if (mouseRightDown)
                    {
                        // Right click destroys whatever Util.GetTagInParent returns for the hit
                        // collider and the Blocks tag, if anything, and plays the remove sound.
                        GameObject goToDestroy = Util.GetTagInParent(hitInfo.collider.gameObject, "Blocks");
                        if (goToDestroy !=  null)
                        {
                            Object.Destroy(goToDestroy);
                            _audio.clip = removeSound;
                            _audio.Play();
                        }
                    }
                }
                else
                {
                    _freeBlock.SetActive(false);
                }

                if (keyRotateDown)
                {
                    _freeBlock.transform.Rotate(new Vector3(0, 90, 0));
                    _freeRotation = _freeBlock.transform.localRotation;

                    _audio.clip = rotateSound;
                    _audio.Play();
                }

                // Placing needs a visible ghost, so it only happens when the free ray hit
                // something this frame.
                if (mouseLeftDown && _freeBlock.activeSelf)
                {
                    PlaceFreeBlock();
                }
            }
        }

        if (simulateKey)
        {
            if (_freeBlock != null)
            {
                _freeBlock.SetActive(false);
            }

            _simTrigger.TogglePlay();
            // The view is shown again only when the toggle ended the simulation.
            _inventory.view.SetVisible(!_simTrigger.isSimulating);
        }

        if (stopSimKey)
        {
            if (_freeBlock != null)
            {
                _freeBlock.SetActive(true);
            }

            _simTrigger.Stop();
            _inventory.view.SetVisible(!_simTrigger.isSimulating);
        }
    }

    void SetFreeBlock(GameObject prefab)
    {
        if (_freeBlock != null)
        {
            Destroy(_freeBlock);
        }

        if (prefab != null)
        {
            // The instance comes from the inventory's current prefab. The argument only decides
            // whether an instance is made.
            _freeBlock = Object.Instantiate(_inventory.currentBlock.prefab);
            _freeBlock.transform.localRotation = _freeRotation;
        }

        if (_freeBlock != null)
        {
            // On Ignore Raycast, the ghost is skipped by the free-placement ray, which would
            // otherwise land on the ghost itself.
            Util.SetLayerRecursively(_freeBlock, LayerMask.NameToLayer("Ignore Raycast"));
        }
    }

    void PlaceFreeBlock()
    {
        if (_freeBlock == null)
        {
            return;
        }

        // An activable block gets InitializePosition called at its placed position before the
        // ghost is released.
        var activableBlock = _freeBlock.GetComponent<ActivableBlck.Block>();
        if (activableBlock != null)
        {
            activableBlock.InitializePosition();
        }

        // Back on Default, the placed block can be hit by rays again. Clearing _freeBlock keeps
        // SetFreeBlock from destroying it.
        Util.SetLayerRecursively(_freeBlock, LayerMask.NameToLayer("Default"));
        _freeBlock = null;

        SetFreeBlock(_inventory.currentBlock.prefab);

        _audio.clip = placeSound;
        _audio.Play();
    }

    void SetCurrentSlot(Slot slot)
    {
        // OnDeselect and OnSelect run only when the slot changes, so holding the aim on one slot
        // calls neither again.
        if (_pointedSlot != slot)
        {
            if (_pointedSlot != null)
            {
                _pointedSlot.OnDeselect();
            }

            _pointedSlot = slot;

            if (_pointedSlot != null)
            {
                _pointedSlot.OnSelect();
            }
        }
    }
}

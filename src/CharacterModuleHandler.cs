using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slots and unslots modules on the robot: each sets its stat on the controller, and unslotting
/// restores the robot's own value.
/// </summary>
public class CharacterModuleHandler : MonoBehaviour
{
    /// <summary>
    /// Carries the handler's own list of slotted module types.
    /// </summary>
    public event Action<List<modEnum>> OnModulesChanged;

    private readonly List<modEnum> _slottedModules = new List<modEnum>();
    private NewCharacterController _charController;

    private float _ownSpeed;
    private float _ownWeight;
    private float _ownSize;

    private void Awake()
    {
        _charController = GetComponent<NewCharacterController>();
        _ownSpeed = _charController.SpeedProp;
        _ownWeight = _charController.WeightProp;
        _ownSize = _charController.SizeProp;
    }

    /// <summary>
    /// Has the OnSlot shape, so a module slot can hand its modules on.
    /// </summary>
    public void SlotModules(bool slotted, Module[] modules)
    {
        foreach (var module in modules)
        {
            if (slotted)
            {
                _slottedModules.Add(module.type);
            }
            else
            {
                _slottedModules.Remove(module.type);
            }

            switch (module.type)
            {
                case modEnum.Speed:
                    _charController.SpeedProp = slotted ? module.value : _ownSpeed;
                    break;
                case modEnum.Weight:
                    _charController.WeightProp = slotted ? module.value : _ownWeight;
                    break;
                case modEnum.Height:
                    _charController.SizeProp = slotted ? module.value : _ownSize;
                    break;
                case modEnum.Jump:
                    _charController.JumpProp = slotted;
                    break;
            }
        }

        OnModulesChanged?.Invoke(_slottedModules);
    }
}

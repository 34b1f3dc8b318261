/*
 * Binds four sliders to CharacterStatChanger. Awake sets their ranges from the changer's limits.
 * Update polls each slider every frame, asks the changer to apply any changed whole-number value,
 * and snaps the slider back when the changer refuses. The _prev fields hold last frame's values,
 * so each change is requested once.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIStatChangeHandler : MonoBehaviour
{
    [SerializeField] private CharacterStatChanger characterStatChanger;
    
    [SerializeField] private TextMeshProUGUI skillpointsText;

    [SerializeField] private Slider speedSlider;
    [SerializeField] private Slider jumpSlider;
    [SerializeField] private Slider weightSlider;
    [SerializeField] private Slider sizeSlider;

    private int _prevSpeedValue;
    private int _prevJumpValue;
    private int _prevWeightValue;
    private int _prevSizeValue;
    private void Awake()
    {
        // Speed and jump max out at the last list index, while weight and size run from -max to
        // +max, matching the setters' range checks.
        speedSlider.maxValue = characterStatChanger.GetSpeedInfoSize();
        jumpSlider.maxValue = characterStatChanger.GetJumpInfoSize();
        weightSlider.maxValue = characterStatChanger.maxWeightLevel;
        weightSlider.minValue = -characterStatChanger.maxWeightLevel;
        sizeSlider.maxValue = characterStatChanger.maxSizeLevel;
        sizeSlider.minValue = -characterStatChanger.maxSizeLevel;

        // Because these start at zero, a slider that isn't at zero on the first frame sends one
        // set request.
        _prevSpeedValue = 0;
        _prevJumpValue = 0;
        _prevWeightValue = 0;
        _prevSizeValue = 0;
    }

    private void Update()
    {
        skillpointsText.text = "Skillpoints: " + (characterStatChanger.skillPoints - characterStatChanger.GetCurrentSkillPoints()).ToString();
        
        // Rejected values revert. With 1 point left and speed at 0, dragging to 2 costs 2, so
        // SetSpeed fails and the slider returns to 0.
        if ((int)speedSlider.value != _prevSpeedValue)
            if (!characterStatChanger.SetSpeed((int)speedSlider.value))
                speedSlider.value = _prevSpeedValue;
        
        if ((int)jumpSlider.value != _prevJumpValue)
            if (!characterStatChanger.SetJump((int)jumpSlider.value))
                jumpSlider.value = _prevJumpValue;
        
        if ((int)weightSlider.value != _prevWeightValue)
            if (!characterStatChanger.SetWeight((int)weightSlider.value))
                weightSlider.value = _prevWeightValue;
        
        if ((int)sizeSlider.value != _prevSizeValue)
            if (!characterStatChanger.SetSize((int)sizeSlider.value))
                sizeSlider.value = _prevSizeValue;


        // Recorded after any revert, so a refused value isn't retried next frame.
        _prevSpeedValue = (int)speedSlider.value;
        _prevJumpValue = (int)jumpSlider.value;
        _prevWeightValue = (int)weightSlider.value;
        _prevSizeValue = (int)sizeSlider.value;
    }
    
    public void ResetStats()
    {
        // Each stat is set to 0 first, refunding its points. The next Update sees the slider
        // change and repeats the call at no cost.
        characterStatChanger.SetSpeed(0);
        speedSlider.value = 0;
        
        characterStatChanger.SetJump(0);
        jumpSlider.value = 0;
        
        characterStatChanger.SetWeight(0);
        weightSlider.value = 0;
        
        characterStatChanger.SetSize(0);
        sizeSlider.value = 0;
    }
}

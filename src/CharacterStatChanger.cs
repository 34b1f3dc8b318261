/*
 * Spends a skillPoints budget on four character stats and writes the resulting values onto a
 * CharacterMovement component. Speed and jump levels index into the serialized speedInfo and
 * jumpInfo lists. Weight and size are signed levels between -max and +max, cost their absolute
 * value, and take a base captured in Awake plus level times a step. Each setter first checks the
 * seen flag pushed by DetectionWall's OnIsSeen and, if it is set, reloads the active scene. It
 * then checks the range and the remaining budget, and returns false without changing the level
 * when a check fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class CharacterStatChanger : MonoBehaviour
{
    [Serializable] public class SpeedInfo
    {
        public float speedValue;
        public float groundAcceleration;
        public float airAcceleration;
    }
    [Serializable] public class JumpInfo
    {
        public float jumpHeight;
        public float lowJumpFactor;
    }
    [SerializeField] private List<SpeedInfo> speedInfo;
    [SerializeField] private List<JumpInfo> jumpInfo;
    [SerializeField] private CharacterMovement characterMovement;
    
    [SerializeField] public int skillPoints;
    
    [Space(10)]
    [SerializeField] private int currentSpeedLevel;
    [Space(10)]
    [SerializeField] private int currentJumpLevel;
    [Space(10)]
    public int maxWeightLevel;
    [SerializeField] private int currentWeightLevel;
    [SerializeField] private float weightLevelIncrease;
    [Space(10)]
    public int maxSizeLevel;
    [SerializeField] private int currentSizeLevel;
    [SerializeField] private float sizeLevelIncrease;

    [Header("Other stuff")]
    private int _currentSkillPoints;
    [SerializeField] private DetectionWall detectionWall;
    private bool _playerIsSeen;
    
    private float _initialSpeed;
    private float _initialJump;
    private float _initialWeight;
    private float _initialSize;
    private void Awake()
    {
        _initialSpeed = characterMovement.speed;
        _initialJump = characterMovement.jumpHeight;
        _initialWeight = characterMovement.weight;
        _initialSize = characterMovement.objectToScale.transform.localScale.x;
        
        _currentSkillPoints = 0;

        // The wall reports seen while the player is outside its trigger.
        detectionWall.OnIsSeen.AddListener(SetPlayerIsSeen);
    }

    private void SetPlayerIsSeen(bool seen)
    {
        _playerIsSeen = seen;
    }

    public bool SetSpeed(int value)
    {
        // Being seen while adjusting a stat restarts the current scene instead of applying the
        // change.
        if (_playerIsSeen)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            return false;
        }
        
        // Valid speed levels run from 0 to speedInfo.Count - 1.
        if (value >= speedInfo.Count || value < 0)
        {
            Debug.Log("Value exceedes max speed level");
            return false;
        }
        
        // The cost is the level difference, so lowering a level refunds points. With skillPoints 3
        // and nothing spent, SetSpeed(2) spends 2, then SetSpeed(1) gives pointsAdd -1 and leaves
        // 1 spent.
        int pointsAdd = value - currentSpeedLevel;
        if (pointsAdd > skillPoints - _currentSkillPoints)
        {
            Debug.Log("No skill points left");
            return false;
        }
        _currentSkillPoints += pointsAdd;
        
        currentSpeedLevel = value;

        characterMovement.speed = speedInfo[value].speedValue;
        characterMovement.maxAcc = speedInfo[value].groundAcceleration;
        characterMovement.maxAirAcc = speedInfo[value].airAcceleration;
        
        Debug.Log("Changed to " + value.ToString());
        return true;
    }

    public bool SetJump(int value)
    {
        if (_playerIsSeen)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            return false;
        }
        
        if (value >= jumpInfo.Count || value < 0)
        {
            Debug.Log("Value exceedes max jump level");
            return false;
        }
        
        int pointsAdd = value - currentJumpLevel;
        if (pointsAdd > skillPoints - _currentSkillPoints)
        {
            Debug.Log("No skill points left");
            return false;
        }
        _currentSkillPoints += pointsAdd;
        
        currentJumpLevel = value;

        characterMovement.jumpHeight = jumpInfo[value].jumpHeight;
        characterMovement.lowJumpFactor = jumpInfo[value].lowJumpFactor;
        
        Debug.Log("Changed to " + value.ToString());
        return true;
    }
    
    public bool SetWeight(int value)
    {
        if (_playerIsSeen)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            return false;
        }
        
        if (value > maxWeightLevel || value < -maxWeightLevel)
        {
            Debug.Log("Value exceedes max weight level");
            return false;
        }
        
        // Cost uses absolute levels, so -2 and +2 cost the same. Moving from -2 to 1 gives
        // pointsAdd 1 - 2 = -1, a refund of one point.
        int pointsAdd = Mathf.Abs(value) - Mathf.Abs(currentWeightLevel);
        if (pointsAdd > skillPoints - _currentSkillPoints)
        {
            Debug.Log("No skill points left");
            return false;
        }
        _currentSkillPoints += pointsAdd;
        
        currentWeightLevel = value;
        
        // The value is computed from the Awake base rather than the current weight, so repeated
        // calls don't accumulate. For example, base 10, step 2 and level -1 give 8.
        characterMovement.weight = _initialWeight + (currentWeightLevel * weightLevelIncrease);
        
        Debug.Log("Changed to " + value.ToString());
        return true;
    }
    
    public bool SetSize(int value)
    {
        if (_playerIsSeen)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            return false;
        }
        
        if (value > maxSizeLevel || value < -maxSizeLevel)
        {
            Debug.Log("Value exceedes max size level");
            return false;
        }
        
        int pointsAdd = Mathf.Abs(value) - Mathf.Abs(currentSizeLevel);
        if (pointsAdd > skillPoints - _currentSkillPoints)
        {
            Debug.Log("No skill points left");
            return false;
        }
        _currentSkillPoints += pointsAdd;
        
        currentSizeLevel = value;
        
        // Size goes through SetHeight rather than a field. Its base is the x scale of
        // objectToScale read in Awake.
        characterMovement.SetHeight(_initialSize + (currentSizeLevel * sizeLevelIncrease));
        
        Debug.Log("Changed to " + value.ToString());
        return true;
    }

    public int GetCurrentSkillPoints()
    {
        return _currentSkillPoints;
    }

    public int GetSpeedInfoSize()
    {
        // Returns the highest valid index, which the UI uses as a slider maximum. An empty list
        // yields -1.
        return speedInfo.Count - 1;
    }
    public int GetJumpInfoSize()
    {
        return jumpInfo.Count - 1;
    }
}

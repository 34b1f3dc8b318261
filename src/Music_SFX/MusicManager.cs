/*
 * Singleton that drives one static FMOD music instance by setting global FMOD parameters. On Awake
 * it resets every parameter except ApplicationUnfocused to off, with InMenu taken from the
 * inspector flag. It then subscribes to the menu, vision, module and size events found in the
 * scene, and starts playback only in the main menu. Game events map to parameter values of 0 or 1,
 * except the size parameter, which takes 0, 1 or 2.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using Unity.VisualScripting;
using UnityEngine;

namespace Music_SFX
{
    public class MusicManager : MonoBehaviour
    {
        public static MusicManager Instance;

        [SerializeField] private EventReference musicEvent;

        [SerializeField] private bool isMainMenu;
    
        /// <summary>
        /// Static, so it outlives any one manager, and every manager's start and stop calls act on
        /// this same instance.
        /// </summary>
        private static EventInstance _musicInstance;

        private void Awake()
        {
            // Only the first manager creates the FMOD instance; later ones stop at the next check
            // and never touch parameters or subscriptions. A manager in a newly loaded scene takes
            // over the instance still running from the scene before.
            if (Instance == null)
            {
                Instance = this;
                if (!_musicInstance.isValid())
                    _musicInstance = RuntimeManager.CreateInstance(musicEvent);
            }
            if(Instance != this) return;

            SetMusicParameter(MusicParameter.InMenu, isMainMenu);
            SetMusicParameter(MusicParameter.PlayerHidden, false);

            SetMusicParameter(MusicParameter.ModuleJump, false);
            SetMusicParameter(MusicParameter.ModuleStrong, false);
            SetMusicParameter(MusicParameter.ModuleTiny, false);
            SetMusicParameter(MusicParameter.ModuleSpeedUp, false);
            
            SetMusicParameter(MusicParameter.ClockTicking, false);

            SubToEvents();
            StartMusic();
        }
    
    
        [ContextMenu("start music")]
        public void StartMusic()
        {
            // Only a main-menu manager starts playback; in other scenes this call leaves the
            // instance as it is.
            if(!isMainMenu) return;
            _musicInstance.start();
        }
    
        [ContextMenu("stop music")]
        public void StopMusic(bool fadeout = true)
        {
            // Defaults to a fade-out stop, which is what ResetMusic relies on.
            var stopMode = fadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE;
            _musicInstance.stop(stopMode);
        }
    
        [ContextMenu("reset music")]
        public void ResetMusic()
        {
            StopMusic();
        }

        private void SetMusicParameter(MusicParameter musicParameter, bool active)
        {
            // FMOD parameters are floats here, so the flag becomes 1 for on and 0 for off.
            var numActive = active ? 1 : 0;
            RuntimeManager.StudioSystem.setParameterByName(MusicParameterMapper.GetStringForParameter(musicParameter),
                numActive);
        }

        private void SubToEvents()
        {
            // Each lookup is optional, and a missing object just skips that subscription. The
            // exception is a missing vision ray: the player is then marked hidden, since nothing
            // will report being seen.
            var mainMenu = FindFirstObjectByType<MainMenueManager>();
            if (!mainMenu.IsUnityNull())
            {
                mainMenu.OnGoToMainMenu += SwitchToMainMenuMusic;
            }

            var visionRay = FindFirstObjectByType<VisionRays>();
            if (visionRay.IsUnityNull())
            {
                SetMusicParameter(MusicParameter.PlayerHidden, true);
            }
            else
            {
                visionRay.OnSeenChanged.AddListener(AdaptToPlayerIsSeen);
            }
            
            var playerModuleHandler = FindFirstObjectByType<CharacterModuleHandler>();
            if (!playerModuleHandler.IsUnityNull())
            {
                playerModuleHandler.OnModulesChanged += AdaptToCurrentModules;
            }

            var playerController = FindFirstObjectByType<NewCharacterController>();
            if (!playerController.IsUnityNull())
            {
                playerController.onSizeChanged.AddListener(AdaptToSizeModule);
            }
        }

        private void SwitchToMainMenuMusic()
        {
            SetMusicParameter(MusicParameter.InMenu, true);
        }
        private void OnApplicationFocus(bool hasFocus)
        {
            // Sets the unfocused parameter to 1 when the window loses focus and back to 0 when it
            // regains focus.
            SetMusicParameter(MusicParameter.ApplicationUnfocused, !hasFocus);
        }
    
        private void AdaptToPlayerIsSeen(bool isSeen)
        {
            SetMusicParameter(MusicParameter.PlayerHidden, !isSeen);
        }
        
        private void AdaptToCurrentModules(List<modEnum> modules)
        {
            // Unused types are collected before Height is removed from the caller's list. Height
            // is never among them, so the size parameter is left to AdaptToSizeModule. For
            // example, [Speed, Height] sets speed-up to 1 and sets jump and strong to 0.
            var listOfAllOtherTypes = GetListWithAllModuleTypesExcept(modules);
            if (modules.Contains(modEnum.Height))
            {
                modules.Remove(modEnum.Height);
            }

            foreach (var modType in modules)
            {
                SetMusicParameter(MusicParameterMapper.GetParameterForModule(modType), true);
            }

            foreach (var notUsedModType in listOfAllOtherTypes)
            {
                SetMusicParameter(MusicParameterMapper.GetParameterForModule(notUsedModType), false);
            }
        }

        private List<modEnum> GetListWithAllModuleTypesExcept(List<modEnum> typesToNotInclude)
        {
            // Checks only Speed, Jump and Weight, so the result never contains Height.
            var res = new List<modEnum>();
            if (!typesToNotInclude.Contains(modEnum.Speed))
            {
                res.Add(modEnum.Speed);
            }
            
            if (!typesToNotInclude.Contains(modEnum.Jump))
            {
                res.Add(modEnum.Jump);
            }
            
            if (!typesToNotInclude.Contains(modEnum.Weight))
            {
                res.Add(modEnum.Weight);
            }
            
            return res;
        }

        private void AdaptToSizeModule(float value)
        {
            // Maps the size value to the size parameter: 1 for roughly normal size, 2 for smaller
            // and 0 for larger. For example, 0.5 gives 2 and 1.5 gives 0.
            var tinyMod = 1;
            if (Mathf.Approximately(value, 1f))
            {
                tinyMod = 1;
            }
            else if(value < 1f)
            {
                tinyMod = 2;
            }
            else
            {
                tinyMod = 0;
            }
            
            RuntimeManager.StudioSystem.setParameterByName(MusicParameterMapper.GetStringForParameter(MusicParameter.ModuleTiny),
                tinyMod);
        }


        /// <summary>
        /// Public hook that lets other code switch the clock-ticking parameter on or off.
        /// </summary>
        public void SetTimerTicking(bool isTicking)
        {
            SetMusicParameter(MusicParameter.ClockTicking, isTicking);
        }
        
    }
}

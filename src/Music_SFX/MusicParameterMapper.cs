/*
 * Two fixed dictionaries translate music parameters to FMOD parameter names and module types to
 * music parameters. The music manager uses them when it sets global parameters.
 */
using System.Collections.Generic;

namespace Music_SFX
{
    public enum MusicParameter
    {
        ApplicationUnfocused,
        PlayerHidden,
        InMenu,
        ModuleJump,
        ModuleSpeedUp,
        ModuleStrong,
        ModuleTiny,
        ClockTicking
    }
    
    
    public static class MusicParameterMapper
    {
        /// <summary>
        /// Lookups index the dictionary directly, so any value added to the enum needs an entry
        /// here, or the lookup throws KeyNotFoundException. ModuleTiny maps to the name moduleSize.
        /// </summary>
        private static readonly Dictionary<MusicParameter, string> ParameterToString = new()
        {
            { MusicParameter.ApplicationUnfocused, "applicationUnfocused" },
            { MusicParameter.PlayerHidden, "playerHidden" },
            { MusicParameter.InMenu, "inMenu" },
            { MusicParameter.ModuleJump, "moduleJump" },
            { MusicParameter.ModuleSpeedUp, "moduleSpeedUp" },
            { MusicParameter.ModuleStrong, "moduleStrong" },
            { MusicParameter.ModuleTiny, "moduleSize" },
            { MusicParameter.ClockTicking, "clockTicking" }
        };
        
        /// <summary>
        /// Height maps to ModuleTiny, which the music manager sets from the size value rather than
        /// as a plain on/off flag.
        /// </summary>
        private static readonly Dictionary<modEnum, MusicParameter> ModTypeToParameter = new()
        {
            { modEnum.Height, MusicParameter.ModuleTiny },
            { modEnum.Speed, MusicParameter.ModuleSpeedUp },
            { modEnum.Jump, MusicParameter.ModuleJump },
            { modEnum.Weight, MusicParameter.ModuleStrong },
        };

        public static string GetStringForParameter(MusicParameter musicParameter)
        {
            return ParameterToString[musicParameter];
        }

        public static MusicParameter GetParameterForModule(modEnum moduleType)
        {
            return ModTypeToParameter[moduleType];
        }
    }
}

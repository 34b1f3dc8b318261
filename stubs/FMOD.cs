// Stand-in for FMOD Studio's Unity integration (FMOD, FMOD.Studio, FMODUnity), a sound device: no
// audio is made. Instances keep their event path, position and playback state, and parameters set by
// name are the ones read back, so a run can read what played where.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    /// <summary>A handle; the default one is invalid and answers every call with an error.</summary>
    public struct EventInstance
    {
        private sealed class State
        {
            public string Path;
            public Vector3 Position;
            public PLAYBACK_STATE Playback = PLAYBACK_STATE.STOPPED;
            public bool Paused;
            public bool Released;
        }

        private readonly State _state;

        internal EventInstance(string path)
        {
            _state = new State { Path = path };
        }

        public string Path => _state?.Path;
        public Vector3 Position => _state?.Position ?? Vector3.zero;
        public bool Released => _state?.Released ?? false;

        private RESULT With(Action<State> change)
        {
            if (_state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            change(_state);
            return RESULT.OK;
        }

        /// <summary>Valid while this run's system holds it; the host's reset ends the system.</summary>
        public bool isValid()
        {
            State state = _state;
            return state != null && StandIn.Sounds.Exists(s => s._state == state);
        }

        public RESULT start() => With(s => s.Playback = PLAYBACK_STATE.PLAYING);
        public RESULT stop(STOP_MODE mode) => With(s => s.Playback = PLAYBACK_STATE.STOPPED);
        public RESULT setPaused(bool paused) => With(s => s.Paused = paused);
        public RESULT release() => With(s => s.Released = true);
        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => With(s => s.Position = attributes.position);

        public RESULT getPaused(out bool paused)
        {
            paused = _state?.Paused ?? false;
            return With(_ => { });
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = _state?.Playback ?? PLAYBACK_STATE.STOPPED;
            return With(_ => { });
        }
    }

    /// <summary>The Studio system's global parameters.</summary>
    public sealed class StudioSystem
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            _parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value) =>
            _parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        internal void Clear() => _parameters.Clear();
    }
}

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.StudioSystem StudioSystem { get; } = new FMOD.Studio.StudioSystem();

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference)
        {
            var instance = new FMOD.Studio.EventInstance(eventReference.Path);
            StandIn.Sounds.Add(instance);
            return instance;
        }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 position) => new FMOD.ATTRIBUTES_3D { position = position };
        public static FMOD.ATTRIBUTES_3D To3DAttributes(GameObject gameObject) => To3DAttributes(gameObject.transform.position);
    }
}

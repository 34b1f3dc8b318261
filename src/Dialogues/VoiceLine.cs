/*
 * Asset that pairs a line of dialogue text with its FMOD event and its display duration.
 */
using FMODUnity;
using UnityEngine;

namespace Dialogues
{
    [CreateAssetMenu()]
    public class VoiceLine : ScriptableObject
    {
        [TextArea] public string text;
        public EventReference fmodEvent;

        public float timeAlive;
    }
}

/*
 * Holds one voice line that other code can read or play through the dialogue manager. A play-once
 * line destroys its own object after playing.
 */
using UnityEngine;

namespace Dialogues
{
    public class TriggerableLine : MonoBehaviour
    {
        [SerializeField] private VoiceLine triggerableLine;
        [SerializeField] private bool onlyShowOnce;
    
        public void PlayLine()
        {
            DialogueManager.Instance.ShowDialogueLine(triggerableLine);
            if (onlyShowOnce)
            {
                Destroy(gameObject);
            }
        }

        public VoiceLine GetLine()
        {
            return triggerableLine;
        }

    }
}

/*
 * Plays a randomly chosen voice line through the dialogue manager, first after a set delay and
 * then at a fixed interval. With an empty array nothing is scheduled.
 */
using UnityEngine;

namespace Dialogues
{
    public class RandomLine : MonoBehaviour
    {
        [SerializeField] private VoiceLine[] randomLines;
        [SerializeField] private float secondsBetweenLines = 4f;
        
        [SerializeField] private float secondsUntilFirstLine;
    
        private void Awake()
        {
            if(randomLines.Length == 0) return;
            print("random awake");
            InvokeRepeating(nameof(PickRandomLine), secondsUntilFirstLine, secondsBetweenLines);
        }

        private void PickRandomLine()
        {
            print("pick random line");
            // The int overload excludes the upper bound, so the index stays inside the array.
            var randomInt = Random.Range(0, randomLines.Length);
            print($"index: {randomInt}");
            DialogueManager.Instance.ShowDialogueLine(randomLines[randomInt]);
        }
    }
}

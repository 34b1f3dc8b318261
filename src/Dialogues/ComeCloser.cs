/*
 * After a start delay, this shows a voice line through the shared dialogue manager. It then checks
 * every frame whether the camera has come within a set distance of the player. When it has, it
 * closes the text bubble and activates a list of objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dialogues
{
    public class ComeCloser : MonoBehaviour
    {
        [SerializeField] private TriggerableLine line;
    
        [SerializeField] private Transform camera;
        [SerializeField] private Transform player;
        [SerializeField] private List<GameObject> objToSpawn;
        
        [SerializeField] private float startDelayInSeconds = 1f;
        [SerializeField] private float distanceThreshold = 11f;

        /// <summary>
        /// Stays false until the line is shown, and is cleared again on the first close approach,
        /// so the closing and spawning run once.
        /// </summary>
        private bool _checkDistance;
    
        private void Awake()
        {
            Invoke(nameof(ShowTextBox), startDelayInSeconds);
        }

        private void ShowTextBox()
        {
            DialogueManager.Instance.ShowDialogueLine(line.GetLine());
            _checkDistance = true;
        }

        private void Update()
        {
            if(!_checkDistance) return;
            if (Vector3.Distance(camera.position, player.position) < distanceThreshold)
            {
                OnScrolled();
            }
        }

        private void OnScrolled()
        {
            _checkDistance = false;
            DialogueManager.Instance.RemoveTextBubble();
            foreach (var oneObj in objToSpawn)
            {
                oneObj.SetActive(true);
            }
        }
    }
}

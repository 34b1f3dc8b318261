using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Text.txt
{
    /// <summary>
    /// One part of a text file: its start text, the text as last written, and the events that the
    /// file's save and the editor's exit raise with the part's variables.
    /// </summary>
    [Serializable]
    public class OutsideTextPart
    {
        [SerializeField] [TextArea] private string startText;
        [SerializeField] private UnityEvent<Dictionary<string, string>> onSave;
        [SerializeField] private UnityEvent<Dictionary<string, string>> onExit;

        private string _writtenText;
        private string _saveState;

        /// <summary>
        /// The start text until something else is written.
        /// </summary>
        public string WrittenText
        {
            get => _writtenText ?? startText;
            set => _writtenText = value;
        }

        public string[] KeysAtStart { get; set; }

        public void InvokeSave(Dictionary<string, string> variables)
        {
            // Only a text that still holds one of the first keys becomes the state to go back to.
            if (KeysAtStart.Any(variables.ContainsKey))
            {
                _saveState = WrittenText;
            }

            onSave?.Invoke(variables);
        }

        public void InvokeExit(Dictionary<string, string> variables)
        {
            onExit?.Invoke(variables);
        }

        public void ResetToSaveState()
        {
            _writtenText = _saveState;
        }

        public void FullReset()
        {
            _writtenText = null;
            _saveState = null;
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Text.txt
{
    /// <summary>
    /// Shared asset that raises the save and exit of every text file, with the list of variable
    /// dictionaries read from it.
    /// </summary>
    [CreateAssetMenu()]
    public class GlobalTextEventsSO : ScriptableObject
    {
        public event Action<List<Dictionary<string, string>>> OnSave;
        public event Action<List<Dictionary<string, string>>> OnExit;

        public void InvokeSave(List<Dictionary<string, string>> variables)
        {
            OnSave?.Invoke(variables);
        }

        public void InvokeExit(List<Dictionary<string, string>> variables)
        {
            OnExit?.Invoke(variables);
        }
    }
}

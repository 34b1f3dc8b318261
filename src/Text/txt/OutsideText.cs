using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Text.txt
{
    /// <summary>
    /// Writes a text file, opens it in Notepad and turns saves and editor exits into part and
    /// global events.
    /// </summary>
    public class OutsideText : MonoBehaviour
    {
        [SerializeField] private GlobalTextEventsSO globalTextEvents;
        [SerializeField] private OutsideTextPart part;

        /// <summary>
        /// Static so each instance in a scene gets its own file name: 0.txt, 1.txt and so on.
        /// </summary>
        private static int _fileNameIndex = 0;
        
        private string _path = "";

        private Process _textProcessWatcher;
        private FileSystemWatcher _textFileWatcher;

        private bool _shouldInvokeSavedEvent;
        private bool _shouldInvokeExitedEvent;

        private static readonly string Divider   = "------------------------------------";
        private static readonly string Border = "************************************";
        private void Awake()
        {
            // There is some problems with assigning the index of the text file in a static field.
            // If unity gets into play mode as already happened, the fileNameIndex will not reset to 0,
            // which leads to a file not found exception.
            // To combat this problem, the fileNameIndex is reset to 0 in Awake.
            _fileNameIndex = 0;
        }

        private void Start()
        {
            // The file must exist before PrepareFileWatcher, because the watcher is filtered to
            // this exact file name.
            _path = CreateTextFile();

            ResetAndWrite(GetAssembleText());
            PrepareFileWatcher();
            
            PrepareTextPart();
        }

        private void PrepareTextPart()
        {
            // Reads the file just written, so KeysAtStart holds the keys of the text as first
            // generated; ValidCheck compares against them.
            part.KeysAtStart = GetVariablesFromParts()[0].Keys.ToArray();
        }

        private void Update()
        {
            CheckEventsToInvoke();
        }

        /// <summary>
        /// Runs on the main thread and consumes the flags set by watcher callbacks from other
        /// threads.
        /// </summary>
        private void CheckEventsToInvoke()
        {
            if (_shouldInvokeSavedEvent)
            {
                _shouldInvokeSavedEvent = false;
                InvokeSaveEvents();
            }

            if (_shouldInvokeExitedEvent)
            {
                _shouldInvokeExitedEvent = false;
                InvokeExitEvents();
            }
        }

        private string GetAssembleText()
        {
            StringBuilder writtenText = new StringBuilder();

            writtenText.AppendLine(Border);

            DrawPart(writtenText);

            writtenText.Append(Border);
            return writtenText.ToString();
        }

        private void DrawPart(StringBuilder sb)
        {
            sb.AppendLine(part.WrittenText);
        }

        [ContextMenu("Open")]
        public void Open()
        {
            // Disposed first so the rewrite just below does not raise a save event.
            _textFileWatcher?.Dispose();

            ResetAndWrite(GetAssembleText());

            // If the text no longer shares any key with the original, it falls back to the last
            // saved state.
            if (!ValidCheck())
            {
                ResetSaveState();
            }
            
            PrepareFileWatcher();

            // Only one editor window per file: any open one is closed before a new process starts.
            CloseTextWindow();
            _textProcessWatcher = new Process();
            PrepareProcessWatcher(_textProcessWatcher);
            _textProcessWatcher.Start();
        }

        [ContextMenu("Reset")]
        public void ResetSaveState()
        {
            part.ResetToSaveState();

            ResetAndWrite(GetAssembleText());
        }

        [ContextMenu("Full Reset")]
        public void FullReset()
        {
            part.FullReset();

            ResetAndWrite(GetAssembleText());
        }

        [ContextMenu("Close")]
        public void CloseTextWindow()
        {
            if (_textProcessWatcher != null && !_textProcessWatcher.HasExited)
            {
                _textProcessWatcher.CloseMainWindow();
                _textProcessWatcher.Close();
                _textProcessWatcher = null;
            }
        }

        private Dictionary<string, string> GetVariables(string part)
        {
            // Each line with a colon becomes a lowercase key and value split at the first colon,
            // so "Speed: 1:2" gives "speed" and "1:2". A repeated key keeps its last value.
            string[] lines = part.Split('\n');
            Dictionary<string, string> returnDictionary = new Dictionary<string, string>();
            foreach (var line in lines)
            {
                if (line.Contains(':'))
                {
                    var split = line.Split(':', 2);
                    returnDictionary[split[0].Trim().ToLower()] = split[1].Trim().ToLower();
                }
            }

            return returnDictionary;
        }

        private void PrepareProcessWatcher(Process process)
        {
            process.StartInfo.FileName = "notepad.exe";
            process.StartInfo.Arguments = _path;
            process.EnableRaisingEvents = true;
            // EnableRaisingEvents must be true or Exited is never raised.
            process.Exited += ProcessWatcherOnExited;
        }

        private void PrepareFileWatcher()
        {
            string directory = Path.GetDirectoryName(_path);
            string file = Path.GetFileName(_path);

            _textFileWatcher?.Dispose();

            _textFileWatcher = new FileSystemWatcher
            {
                Path = directory, NotifyFilter = NotifyFilters.LastWrite, Filter = file
            };
            _textFileWatcher.Changed += TextFileWatcherOnChanged;
            _textFileWatcher.EnableRaisingEvents = true;
        }

        private void InvokeSaveEvents()
        {
            List<Dictionary<string, string>> assembledVariables = GetVariablesFromParts();

            foreach (var variables in assembledVariables)
            {
                part.InvokeSave(variables);
            }

            globalTextEvents.InvokeSave(assembledVariables);

            // The values in the textfile in this part of code will always be correct because...
            // saving of the file is done before buttons and other objects are changed...
            // and the correct values are needed to call the next event.
            // Because of that, close down text window will always happen after all invocation of events.
            CloseTextWindow();
        }

        private void InvokeExitEvents()
        {
            List<Dictionary<string, string>> assembledVariables = GetVariablesFromParts();

            foreach (var variables in assembledVariables)
            {
                part.InvokeExit(variables);
            }

            globalTextEvents.InvokeExit(assembledVariables);

            // Unsubscribed so a process that exits later cannot set the flag again, and closed to
            // free its handle. A save may already have closed it.
            if (_textProcessWatcher != null)
            {
                _textProcessWatcher.Exited -= ProcessWatcherOnExited;
                _textProcessWatcher.Close();
            }
            _textProcessWatcher = null;
        }

        private List<Dictionary<string, string>> GetVariablesFromParts()
        {
            // Reads the file fresh and stores it back into part.WrittenText as a side effect, so
            // later rewrites keep the player's edits.
            string allParts = File.ReadAllText(_path);

            SaveTextParts(allParts);

            List<Dictionary<string, string>> assembledVariables = new List<Dictionary<string, string>>();

            assembledVariables.Add(GetVariables(allParts));

            return assembledVariables;
        }

        private void SaveTextParts(string textParts)
        {
            // Removes every asterisk, including any the player typed, not only the border lines.
            part.WrittenText = textParts.Replace("*", "").Trim();
        }

        private void TextFileWatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            // we can't access Unity Api except via Dispatchers on main thread...
            // hence we only set a flag that is checked in Update.
            _shouldInvokeSavedEvent = true;
        }

        private void ProcessWatcherOnExited(object sender, EventArgs e)
        {
            // we can't access Unity Api except via Dispatchers on main thread...
            // hence we only set a flag that is checked in Update.
            _shouldInvokeExitedEvent = true;
        }

        private string CreateTextFile()
        {
            var directory = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + "Texts";
            Directory.CreateDirectory(directory);
            // Uses the separator of the system the game runs on, as DeleteFile does.
            var path = directory + Path.DirectorySeparatorChar + _fileNameIndex++ + ".txt";

            var stream = File.Create(path);
            stream.Close();

            return path;
        }

        private bool ValidCheck()
        {
            // True as soon as one original key is still present; false also when the file has no
            // keys.
            var dictionaryKeys = GetVariablesFromParts()[0].Keys.ToArray();

            foreach (var startKey in part.KeysAtStart)
            {
                foreach (var key in dictionaryKeys)
                {
                    if (startKey == key) return true;
                }
            }

            return false;
        }


        private void ResetAndWrite(string text)
        {
            // false means overwrite, so the file holds only the newly assembled text.
            StreamWriter writer = new StreamWriter(_path, false);

            writer.Write(text);
            writer.Close();
        }


        private void OnDestroy()
        {
            if (_textFileWatcher != null)
            {
                _textFileWatcher.Changed -= TextFileWatcherOnChanged;
                _textFileWatcher.Dispose();
            }

            if (_textProcessWatcher != null)
            {
                _textProcessWatcher.Exited -= ProcessWatcherOnExited;
                _textProcessWatcher.Close();
            }
        }
    }
}

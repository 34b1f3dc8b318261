/*
 * Runs the same deletion task as DeleteFile, with the target buried in decoy folders. OpenDir
 * clears and recreates the hidden top folder and builds three branches of three subfolders each.
 * It places the empty file in one leaf, watches that leaf and opens Explorer at the top folder.
 * Deleting the file sets a flag on the watcher thread, and Update then invokes targetFileDeleted
 * on the main thread.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class DeleteHiddenFile : MonoBehaviour
{
    [SerializeField] private string directoryName = "DontYouDare";
    [SerializeField] private string fileName = "simulation.exe";
    [SerializeField] private UnityEvent targetFileDeleted = new ();

    private FileSystemWatcher _fileWatcher;
    private string _path;
    private string _pathToOpen;
    private bool _check;
    [ContextMenu("TestOpenDir")]
    public void OpenDir()
    {
        // Disposed first so clearing the previous folder raises nothing.
        _fileWatcher?.Dispose();
        // Existing folders are removed here, before the decoy tree is rebuilt.
        DeleteDir();
        _path = CreateFile();
        PrepareFileWatcher();
        OpenExplorer();

    }

    private void Update()
    {
        if (_check)
        {
            targetFileDeleted?.Invoke();
            _check = false;
        }
    }

    private string CreateFile()
    {
        var dirPath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + directoryName;
        // Explorer opens at this top folder, not at the folder that holds the file.
        _pathToOpen = dirPath;
        
        var dir = Directory.CreateDirectory(dirPath);
        dir.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

        // The file goes into the leaf that CreateDecoyFolder returns, three levels below the
        // working directory.
        var file = CreateDecoyFolder(dirPath) + Path.DirectorySeparatorChar + fileName;
        File.Create(file).Close();
        return file;
    }
    private string CreateDecoyFolder(string dirPath)
    {
        // Builds three sibling folders with three subfolders each. The decoyPath4 and decoyPath5
        // variables are reused for every branch.
        var decoyPath = dirPath + Path.DirectorySeparatorChar + "Definitely_not_the_right_folder";
        var decoyPath2 = dirPath + Path.DirectorySeparatorChar + "Definitely_Definitely_not_the_right_folder";
        var decoyPath3 = dirPath + Path.DirectorySeparatorChar + "Definitely_Definitely_Definitely_not_the_right_folder";
        Directory.CreateDirectory(decoyPath);
        Directory.CreateDirectory(decoyPath2);
        Directory.CreateDirectory(decoyPath3);

        
        var decoyPath4 = decoyPath + Path.DirectorySeparatorChar + "Stop_right_there_you_criminal_scum";
        var decoyPath5 = decoyPath + Path.DirectorySeparatorChar + "Dont_you_dare";
        var decoyPath6 = decoyPath + Path.DirectorySeparatorChar + "STOP_IT";
        Directory.CreateDirectory(decoyPath4);
        Directory.CreateDirectory(decoyPath5);
        Directory.CreateDirectory(decoyPath6);
        
        decoyPath4 = decoyPath2 + Path.DirectorySeparatorChar + "go_away";
        decoyPath5 = decoyPath2 + Path.DirectorySeparatorChar + "pls_go_away";
        var decoyPath7 = decoyPath2 + Path.DirectorySeparatorChar + "PLS_PLS_GO_GO_away";
        Directory.CreateDirectory(decoyPath4);
        Directory.CreateDirectory(decoyPath5);
        Directory.CreateDirectory(decoyPath7);
        
        decoyPath4 = decoyPath3 + Path.DirectorySeparatorChar + "🤣";
        decoyPath5 = decoyPath3 + Path.DirectorySeparatorChar + "🦍🦍";
        
        var decoyPath8 = decoyPath3 + Path.DirectorySeparatorChar + "🌞";
        Directory.CreateDirectory(decoyPath4);
        Directory.CreateDirectory(decoyPath5);
        Directory.CreateDirectory(decoyPath8);

        // Only this path is returned, and every other folder stays empty.
        return decoyPath8;

    }
    private void DeleteDir()
    {
        // The path is rebuilt from directoryName instead of _path, so even the first call clears a
        // folder left by an earlier session.
        var dirPath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + directoryName;
        Debug.Log(dirPath);
        if (Directory.Exists(dirPath)) Directory.Delete(dirPath, true);
    }

    private void OpenExplorer()
    {
        
        Process.Start("explorer.exe", _pathToOpen);
    }
    
    private void PrepareFileWatcher()
    {
        // Watches only the leaf folder, filtered to the file name, so deletions elsewhere in the
        // tree raise nothing.
        string dirPath = Path.GetDirectoryName(_path);
        string fileName = Path.GetFileName(_path);
        
        _fileWatcher?.Dispose();

        _fileWatcher = new FileSystemWatcher
        {
            Path = dirPath,
            Filter = fileName
        };
        
        _fileWatcher.Deleted += FileWatcherOnDeleted;
        _fileWatcher.EnableRaisingEvents = true;
    }

    private void FileWatcherOnDeleted(object sender, FileSystemEventArgs e)
    {
        // Set on the watcher's thread. Update consumes the flag and resets it.
        _check = true;


    }

    private void OnDestroy()
    {
        _fileWatcher?.Dispose();
    }

    public void TestTesst()
    {
        Debug.Log("Ich wurde Deletet");
    }
}

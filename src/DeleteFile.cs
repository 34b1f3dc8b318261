/*
 * Runs a file-deletion task. OpenDir rebuilds a hidden folder under the working directory, places
 * an empty file in it, watches that file and opens the folder in Explorer. When the file is
 * deleted, the watcher's handler only sets a flag, and Update raises targetFileDeleted on the next
 * frame. CreateFile and DeleteDir are virtual, so subclasses can change where the file goes.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class DeleteFile : MonoBehaviour
{
    [SerializeField] protected string directoryName = "DontYouDare";
    [SerializeField] protected string fileName = "simulation.exe";
    [SerializeField] private UnityEvent targetFileDeleted = new ();

    private FileSystemWatcher _fileWatcher;
    private string _path;
    private bool _check;
    [ContextMenu("TestOpenDir")]
    public void OpenDir()
    {
        // Clears the previous run's folder before recreating it; the old watcher goes first so
        // this clearing raises nothing.
        _fileWatcher?.Dispose();
        // DeleteDir uses the path from the previous call. On the first call _path is null,
        // GetDirectoryName returns null and Exists is false, so nothing is deleted.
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

    protected virtual string CreateFile()
    {
        var dirPath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + directoryName;
        var file = dirPath + Path.DirectorySeparatorChar + fileName;

        var dir = Directory.CreateDirectory(dirPath);
        dir.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

        // The stream File.Create returns is closed at once, so no open handle here keeps the file
        // from being deleted.
        File.Create(file).Close();
        return file;
    }
    protected virtual void DeleteDir()
    {
        string dirPath = Path.GetDirectoryName(_path);
        
        if (Directory.Exists(dirPath)) Directory.Delete(dirPath, true);
    }

    private void OpenExplorer()
    {
        Process.Start("explorer.exe", Path.GetDirectoryName(_path));
    }
    
    private void PrepareFileWatcher()
    {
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
        // FileSystemWatcher raises events on a worker thread, so this flag defers the UnityEvent
        // to Update on the main thread.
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

using System.IO;

/// <summary>
/// Like DeleteFile, but the target file is made in the folder the game runs from, and the explorer
/// opens there.
/// </summary>
public class DeleteRunningFile : DeleteFile
{
    protected override string CreateFile()
    {
        var file = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + fileName;
        File.Create(file).Close();
        return file;
    }

    /// <summary>
    /// Removes only the previous target file, never the folder the game runs from.
    /// </summary>
    protected override void DeleteDir()
    {
        var file = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar + fileName;
        if (File.Exists(file)) File.Delete(file);
    }
}

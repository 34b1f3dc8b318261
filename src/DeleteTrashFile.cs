using System.IO;

/// <summary>
/// Like DeleteFile, but the target file lies among decoy files in the hidden folder.
/// </summary>
public class DeleteTrashFile : DeleteFile
{
    private static readonly string[] DecoyPrefixes = { "old_", "copy_of_", "backup_", "not_", "trash_" };

    protected override string CreateFile()
    {
        var file = base.CreateFile();
        var dirPath = Path.GetDirectoryName(file);

        foreach (var prefix in DecoyPrefixes)
        {
            File.Create(dirPath + Path.DirectorySeparatorChar + prefix + fileName).Close();
        }

        return file;
    }
}

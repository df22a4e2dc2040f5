/*
 * Saves, lists, zips, reads and deletes uploaded files under App_Data in the content root, with
 * one folder per base name and id. Saving, reading and deleting check paths with IsInsideFolder,
 * so names that resolve outside the expected folder are skipped or rejected. Archives are written
 * to App_Data/Archives from a folder's flat file list.
 */
using System.IO.Compression;
using Web.Interfaces;

namespace Web.Services;

public class FileService : IFileService
{
    private readonly IWebHostEnvironment _environment;

    public FileService(IWebHostEnvironment environment)
    {
        _environment = environment;
    }

    public async Task<List<string>?> SaveFilesAsync(List<IFormFile> files, string baseName, int id)
    {
        // Null, rather than an empty list, signals that nothing was given to save.
        if (files == null || files.Count == 0)
        {
            return null;
        }

        var relativePath = baseName + id.ToString();
        // No separator is added after App_Data, so baseName must supply it. For example, baseName
        // "/Docs/" with id 4 gives <root>/App_Data/Docs/4.
        var uploads = $"{_environment.ContentRootPath}/App_Data{relativePath}";

        if (!Directory.Exists(uploads))
        {
            Directory.CreateDirectory(uploads);
        }

        var filePaths = new List<string>();

        foreach (var file in files)
        {
            // Empty uploads are neither written nor returned.
            if (file.Length > 0)
            {
                // GetFileName drops any directory part of the client-supplied name. The check then
                // skips any name that would still resolve outside uploads.
                string filePath = Path.Combine(uploads, Path.GetFileName(file.FileName));
                if (!IsInsideFolder(uploads, filePath))
                {
                    continue;
                }
                // FileMode.Create overwrites an existing file of the same name.
                using (var stream = new FileStream(filePath, FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
                filePaths.Add(filePath);
            }
        }

        // Full paths of the saved files; the list is empty if every file was skipped.
        return filePaths;
    }

    public List<string> GetFileNames(int id, string baseName)
    {
        var relativePath = baseName + id.ToString();
        var uploads = $"{_environment.ContentRootPath}/App_Data{relativePath}";

        var files = new List<string>();

        // A missing folder yields an empty list rather than an error.
        if (Directory.Exists(uploads))
        {
            var filePaths = Directory.GetFiles(uploads);

            foreach (var filePath in filePaths)
            {
                files.Add(Path.GetFileName(filePath));
            }
        }

        return files;
    }

    public async Task<string> CreateZipFile(int id, string baseName)
    {
        // Source folder is App_Data/{baseName}/{id}. For example, baseName "Docs" and id 4 give
        // App_Data/Docs/4.
        var directoryPathFiles = $"{_environment.ContentRootPath}/App_Data/{baseName}/{id}";

        if (!Directory.Exists(directoryPathFiles) || !Directory.GetFiles(directoryPathFiles).Any())
        {
            return null;
        }
            
        var archiveDirectory = Path.Combine(_environment.ContentRootPath, "App_Data", "Archives");
        if (!Directory.Exists(archiveDirectory))
        {
            Directory.CreateDirectory(archiveDirectory);
        }

        var zipFilePath = Path.Combine(archiveDirectory, $"{baseName}{id}.zip");

        // ZipFile.Open in Create mode fails when the file already exists, so an earlier archive
        // for this base name and id is removed first.
        if (File.Exists(zipFilePath))
        {
            File.Delete(zipFilePath);
        }

        // The synchronous zip work runs on a thread-pool thread. Entries are flat and named by
        // file name only.
        await Task.Run(() =>
        {
            using (ZipArchive zip = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
            {
                string[] filesToAdd = Directory.GetFiles(directoryPathFiles);
                foreach (var file in filesToAdd)
                {
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
        } );

        return zipFilePath;
    }

    public async Task<byte[]> GetFileAsync(string itemName, string fileName, int id)
    {
        string dataPath = Path.Combine(_environment.ContentRootPath, "App_Data");
        string itemPath = Path.Combine(dataPath, itemName, id.ToString());
        // Path.Combine drops earlier parts when a later one is rooted, so both containment checks
        // are needed. For example, itemName ".." resolves itemPath to <root>/4, outside App_Data,
        // and is rejected.
        string filePath = Path.Combine(itemPath, fileName);
        if (!IsInsideFolder(dataPath, itemPath) || !IsInsideFolder(itemPath, filePath) || !File.Exists(filePath))
        {
            throw new FileNotFoundException("The requested file does not exist.", filePath);
        }

        return await File.ReadAllBytesAsync(filePath);
    }

    public async Task<bool> DeleteFileAsync(string itemName, string fileName, int id)
    {
        string dataPath = Path.Combine(_environment.ContentRootPath, "App_Data");
        string itemPath = Path.Combine(dataPath, itemName, id.ToString());
        string filePath = Path.Combine(itemPath, fileName);
        if (!IsInsideFolder(dataPath, itemPath) || !IsInsideFolder(itemPath, filePath) || !File.Exists(filePath))
        {
            return false;
        }

        // Any deletion error, such as a locked file or missing permission, is reported as false
        // rather than thrown.
        try { 
            File.Delete(filePath);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static bool IsInsideFolder(string folder, string path)
    {
        // Appending exactly one separator makes App_Data2 fail the prefix test against App_Data,
        // and makes the folder itself count as outside. The comparison is ordinal, so it is
        // case-sensitive.
        var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }
}

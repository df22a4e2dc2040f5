/*
 * Stores, lists, zips, reads and deletes files grouped by a base name and an id. SaveFilesAsync
 * and GetFileNames take those two arguments in opposite order.
 */
using Microsoft.AspNetCore.Http;

namespace Web.Interfaces
{
    public interface IFileService
    {
        public Task<List<string>> SaveFilesAsync(List<IFormFile> files, string baseName, int id);
        public List<string> GetFileNames(int id, string baseName);
        public Task<string> CreateZipFile(int id, string baseName);
        public Task<byte[]> GetFileAsync(string itemName, string fileName, int id);
        public Task<bool> DeleteFileAsync(string itemName, string fileName, int id);
    }
}

/*
 * Exposes stored entity files to the Admin and Employee roles. Clients can download all files for
 * an entity as a zip, download a single file, or delete one. An entity name together with an id
 * selects the files, and the file service does all storage work. A missing file is answered with a
 * 400 that carries the FileNotFound error payload.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class FileController : ControllerBase
    {
        private readonly IFileService _fileService;
        private readonly ErrorHelper _errorHelper = new ErrorHelper();

        public FileController(IFileService fileService)
        {
            _fileService = fileService;
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpGet]
        [Route("GetFilesZip")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(404)]
        [ProducesResponseType(500)]
        public async Task<IActionResult> GetFilesZip(string entityName, int id)
        {
            // The service returns a path, and the zip is only served if a file actually exists at
            // that path.
            string zipFilePath = await _fileService.CreateZipFile(id, entityName);
            if (!System.IO.File.Exists(zipFilePath))
            {
                return BadRequest(_errorHelper.FileNotFound);
            }

            // The stream is handed to the File result, and ASP.NET Core disposes it once the
            // response has been written.
            var fileStream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read);
            string fileName = Path.GetFileName(zipFilePath);

            return File(fileStream, "application/zip", fileName);
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpGet("GetFile")]
        [Produces("application/octet-stream", "application/json")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        [ProducesResponseType(404)]
        [ProducesResponseType(403)]
        public async Task<IActionResult> GetFile(string itemName, string fileName, int id)
        {
            try
            {
                // The whole file is read into memory; only FileNotFoundException is turned into a
                // 400, and any other exception propagates.
                var fileBytes = await _fileService.GetFileAsync(itemName, fileName, id);
                return File(fileBytes, "application/octet-stream", fileName);
            }
            catch (FileNotFoundException)
            {
                return BadRequest(_errorHelper.FileNotFound);
            }
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpDelete("Delete")]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        [ProducesResponseType(500)]
        public async Task<IActionResult> Delete(string itemName, string fileName, int id)
        {
            // Ok is returned only after the service call finishes, so any exception from the
            // delete surfaces to the caller.
            await _fileService.DeleteFileAsync(itemName, fileName, id);
            return Ok();
        }
    }
}

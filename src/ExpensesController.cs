/*
 * Serves the HTTP API for expense records that belong to a flat. Reads fetch DTOs from the
 * expenses service and map them to view models with AutoMapper. Writes are limited to the Admin
 * and Employee roles: they check model state, map the form input to a DTO, call the service, and
 * then store any uploaded files under the "/costs-of-agreements/" folder, keyed by the expense id.
 * GetById reads file names back from that same folder and id, so the folder string and the id must
 * stay the same across these actions. The export action writes an XLSX report into the web root
 * and returns a link to it.
 */
using AutoMapper;
using BLL.DTO.Expenses;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using IHostingEnvironment = Microsoft.AspNetCore.Hosting.IHostingEnvironment;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Expenses;
using Web.Utils;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class ExpensesController : ControllerBase
    {
        private readonly IExpensesService _expensesService;
        private readonly ISheduleService _sheduleService;
        private readonly IFileService _fileService;
        private readonly IEmailService _emailService;
        private readonly IMapper _mapper;
        private readonly IHostingEnvironment _env;
        /// <summary>
        /// Supplies the error payloads, such as WrongData, that the write actions return in their
        /// 400 responses.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new ErrorHelper();
        private readonly UserHelper _userHelper = new UserHelper();

        public ExpensesController(IExpensesService expensesService, IMapper mapper, IHostingEnvironment env, ISheduleService sheduleService, IFileService fileService, IEmailService emailService)
        {
            _expensesService = expensesService;
            _sheduleService = sheduleService;
            _fileService = fileService;
            _emailService = emailService;
            _mapper = mapper;
            _env = env;
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllByFlatId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<ExpensesVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByFlatId(int flatId)
        {
            var allExpensesDTOs = await _expensesService.GetAllByFlatId(flatId);
            // Maps the whole sequence in one call, so an empty list from the service gives an
            // empty JSON array with status 200.
            var allExpensesVMs = _mapper.Map<IEnumerable<ExpensesVM>>(allExpensesDTOs);
            return Ok(allExpensesVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ExpensesVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetById(int id)
        {
            var ExpensesDTO = await _expensesService.GetById(id);
            var expensesVM = _mapper.Map<ExpensesVM>(ExpensesDTO);
            // Uses the same folder string and expense id that Create and Update pass to
            // SaveFilesAsync; if any one of them changes, the saved files no longer show up here.
            expensesVM.FileNames = _fileService.GetFileNames(expensesVM.Id, "/costs-of-agreements/");

            return Ok(expensesVM);
        }

        [Authorize]
        [HttpGet("ExportOrdersToXLSX")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> ExportToXLSX(int flatId)
        {
            // The result is turned into a list here because that list is what the exporter
            // receives.
            var allExpensesDTOs = (await _expensesService.GetAllByFlatId(flatId)).ToList();

            // The name carries only the UTC date, so every export on one UTC day uses the same
            // name, for example report-yyyy-MM-dd.xlsx.
            string reportName = "report-" + DateTime.UtcNow.ToString("yyyy-MM-dd") + ".xlsx";
            // The link puts the report name directly under the host root, to match the file being
            // written straight into WebRootPath.
            string url = String.Format("{0}://{1}/{2}", Request.Scheme, Request.Host, reportName);
            ExportDocsUtil.ExportOrdersToXLSX(allExpensesDTOs, _env.WebRootPath, reportName);

            return Ok(url);
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create([FromForm] ExpensesCreateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var newExpensesDTO = _mapper.Map<ExpensesCreateDTO>(item);
            // The record is created before the files are saved because the new id only exists
            // after creation, and that id names the file folder.
            ExpensesNotifyDTO notifyData = await _expensesService.Create(newExpensesDTO);
            // The files are stored under the id of the newly created record, so GetById can list
            // them later.
            await _fileService.SaveFilesAsync(item.Files, "/costs-of-agreements/", notifyData.expensesId);

            return Ok();
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpDelete]
        [Route("Delete")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Delete(int id)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            // Only the service is called here; no file operation runs, so files saved for this id
            // are left in place.
            await _expensesService.Delete(id);

            return Ok();
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpPut]
        [Route("Update")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Update([FromForm] ExpensesUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var updatedItem = _mapper.Map<ExpensesUpdateDTO>(item);
            await _expensesService.Update(updatedItem);
            // The id comes from the mapped DTO, so the files go into the folder of the record that
            // was just updated.
            await _fileService.SaveFilesAsync(item.Files, "/costs-of-agreements/", updatedItem.Id);

            return Ok();
        }
    }
}

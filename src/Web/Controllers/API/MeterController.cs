/*
 * Handles meter records over HTTP: each action maps between view models and BLL DTOs and delegates
 * to IMeterService. IFileService keeps each meter's files under /meters/, keyed by the meter's id.
 * Any signed-in user may read; Create, Update and Delete require Admin or Employee. Writes persist
 * the record before saving uploads, because the file folder is addressed by the id the service
 * returns or the update carries, and GetById reads those file names back.
 */
using AutoMapper;
using BLL.DTO.Meter;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Inspection;
using Web.Models.API.Meter;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class MeterController : ControllerBase
    {
        private readonly IMeterService _meterService;
        private readonly IFileService _fileService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Supplies the WrongData body returned when model validation fails.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new();

        public MeterController(IMeterService meterService, IMapper mapper, IFileService fileService)
        {
            _meterService = meterService;
            _fileService = fileService;
            _mapper = mapper;
        }

        /// <summary>
        /// This action does not set FileNames on the listed meters; only GetById looks them up.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetAllByFlatId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<MeterVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByFlatId( int flatId)
        {
            var allMeterDTOs = await _meterService.GetAllByFlatId(flatId);

            var allMeterVMs = _mapper.Map<IEnumerable<MeterVM>>(allMeterDTOs);

            return Ok(allMeterVMs);
        }
        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(MeterVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetById(int id)
        {
            var meterDTO = await _meterService.GetById(id);

            var meterVM = _mapper.Map<MeterVM>(meterDTO);
            // Reads from the same id and folder that Create and Update write to, so a meter's
            // detail view lists the files saved for it.
            meterVM.FileNames = _fileService.GetFileNames(meterVM.Id, "/meters/");

            return Ok(meterVM);
        }
        /// <summary>
        /// Form binding lets uploaded files arrive in item.Files together with the meter fields.
        /// </summary>
        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create([FromForm] MeterCreateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var newMeterDTO = _mapper.Map<MeterCreateDTO>(item);

            // The id returned here is the folder key for the uploads, so the meter must be created
            // before SaveFilesAsync is called.
            var newId = await _meterService.Create(newMeterDTO);
            await _fileService.SaveFilesAsync(item.Files, "/meters/", newId);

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
            // Only an unparsable id such as ?id=abc makes the model invalid here; a missing id
            // binds as 0 and passes.
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            await _meterService.Delete(id);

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
        public async Task<IActionResult> Update([FromForm]MeterUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var updatedItem = _mapper.Map<MeterUpdateDTO>(item);

            await _meterService.Update(updatedItem);

            // Keyed by the id on the mapped DTO, the meter the service has just updated, so new
            // uploads go under that meter's folder.
            await _fileService.SaveFilesAsync(item.Files, "/meters/", updatedItem.Id);

            return Ok();
        }
    }
}

/*
 * Exposes inspection records over HTTP, converting between API view models and BLL DTOs with
 * AutoMapper and handing the work to IInspectionService. Creating an inspection follows a fixed
 * order: the form is mapped to a DTO, the caller's user id is stamped on it as the employee, and
 * the id the service returns is used to file the uploads under the inspections folder. Landlords
 * may list inspections alongside staff, but only Admin or Employee may create or delete them.
 */
using AutoMapper;
using BLL.DTO.Inspection;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Inspection;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class InspectionController : ControllerBase
    {
        private readonly IInspectionService _inspectionService;
        private readonly IMapper _mapper;
        private readonly IFileService _fileService;
        /// <summary>
        /// Both helpers are built per controller instance rather than injected; _errorHelper
        /// supplies the WrongData body for every 400 returned here.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new();
        private readonly UserHelper _userHelper = new();

        public InspectionController(IInspectionService inspectionService, IMapper mapper, IFileService fileService)
        {
            _inspectionService = inspectionService;
            _fileService = fileService;
            _mapper = mapper;
        }
        /// <summary>
        /// The comma-separated role names are alternatives, so a user in any one of them passes;
        /// flatId binds from the query string, as in GET api/Inspection/GetAllByFlatId?flatId=5.
        /// </summary>
        [Authorize(Roles = "Admin, Employee, Landlord")]
        [HttpGet]
        [Route("GetAllByFlatId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<InspectionVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByFlatId(int flatId)
        {
            var allInspectionDTOs = await _inspectionService.GetAllByFlatId(flatId);

            var allInspectionVMs = _mapper.Map<IEnumerable<InspectionVM>>(allInspectionDTOs);

            return Ok(allInspectionVMs);
        }
        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create([FromForm]InspectionCreateVM item)
        {
            if(!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var newInspectionDTO = _mapper.Map<InspectionCreateVM, InspectionCreateDTO>(item);
            // Overwrites whatever EmployeeId the mapping produced with the id read from the
            // signed-in user's claims.
            newInspectionDTO.EmployeeId = _userHelper.GetUserIdFromClaims(User);
            // The returned id is what SaveFilesAsync files the uploads under, so the record must
            // be created before the files are saved.
            var newId = await _inspectionService.Create(newInspectionDTO);
             await _fileService.SaveFilesAsync(item.Files, "/inspections/", newId);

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

            await _inspectionService.Delete(id);

            return Ok();
        }
    }
}

/*
 * Manages landlord records over HTTP, mapping between view models and BLL DTOs with AutoMapper and
 * passing every operation to ILandlordService. Any authenticated user may read landlords, while
 * creating, updating, blocking and deleting require the Admin or Employee role. No files are
 * handled here. Create and Update therefore take their models without FromForm, and under
 * ApiController they bind from the request body as JSON.
 */
using AutoMapper;
using BLL.DTO.Landlords;
using BLL.Interfaces;
using DAL.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Inspection;
using Web.Models.API.Landlords;
using Web.Models.API.Meter;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class LandlordController : ControllerBase
    {
        private readonly ILandlordService _landlordService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Supplies the WrongData body returned when model validation fails.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new();

        public LandlordController(ILandlordService landlordService, IMapper mapper)
        {
            _landlordService = landlordService;
            _mapper = mapper;
        }
        [Authorize]
        [HttpGet]
        [Route("GetAll")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<LandlordVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAll()
        {
            // Returns the full set the service gives back, with no paging or filtering at this
            // level.
            var allLandlordDTOs = await _landlordService.GetAll();

            var allLandlordVMs = _mapper.Map<IEnumerable<LandlordVM>>(allLandlordDTOs);

            return Ok(allLandlordVMs);
        }
        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(LandlordVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetByID(int id)
        {
            // The route string is GetById even though the method is named GetByID; clients address
            // the route, so renaming the method does not change the URL.
            var landlordDTO = await _landlordService.GetById(id);

            var landlordVM = _mapper.Map<LandlordVM>(landlordDTO);

            return Ok(landlordVM);
        }
        /// <summary>
        /// Returns a bare 200 with no body on success, so callers get neither the new landlord nor
        /// its id.
        /// </summary>
        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create(LandlordCreateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var newLandlordDTO = _mapper.Map<LandlordCreateDTO>(item);

            await _landlordService.Create(newLandlordDTO);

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
        public async Task<IActionResult> Update(LandlordUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            // The mapped DTO carries the landlord's id from the request body, which tells the
            // service which record to change.
            var updatedItem = _mapper.Map<LandlordUpdateDTO>(item);

            await _landlordService.Update(updatedItem);

            return Ok();
        }

        /// <summary>
        /// The requested state is passed through as given, so the same endpoint serves both
        /// blocked=true and blocked=false. Both values come from the query string, as in PUT
        /// api/Landlord/Block?id=7&amp;blocked=true.
        /// </summary>
        [Authorize(Roles = "Admin, Employee")]
        [HttpPut]
        [Route("Block")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Block(int id, bool blocked)
        {
            await _landlordService.Block(id, blocked);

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
            // With only an int id bound, the check fails only for an unparsable value such as
            // ?id=abc; a missing id binds as 0 and reaches the service.
            if(!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            await _landlordService.Delete(id);

            return Ok();
        }
    }
}

/*
 * Exposes flat records over HTTP under api/Flat. Each read action awaits one IFlatService query,
 * maps the returned DTOs to FlatVM or FlatContractVM view models with AutoMapper and returns them
 * as JSON with status 200. Write actions run the other way: they validate the bound model, map the
 * view model to a create or update DTO, pass it to the service and answer with an empty 200. Reads
 * need any signed-in user, while writes are limited to the Admin and Employee roles. The
 * controller keeps no state of its own beyond its injected service, its mapper and an ErrorHelper
 * for 400 bodies.
 */
using AutoMapper;
using BLL.DTO.Flats;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Models.API.Flats;

namespace Web.Controllers.API
{
    /// <summary>
    /// Under [ApiController], the simple int parameters of the actions below are bound from the
    /// query string, so a call looks like api/Flat/GetById?id=5, while the view-model parameters of
    /// Create and Update are read from the JSON body.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class FlatController : ControllerBase
    {
        private readonly IFlatService _flatService;
        private readonly IMapper _mapper;
        /// <summary>
        /// The ErrorHelper is built with each controller instance rather than injected, and its
        /// WrongData value is the body of every 400 that the actions below return themselves.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new ErrorHelper();

        public FlatController(IFlatService flatService, IMapper mapper)
        {
            _flatService = flatService;
            _mapper = mapper;
        }

        [Authorize]
        [HttpGet]
        [Route("GetAll")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<FlatVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAll()
        {
            var allFlatDTOs = await _flatService.GetAll();
            // The whole sequence is mapped in one call, so an empty list from the service becomes
            // an empty JSON array rather than an error.
            var allFlatVMs = _mapper.Map<IEnumerable<FlatVM>>(allFlatDTOs);
            return Ok(allFlatVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllByLandlordId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<FlatVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByLandlordId(int landlordId)
        {
            var allFlatDTOs = await _flatService.GetAllByLandlordId(landlordId);
            var allFlatVMs = _mapper.Map<IEnumerable<FlatVM>>(allFlatDTOs);
            return Ok(allFlatVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllWithActualContractByLandlordId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<FlatContractVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllWithActualContractByLandlordId(int landlordId)
        {
            // This action differs from GetAllByLandlordId in two ways: it calls the service's
            // contract query, and it maps to FlatContractVM. The response shape therefore differs
            // from the plain flat list even for the same landlordId.
            var allFlatDTOs = await _flatService.GetAllWithContractByLandlordId(landlordId);
            var allFlatVMs = _mapper.Map<IEnumerable<FlatContractVM>>(allFlatDTOs);
            return Ok(allFlatVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllEmployeeId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<FlatVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllEmployeeId(int employeeId)
        {
            // The route is GetAllEmployeeId, with no By, so clients must call
            // api/Flat/GetAllEmployeeId?employeeId=3 and not a ByEmployeeId path.
            var allFlatDTOs = await _flatService.GetAllByEmployeeId(employeeId);
            var allFlatVMs = _mapper.Map<IEnumerable<FlatVM>>(allFlatDTOs);
            return Ok(allFlatVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllByTenantId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<FlatVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByTenantId(int tenantId)
        {
            // A tenantId that matches no flats is not treated as an error here, and whatever
            // sequence the service returns is mapped and sent with status 200.
            var allFlatDTOs = await _flatService.GetAllByTenantId(tenantId);
            var allFlatVMs = _mapper.Map<IEnumerable<FlatVM>>(allFlatDTOs);
            return Ok(allFlatVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllWithActualContract")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<FlatContractVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllWithActualContract()
        {
            // This is the unfiltered counterpart of GetAllWithActualContractByLandlordId, and it
            // returns the same FlatContractVM shape for every flat the service yields.
            var allFlatDTOs = await _flatService.GetAllWithContract();
            var allFlatVMs = _mapper.Map<IEnumerable<FlatContractVM>>(allFlatDTOs);
            return Ok(allFlatVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(FlatVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetById(int id)
        {
            var flatDTO = await _flatService.GetById(id);
            // Whatever the service returns for the id is mapped and sent as is, because the
            // controller does no existence check of its own.
            var flatVM = _mapper.Map<FlatVM>(flatDTO);
            return Ok(flatVM);
        }

        /// <summary>
        /// The Roles string names two roles separated by a comma, so a user in either Admin or
        /// Employee passes, and any other signed-in user is refused.
        /// </summary>
        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create(FlatCreateVM item)
        {
            if (!ModelState.IsValid)
            {
                // A failed validation returns only the generic WrongData body and no field-level
                // errors, so the client learns that the input was rejected but not which field
                // caused it.
                return BadRequest(_errorHelper.WrongData);
            }

            // Mapping comes after validation, so the service never receives a DTO built from a
            // rejected model.
            var newFlatDTO = _mapper.Map<FlatCreateDTO>(item);
            await _flatService.Create(newFlatDTO);

            // The response is an empty 200 with no identifier of the new flat, so a client that
            // needs the flat must query for it again.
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

            // The controller does not check that a flat with this id exists, and any such handling
            // lies with the service.
            await _flatService.Delete(id);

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
        public async Task<IActionResult> Update(FlatUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            // The whole update view model is mapped to FlatUpdateDTO, and the service receives it
            // only after validation has passed.
            var updatedItem = _mapper.Map<FlatUpdateDTO>(item);
            await _flatService.Update(updatedItem);

            return Ok();
        }
    }
}

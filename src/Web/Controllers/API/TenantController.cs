/*
 * Serves tenant records under api/Tenant, passing each request to the tenant service and
 * converting between view models and DTOs with AutoMapper. Listing and lookup need only a
 * signed-in user, while create, update, block and delete need the Admin or Employee role. Unlike
 * the rental-contract endpoints, create and update take no files, so their models are bound from
 * the JSON body rather than from a form. Every 400 returned here carries the same WrongData
 * payload.
 */
using BLL.DTO.Tenant;
using BLL.Interfaces;
using BLL.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Tenants;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class TenantController : ControllerBase
    {
        private readonly ITenantService _tenantService;
        private readonly AutoMapper.IMapper _mapper;

        private readonly ErrorHelper _errorHelper = new();

        public TenantController(ITenantService tenantService, AutoMapper.IMapper mapper)
        {
            _tenantService = tenantService;
            _mapper = mapper;
        }

        [Authorize]
        [HttpGet]
        [Route("GetAll")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<TenantVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAll()
        {
            // Returns every tenant with no paging or filtering, and the collection is mapped to
            // view models in a single call.
            IEnumerable<TenantDTO> allTenantDTOs = await _tenantService.GetAll();
            IEnumerable<TenantVM> allTenantVMs = _mapper.Map<IEnumerable<TenantVM>>(allTenantDTOs);

            return Ok(allTenantVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(TenantVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetByID(int id)
        {
            // The id is read from the query string, since the route template has no placeholder
            // for it.
            TenantDTO tenantDTO = await _tenantService.GetById(id);
            TenantVM tenantVM = _mapper.Map<TenantVM>(tenantDTO);

            return Ok(tenantVM);
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create(TenantCreateVM item)
        {
            // A body that fails binding or validation stops here, so the service never receives
            // it.
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            TenantCreateDTO tenantDTO = _mapper.Map<TenantCreateDTO>(item);
            // The response is an empty 200, so the client gets no id for the created tenant.
            await _tenantService.Create(tenantDTO);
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
        public async Task<IActionResult> Update(TenantUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }
            
            // The tenant to change is whichever id the mapped DTO carries over from the request
            // body.
            TenantUpdateDTO updatedItem = _mapper.Map<TenantUpdateDTO>(item);
            await _tenantService.Update(updatedItem);
            return Ok();
        }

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
            // Both id and blocked come from the query string and are passed to the service as they
            // are.
            await _tenantService.Block(id, blocked);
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
            // An id that cannot be parsed as an int fails binding and returns 400 before the
            // service is called.
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            await _tenantService.Delete(id);

            return Ok();
        }
    }
}

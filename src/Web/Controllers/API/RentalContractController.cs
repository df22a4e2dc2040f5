/*
 * Exposes rental contracts over HTTP under api/RentalContract, turning each request into a call on
 * the contract service and using AutoMapper to convert between view models and DTOs. Reads are
 * open to any signed-in user, while create, update and delete need the Admin or Employee role.
 * Attached files are kept through the file service, keyed by the contract id and the
 * "/rental-contracts/" folder name. Every action that touches files passes that same pair, so
 * saved files can be found again.
 */
using BLL.DTO.RentalContract;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.RentalContracts;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class RentalContractController : ControllerBase
    {
        private readonly IRentalContractService _rentalContractService;
        private readonly IFileService _fileService;
        private readonly AutoMapper.IMapper _mapper;

        /// <summary>
        /// Holds the error payload that every 400 from this controller returns, through its
        /// WrongData value.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new();

        public RentalContractController(IRentalContractService rentalContractService, AutoMapper.IMapper mapper, IFileService fileService)
        {
            _rentalContractService = rentalContractService;
            _fileService = fileService;
            _mapper = mapper;
        }

        [Authorize]
        [HttpGet]
        [Route("GetAllByFlatId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<RentalContractVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByFlatId(int flatId)
        {
            // flatId is read from the query string, and the whole list is mapped in one call, so
            // an empty result comes back as an empty JSON array.
            IEnumerable<RentalContractDTO> allRentalContractDTOs = await _rentalContractService.GetAllByFlatId(flatId);
            IEnumerable<RentalContractVM> allRentalContractVMs = _mapper.Map<IEnumerable<RentalContractVM>>(allRentalContractDTOs);

            return Ok(allRentalContractVMs);
        }

        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(RentalContractVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetById(int id)
        {
            RentalContractDTO rentalContractDTO = await _rentalContractService.GetById(id);
            RentalContractVM rentalContractVM = _mapper.Map<RentalContractVM>(rentalContractDTO);

            // File names are not part of the DTO, so they are filled in here from storage, using
            // the same id and folder name that Create and Update save under.
            rentalContractVM.FileNames = _fileService.GetFileNames(rentalContractVM.Id, "/rental-contracts/");

            return Ok(rentalContractVM);
        }

        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create([FromForm]RentalContractCreateVM item)
        {
            // Binding covers the form fields and the uploaded files together, and a failure there
            // ends the request with 400 before anything is written.
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            RentalContractCreateDTO newRentalContractDTO = _mapper.Map<RentalContractCreateDTO>(item);
            // The contract must be created first because the service returns the new id, and the
            // files below are stored under that id.
            int newId = await _rentalContractService.Create(newRentalContractDTO);

            await _fileService.SaveFilesAsync(item.Files, "/rental-contracts/", newId);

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

            await _rentalContractService.Delete(id);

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
        public async Task<IActionResult> Update([FromForm] RentalContractUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            RentalContractUpdateDTO updatedItem = _mapper.Map<RentalContractUpdateDTO>(item);
            // The update reaches the service before any new files are saved, and those files are
            // keyed by the mapped DTO's id, so the id in the form decides which folder receives
            // them.
            await _rentalContractService.Update(updatedItem);
            
            await _fileService.SaveFilesAsync(item.Files, "/rental-contracts/", updatedItem.Id);

            return Ok();
        }
    }
}

/*
 * Serves invoices over HTTP by mapping between API view models and BLL DTOs and delegating to
 * IInvoiceService. IFileService keeps each invoice's attached files in an /invoices/ folder keyed
 * by the invoice id. Reads are open to any signed-in user, while Create, Update and Delete need
 * the Admin or Employee role. Create and Update both write the record first and then save the
 * uploaded files under that record's id. GetById reads the names of those files back into the view
 * model.
 */
using AutoMapper;
using BLL.DTO.Invoices;
using BLL.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Inspection;
using Web.Models.API.Invoices;

namespace Web.Controllers.API
{
    [ApiController]
    [Route("api/[controller]")]
    public class InvoiceController : ControllerBase
    {
        private readonly IInvoiceService _invoiceService;
        private readonly IFileService _fileService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Supplies the WrongData body returned whenever model validation fails.
        /// </summary>
        private readonly ErrorHelper _errorHelper = new();

        public InvoiceController(IInvoiceService invoiceService, IMapper mapper, IFileService fileService)
        {
            _invoiceService = invoiceService;
            _fileService = fileService;
            _mapper = mapper;
        }
        /// <summary>
        /// A bare Authorize admits any authenticated user, whatever their role; flatId comes from
        /// the query string, e.g. GET api/Invoice/GetAllByFlatId?flatId=5.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetAllByFlatId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<InvoiceVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByFlatId(int flatId)
        {
            var allInvoiceDTOs = await _invoiceService.GetAllByFlatId(flatId);

            var allInvoiceVMs = _mapper.Map<IEnumerable<InvoiceVM>>(allInvoiceDTOs);

            return Ok(allInvoiceVMs);
        }
        /// <summary>
        /// Same shape as GetAllByFlatId but filtered by landlordId from the query string, e.g.
        /// ?landlordId=3; this action does not fill FileNames.
        /// </summary>
        [Authorize]
        [HttpGet]
        [Route("GetAllByLandlordId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(IEnumerable<InvoiceVM>), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetAllByLandlordId(int landlordId)
        {
            var allInvoiceDTOs = await _invoiceService.GetAllByLandlordId(landlordId);

            var allInvoiceVMs = _mapper.Map<IEnumerable<InvoiceVM>>(allInvoiceDTOs);

            return Ok(allInvoiceVMs);
        }
        [Authorize]
        [HttpGet]
        [Route("GetById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(InvoiceVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> GetById(int id)
        {
            var invoiceDTO = await _invoiceService.GetById(id);

            var invoiceVM = _mapper.Map<InvoiceVM>(invoiceDTO);
            // File names are not part of the DTO mapping; they are read from the file store using
            // the same id and folder that Create and Update save to.
            invoiceVM.FileNames = _fileService.GetFileNames(invoiceVM.Id, "/invoices/");
            
            return Ok(invoiceVM);
        }
        /// <summary>
        /// The model binds from a form so that uploaded files arrive in item.Files alongside the
        /// other fields.
        /// </summary>
        [Authorize(Roles = "Admin, Employee")]
        [HttpPost]
        [Route("Create")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> Create([FromForm]InvoiceCreateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var newInvoiceDTO = _mapper.Map<InvoiceCreateDTO>(item);

            // The new id names the folder the uploads go into, so creation has to finish before
            // SaveFilesAsync runs.
            var newId = await _invoiceService.Create(newInvoiceDTO);
            await _fileService.SaveFilesAsync(item.Files, "/invoices/", newId);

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
            // With only an int id bound, the model is invalid only when the value cannot be
            // parsed, e.g. ?id=abc; a missing id binds as 0 and passes.
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            await _invoiceService.Delete(id);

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
        public async Task<IActionResult> Update([FromForm]InvoiceUpdateVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var updatedItem = _mapper.Map<InvoiceUpdateDTO>(item);

            await _invoiceService.Update(updatedItem);
            
            // Keyed by the id from the incoming form, which is the invoice just updated, so the
            // uploads are filed under that invoice.
            await _fileService.SaveFilesAsync(item.Files, "/invoices/", item.Id);

            return Ok();
        }
    }

}

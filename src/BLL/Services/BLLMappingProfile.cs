/*
 * AutoMapper profile with every entity-to-DTO and DTO-to-entity map the services use.
 * EntityService maps reads from entity to DTO, and maps create and update inputs onto entities. A
 * service call whose type pair has no map here fails at runtime. The maps pair members by name, so
 * renaming a member on one side stops it from being copied.
 */
using AutoMapper;
using BLL.DTO.Employees;
using BLL.DTO.Expenses;
using BLL.DTO.Flats;
using BLL.DTO.Inspection;
using BLL.DTO.Invoices;
using BLL.DTO.Landlords;
using BLL.DTO.Meter;
using BLL.DTO.RentalContract;
using BLL.DTO.Tenant;
using BLL.DTO.Users;
using DAL.Entities;

namespace BLL.Services;

public class BLLMappingProfile : Profile
{
    public BLLMappingProfile()
    {
        // One User entity feeds four read shapes; the DTO chosen decides which extra members, such
        // as Position or AccountNumber, are filled.
        CreateMap<User, UserDTO>();
        CreateMap<User, TenantDTO>();
        CreateMap<User, LandlordDTO>();
        CreateMap<User, EmployeeDTO>();
        // Create and update inputs map onto the same User entity; RoleUserService then sets Role
        // and hashes the password after mapping.
        CreateMap<TenantCreateDTO, User>();
        CreateMap<TenantUpdateDTO, User>();
        CreateMap<LandlordCreateDTO, User>();
        CreateMap<LandlordUpdateDTO, User>();
        CreateMap<UserUpdateDTO, User>();

        CreateMap<Flat, FlatDTO>();
        CreateMap<FlatCreateDTO, Flat>();
        // Kept apart from the create map because UpdateEntity maps by the input's runtime type.
        CreateMap<FlatUpdateDTO, Flat>();

        // RentalContractDTO's nested Tenant and Employee reuse the User-to-TenantDTO and
        // User-to-EmployeeDTO maps above.
        CreateMap<RentalContract, RentalContractDTO>();
        CreateMap<RentalContractCreateDTO, RentalContract>();
        CreateMap<RentalContractUpdateDTO, RentalContract>();

        CreateMap<Expenses, ExpensesDTO>();
        CreateMap<ExpensesCreateDTO, Expenses>();
        CreateMap<ExpensesUpdateDTO, Expenses>();

        CreateMap<Invoice, InvoiceDTO>();
        CreateMap<InvoiceCreateDTO, Invoice>();
        CreateMap<InvoiceUpdateDTO, Invoice>();

        // Inspections have no update map because InspectionService has no Update method.
        CreateMap<Inspection, InspectionDTO>();
        CreateMap<InspectionCreateDTO, Inspection>();

        CreateMap<Meter, MeterDTO>();
        CreateMap<MeterCreateDTO, Meter>();
        CreateMap<MeterUpdateDTO, Meter>();
    }
}

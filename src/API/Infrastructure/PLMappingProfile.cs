/*
 * Converts between the API's view models and the business layer's DTOs with AutoMapper, in both
 * directions, for each kind of record. Outgoing maps (DTO to VM) turn DateTime members into the
 * value TimeConverter.DateTimeToUnixSeconds returns. Incoming maps (VM to DTO) turn the view
 * model's time values back with the UnixSecondsToDateTime extension. Every map ends with
 * ForAllMembers(AllowNull), so a null source member stays null in the destination. All maps are
 * registered together when the profile is constructed, and each map works in one direction only.
 */
using AutoMapper;
using Common.Time;
using Web.Models.API.Documents;
using Web.Models.API.Employees;
using Web.Models.API.Tenants;
using BLL.DTO.Documents;
using BLL.DTO.Employees;
using BLL.DTO.Tenant;
using Web.Models.API.Landlords;
using BLL.DTO.Landlords;
using Web.Models.API.Flats;
using BLL.DTO.Flats;
using Web.Models.API.Agreements;
using BLL.DTO.Agreements;
using Web.Models.API.Equipments;
using BLL.DTO.Equipment;
using Web.Models.API.Inspection;
using BLL.DTO.Inspection;
using Web.Models.API.Meter;
using BLL.DTO.Meter;
using Web.Models.API.RentalContracts;
using BLL.DTO.RentalContract;
using RentalContractDTO = BLL.DTO.RentalContract.RentalContractDTO;
using Web.Models.API.Expenses;
using BLL.DTO.Expenses;
using Web.Models.API.Invoices;
using BLL.DTO.Invoices;
using Web.Models.API.Users;
using BLL.DTO.Users;


namespace API.Infrastructure
{
    /// <summary>
    /// An AutoMapper Profile, so its maps count only once the profile is added to a mapper
    /// configuration, and every lookup is by exact source and destination type pair.
    /// </summary>
    public class PLMappingProfile : Profile
    {

        /// <summary>
        /// All maps are declared in the constructor because AutoMapper reads a profile's maps when
        /// it builds the configuration from the constructed profile. No map calls ReverseMap, so
        /// mapping in the opposite direction of any pair here has no map and fails when Map is
        /// called.
        /// </summary>
        public PLMappingProfile()
        {
            // Document
            CreateMap<DocumentDTO, DocumentVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForAllMembers(s => s.AllowNull());
            // Members are copied by matching names only, with no time conversion, so any time
            // value on DocumentCreateVM must already have the type DocumentCreateDTO expects.
            CreateMap<DocumentCreateVM, DocumentCreateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // Employee
            CreateMap<EmployeeDTO, EmployeeVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.UpdateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.UpdateTime)))
                .ForAllMembers(s => s.AllowNull());
            // PasswordHash receives the Password string exactly as sent, because the map applies
            // no hashing. Every other member is copied by name.
            CreateMap<EmployeeCreateVM, EmployeeCreateDTO>()
                .ForMember(dest => dest.PasswordHash, opt => opt.MapFrom(s => s.Password))
                .ForAllMembers(s => s.AllowNull());
            // This is a plain name-to-name copy. AllowNull keeps unset members null rather than
            // letting AutoMapper substitute a default such as an empty collection.
            CreateMap<EmployeeUpdateVM, EmployeeUpdateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // =================================================================

            // Tenant
            CreateMap<TenantDTO, TenantVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.UpdateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.UpdateTime)))
                .ForAllMembers(s => s.AllowNull());
            // This works the same way as the employee create map: Password is copied unchanged
            // into PasswordHash.
            CreateMap<TenantCreateVM, TenantCreateDTO>()
                .ForMember(dest => dest.PasswordHash, opt => opt.MapFrom(s => s.Password))
                .ForAllMembers(s => s.AllowNull());

            // This copies members by name, with no time conversion and no password renaming.
            CreateMap<TenantUpdateVM, TenantUpdateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // Landlord
            CreateMap<LandlordDTO, LandlordVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.UpdateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.UpdateTime)))
                .ForAllMembers(s => s.AllowNull());
            // This is the third create map to put the raw Password into PasswordHash, with the
            // same effect as for employees and tenants.
            CreateMap<LandlordCreateVM, LandlordCreateDTO>()
                .ForMember(dest => dest.PasswordHash, opt => opt.MapFrom(s => s.Password))
                .ForAllMembers(s => s.AllowNull());

            // This copies members by name only.
            CreateMap<LandlordUpdateVM, LandlordUpdateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // Flat
            CreateMap<FlatDTO, FlatVM>()
                .ForMember(s => s.YearBuilt, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.YearBuilt)))
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.UpdateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.UpdateTime)))
                .ForAllMembers(s => s.AllowNull());
            // YearBuilt is the only converted member. The incoming value is passed through
            // UnixSecondsToDateTime, which reverses the DateTimeToUnixSeconds conversion that
            // FlatDTO to FlatVM applies.
            CreateMap<FlatCreateVM, FlatCreateDTO>()
                .ForMember(s => s.YearBuilt, dest => dest.MapFrom(r => r.YearBuilt.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // This matches the flat create map: YearBuilt is converted back, and everything else
            // is copied by name.
            CreateMap<FlatUpdateVM, FlatUpdateDTO>()
                .ForMember(s => s.YearBuilt, dest => dest.MapFrom(r => r.YearBuilt.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // Flat Contract 
            CreateMap<FlatContractDTO, FlatContractVM>()
                .ForMember(x => x.Flat, dest => dest.MapFrom(r => r.Flat))
                .ForMember(x => x.ActualContract, dest => dest.MapFrom(r => r.ActualContract))
                .ForAllMembers(s => s.AllowNull());

            // Agreement
            CreateMap<AgreementDTO, AgreementVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.StartDate)))
                .ForMember(s => s.EndDate, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.EndDate)))
                .ForAllMembers(s => s.AllowNull());

            // StartDate and EndDate are each converted separately. AgreementVM turns them into
            // seconds on the way out, so a client can send back the same values it received.
            CreateMap<AgreementUpdateVM, AgreementUpdateDTO>()
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => r.StartDate.UnixSecondsToDateTime()))
                .ForMember(s => s.EndDate, dest => dest.MapFrom(r => r.EndDate.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());
            // This performs the same date conversion as the update map. Each date is handled on
            // its own, and no StartDate-before-EndDate rule is checked here.
            CreateMap<AgreementCreateVM, AgreementCreateDTO>()
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => r.StartDate.UnixSecondsToDateTime()))
                .ForMember(s => s.EndDate, dest => dest.MapFrom(r => r.EndDate.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // Equipment
            CreateMap<EquipmentDTO, EquipmentVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForAllMembers(s => s.AllowNull());

            // There is no time member to convert, so this is a pure name copy.
            CreateMap<EquipmentCreateVM, EquipmentCreateDTO>()
                .ForAllMembers(s => s.AllowNull());
            // This is a pure name copy.
            CreateMap<EquipmentUpdateVM, EquipmentUpdateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // Inspection
            CreateMap<InspectionDTO, InspectionVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForAllMembers(s => s.AllowNull());

            // This is a pure name copy. InspectionDTO to InspectionVM converts only CreateTime on
            // the way back out.
            CreateMap<InspectionCreateVM, InspectionCreateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // Meter
            CreateMap<MeterDTO, MeterVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForAllMembers(s => s.AllowNull());
            // This is a pure name copy.
            CreateMap<MeterCreateVM, MeterCreateDTO>()
                .ForAllMembers(s => s.AllowNull());
            // This is a pure name copy.
            CreateMap<MeterUpdateVM, MeterUpdateDTO>()
                .ForAllMembers(s => s.AllowNull());

            // RentalContract
            CreateMap<RentalContractDTO, RentalContractVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.StartDate)))
                .ForMember(s => s.EndDate, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.EndDate)))
                .ForAllMembers(s => s.AllowNull());

            // This uses the same StartDate and EndDate conversion pattern as the agreement maps.
            CreateMap<RentalContractUpdateVM, RentalContractUpdateDTO>()
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => r.StartDate.UnixSecondsToDateTime()))
                .ForMember(s => s.EndDate, dest => dest.MapFrom(r => r.EndDate.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // The dates are converted from incoming values, and other members are copied by name.
            CreateMap<RentalContractCreateVM, RentalContractCreateDTO>()
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => r.StartDate.UnixSecondsToDateTime()))
                .ForMember(s => s.EndDate, dest => dest.MapFrom(r => r.EndDate.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // Expenses
            CreateMap<ExpensesDTO, ExpensesVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.UpdateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.UpdateTime)))
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.StartDate)))
                .ForAllMembers(s => s.AllowNull());

            // Only StartDate is converted here. CreateTime and UpdateTime, which ExpensesDTO to
            // ExpensesVM converts, are not set from this view model.
            CreateMap<ExpensesCreateVM, ExpensesCreateDTO>()
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => r.StartDate.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // This uses the same single StartDate conversion as the expenses create map.
            CreateMap<ExpensesUpdateVM, ExpensesUpdateDTO>()
                .ForMember(s => s.StartDate, dest => dest.MapFrom(r => r.StartDate.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // Invoice
            CreateMap<InvoiceDTO, InvoiceVM>()
                .ForMember(s => s.CreateTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.CreateTime)))
                .ForMember(s => s.EndTime, dest => dest.MapFrom(r => TimeConverter.DateTimeToUnixSeconds(r.EndTime)))
                .ForAllMembers(s => s.AllowNull());

            // EndTime is converted with UnixSecondsToDateTime, which reverses InvoiceDTO to
            // InvoiceVM and its conversion of EndTime to seconds.
            CreateMap<InvoiceCreateVM, InvoiceCreateDTO>()
                .ForMember(s => s.EndTime, dest => dest.MapFrom(r => r.EndTime.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // This uses the same EndTime conversion as the invoice create map.
            CreateMap<InvoiceUpdateVM, InvoiceUpdateDTO>()
                .ForMember(s => s.EndTime, dest => dest.MapFrom(r => r.EndTime.UnixSecondsToDateTime()))
                .ForAllMembers(s => s.AllowNull());

            // ApplicationUser
            CreateMap<UserDTO, UserVM>()
                .ForAllMembers(s => s.AllowNull());

            // The lower-case newPassword is mapped by hand onto Password, because the differing
            // names would not be matched by convention. Nothing is hashed here.
            CreateMap<UserUpdateVM, UserUpdateDTO>()
                .ForMember(s => s.Password, dest => dest.MapFrom(r => r.newPassword))
                .ForAllMembers(s => s.AllowNull());

        }
    }
}

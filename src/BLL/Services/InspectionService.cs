/*
 * Inspection service: lists a flat's inspections and creates new ones through EntityService, which
 * also provides GetById and Delete.
 */
using AutoMapper;
using BLL.DTO.Inspection;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace BLL.Services;

public class InspectionService : EntityService<Inspection, InspectionDTO>, IInspectionService
{
    public InspectionService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
        : base(contextFactory, mapper)
    {
    }

    public Task<IEnumerable<InspectionDTO>> GetAllByFlatId(int flatId) => GetAll(i => i.FlatId == flatId);

    /// <summary>
    /// The mapped entity gets its CreateTime and UpdateTime from CreateEntity; nothing else is
    /// added.
    /// </summary>
    public Task<int> Create(InspectionCreateDTO item) => CreateEntity(item);
}

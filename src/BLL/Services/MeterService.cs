/*
 * Meter service: lists a flat's meter records and creates and updates them through EntityService.
 */
using AutoMapper;
using BLL.DTO.Meter;
using BLL.Interfaces;
using DAL;
using DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace BLL.Services;

public class MeterService : EntityService<Meter, MeterDTO>, IMeterService
{
    public MeterService(IDbContextFactory<AppDbContext> contextFactory, IMapper mapper)
        : base(contextFactory, mapper)
    {
    }

    public Task<IEnumerable<MeterDTO>> GetAllByFlatId(int flatId) => GetAll(m => m.FlatId == flatId);

    public Task<int> Create(MeterCreateDTO item) => CreateEntity(item);

    /// <summary>
    /// Every mapped member of MeterUpdateDTO overwrites the stored reading; UpdateEntity then sets
    /// UpdateTime.
    /// </summary>
    public Task Update(MeterUpdateDTO item) => UpdateEntity(item.Id, item);
}

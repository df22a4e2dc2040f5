/*
 * EF Core context with one set for each entity type the services query. OnModelCreating wires the
 * relationships that User takes part in.
 */
using DAL.Entities;
using Microsoft.EntityFrameworkCore;

namespace DAL;

public class AppDbContext : DbContext
{
    public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
    {
    }

    /// <summary>
    /// Each property calls Set&lt;T&gt;() instead of storing a DbSet field.
    /// </summary>
    public DbSet<User> Users => Set<User>();
    public DbSet<Flat> Flats => Set<Flat>();
    public DbSet<RentalContract> RentalContracts => Set<RentalContract>();
    public DbSet<Expenses> Expenses => Set<Expenses>();
    public DbSet<Invoice> Invoices => Set<Invoice>();
    public DbSet<Inspection> Inspections => Set<Inspection>();
    public DbSet<Meter> Meters => Set<Meter>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Removing a landlord sets its flats' landlord link to null instead of deleting them.
        // WithMany() without an argument gives User no collection of flats.
        modelBuilder.Entity<Flat>().HasOne(f => f.Landlord).WithMany().OnDelete(DeleteBehavior.SetNull);
        // Tenant and Employee both point at User. Each relationship is tied to its own foreign
        // key, and User gets no inverse collection.
        modelBuilder.Entity<RentalContract>().HasOne(c => c.Tenant).WithMany().HasForeignKey(c => c.TenantId);
        modelBuilder.Entity<RentalContract>().HasOne(c => c.Employee).WithMany().HasForeignKey(c => c.EmployeeId);
    }
}

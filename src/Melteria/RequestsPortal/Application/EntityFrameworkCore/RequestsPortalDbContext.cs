using Melteria.RequestsPortal.Requests;
using Microsoft.EntityFrameworkCore;

namespace Melteria.RequestsPortal.EntityFrameworkCore;

public class RequestsPortalDbContext(DbContextOptions<RequestsPortalDbContext> options) : DbContext(options)
{
    public DbSet<Request> Requests => Set<Request>();
}

using Microsoft.EntityFrameworkCore;

namespace Melteria.RequestsPortal.EntityFrameworkCore;

public class RequestsPortalDbContext(DbContextOptions<RequestsPortalDbContext> options) : DbContext(options)
{
}

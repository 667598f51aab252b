/*
 * EF Core context of the requests portal, with tickets plus approval requests and their
 * extensions, documents and audit entries, each in its own set.
 */
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Requests;
using Microsoft.EntityFrameworkCore;

namespace Melteria.RequestsPortal.EntityFrameworkCore;

public class RequestsPortalDbContext(DbContextOptions<RequestsPortalDbContext> options) : DbContext(options)
{
    /// <summary>
    /// Handlers, attachments and entries are owned types, so they are stored and loaded as part of
    /// a request.
    /// </summary>
    public DbSet<Request> Requests => Set<Request>();
    public DbSet<ApprovalRequest> ApprovalRequests => Set<ApprovalRequest>();
    public DbSet<ApprovalRequestExtension> ApprovalRequestExtensions => Set<ApprovalRequestExtension>();
    public DbSet<ApprovalRequestDocument> ApprovalRequestDocuments => Set<ApprovalRequestDocument>();
    public DbSet<ApprovalRequestAuditLog> ApprovalRequestAuditLogs => Set<ApprovalRequestAuditLog>();
}

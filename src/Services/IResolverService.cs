using Valrabex.LicenseCheck.Apis;
using Microsoft.Extensions.DependencyInjection;

namespace Valrabex.Services;

/// <summary>
/// Quota work runs in steps: reserve, then commit per resource or roll back the whole reservation,
/// both keyed by a token string rather than the tenant code.
/// </summary>
public interface IResolverService
{
    Task<TenantMongoReply> GetMongoAsync(string tenant);
    Task<TenantStorageReply> GetStorageAsync(string tenant);
    Task<TenantIamReply> GetIamAsync(string tenant);

    /// <summary>
    ///     Reserves extra resource quota for <paramref name="tenantCode" />.
    /// </summary>
    Task<TenantReserveQuotaReply> ReserveQuotaAsync(string tenantCode,
        IEnumerable<ReserveResource> resources, string? idempotencyKey = null);

    /// <summary>
    ///     Commits a reservation for <paramref name="resource" />.
    /// </summary>
    Task<TenantBaseReply> CommitQuotaAsync(string token, ReserveResource resource);

    /// <summary>
    ///     Cancels a reservation.
    /// </summary>
    Task<TenantBaseReply> RollbackQuotaAsync(string token);
}

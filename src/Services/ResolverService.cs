using Valrabex.LicenseCheck.Apis;
using TenantClient = Valrabex.LicenseCheck.Apis.Tenant.TenantClient;

namespace Valrabex.Services;

/// <summary>
/// Lookups turn any non-"T" reply into null; quota calls pass the reply through unchanged.
/// </summary>
public class ResolverService(TenantClient client) : IResolverService
{
  /// <summary>
  /// Returns the MongoDB connection information provisioned for the given tenant.
  /// </summary>
  /// <param name="tenant"></param>
  /// <returns>Null when the tenant has no valid provisioning record.</returns>
  public async Task<TenantMongoReply?> GetMongoAsync(string tenant)
  {
    var result = await client.MongoAsync(new TenantMongoRequest { TenantCode = tenant });
    // Only a "T" status is returned; every other status becomes null, the same as a missing
    // record.
    if (result.Status == "T")
      return result;
    return null;
  }

  /// <summary>
  /// Returns the S3 connection information provisioned for the given tenant.
  /// </summary>
  /// <param name="tenant"></param>
  /// <returns>Null when the tenant has no valid provisioning record.</returns>
  public async Task<TenantStorageReply?> GetStorageAsync(string tenant)
  {
    var result = await client.StorageAsync(new TenantStorageRequest { TenantCode = tenant });
    if (result.Status == "T")
      return result;
    return null;
  }

  /// <summary>
  /// Returns the Keycloak connection information provisioned for the given tenant.
  /// </summary>
  /// <param name="tenant"></param>
  /// <returns>Null when the tenant has no valid provisioning record.</returns>
  public async Task<TenantIamReply?> GetIamAsync(string tenant)
  {
    var result = await client.IamAsync(new TenantIamRequest { TenantCode = tenant });
    if (result.Status == "T")
      return result;
    return null;
  }

  /// <summary>
  /// Reserves license/quota capacity for one or more resources. The returned
  /// token is committed once the action succeeds, or rolled back if it fails.
  /// </summary>
  /// <param name="tenantCode">Target tenant.</param>
  /// <param name="resources">Resources and amounts to reserve.</param>
  /// <param name="idempotencyKey">Optional caller supplied deduplication key.</param>
  public async Task<TenantReserveQuotaReply> ReserveQuotaAsync(string tenantCode, IEnumerable<ReserveResource> resources, string? idempotencyKey = null)
  {
    var request = new TenantReserveQuotaRequest
    {
      TenantCode = tenantCode,
      IdempotencyKey = idempotencyKey ?? string.Empty
    };
    // The resources sequence is enumerated once here, into the request's own list.
    request.Resources.AddRange(resources);
    // The reply is returned whatever its status, so callers must check it before committing or
    // rolling back.
    return await client.ReserveAsync(request);
  }

  /// <summary>
  /// Commits a reservation after the protected action has succeeded.
  /// </summary>
  /// <param name="token">Token returned by <see cref="ReserveQuotaAsync"/>.</param>
  /// <param name="resource">Actual amount consumed by the action.</param>
  public async Task<TenantBaseReply> CommitQuotaAsync(string token, ReserveResource resource)
  {
    return await client.CommitAsync(new TenantCommitQuotaRequest { Token = token, Resource = resource });
  }

  /// <summary>
  /// Rolls back a reservation whose protected action failed.
  /// </summary>
  /// <param name="token">Token returned by <see cref="ReserveQuotaAsync"/>.</param>
  public async Task<TenantBaseReply> RollbackQuotaAsync(string token)
  {
    return await client.RollbackAsync(new TenantRollbackQuotaRequest { Token = token });
  }
}

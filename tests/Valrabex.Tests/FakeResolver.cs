/*
 * Implements IResolverService in memory. Each lookup returns the matching public reply field, or a
 * faulted task when Failure is set, and records the call in Lookups and LastTenant. Quota calls
 * return Reservation or a successful reply. Each quota call appends one line to Quota, in the
 * forms the tests compare: reserve, commit or rollback.
 */
using Valrabex.LicenseCheck.Apis;
using Valrabex.Services;

namespace Valrabex.Tests;

/// <summary>The tests' own resolver: the only place where a reservation is granted.</summary>
internal class FakeResolver : IResolverService {
    public TenantMongoReply? Mongo = new() { Status = "T", ConnectionString = "mongodb://127.0.0.1:27017", Database = "acme" };
    public TenantStorageReply? Storage = new() { Status = "T", IsGranted = true, Url = "http://127.0.0.1:9000", Bucket = "acme-files", Access = "key", Secret = "secret" };
    public TenantIamReply? Iam = new() { Status = "T", Realm = "acme", Client = "acme-api", Secret = "acme-secret" };
    public TenantReserveQuotaReply Reservation = new() { Success = true, Token = "token" };
    public Exception? Failure;

    public int Lookups;
    public string? LastTenant;
    public readonly List<string> Quota = [];

    private Task<T> Lookup<T>(string tenant, T? reply) {
        Lookups++;
        LastTenant = tenant;

        // A null reply is returned as it is, which the missing case relies on. A set Failure takes
        // precedence over any reply.
        return Failure is null ? Task.FromResult(reply!) : Task.FromException<T>(Failure);
    }

    public Task<TenantMongoReply> GetMongoAsync(string tenant) => Lookup(tenant, Mongo);
    public Task<TenantStorageReply> GetStorageAsync(string tenant) => Lookup(tenant, Storage);
    public Task<TenantIamReply> GetIamAsync(string tenant) => Lookup(tenant, Iam);

    public Task<TenantReserveQuotaReply> ReserveQuotaAsync(string tenantCode, IEnumerable<ReserveResource> resources, string? idempotencyKey = null) {
        // For example, tenant acme, one documents resource of amount 1 and key key-1 give reserve
        // acme documentsx1 key-1. A null key leaves a trailing space.
        Quota.Add($"reserve {tenantCode} {string.Join(",", resources.Select(resource => $"{resource.Resource}x{resource.Amount}"))} {idempotencyKey}");

        return Task.FromResult(Reservation);
    }

    public Task<TenantBaseReply> CommitQuotaAsync(string token, ReserveResource resource) {
        Quota.Add($"commit {token}");

        return Task.FromResult(new TenantBaseReply { Success = true });
    }

    public Task<TenantBaseReply> RollbackQuotaAsync(string token) {
        Quota.Add($"rollback {token}");

        return Task.FromResult(new TenantBaseReply { Success = true });
    }
}

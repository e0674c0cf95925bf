// Stand-in for the licence/tenant gRPC service tenant.Tenant: it serves the tenants' Mongo, storage and
// IAM records from a JSON file (setting "tenants", default tenants.json beside the program) and, as a
// licence server that can't be had here, refuses every licence check and quota reservation.
using System.Text.Json;
using Grpc.Core;
using Valrabex.LicenseCheck.Apis;

namespace Valrabex.LicenseServer;

public record TenantRecord(TenantMongoReply? Mongo, TenantStorageReply? Storage, TenantIamReply? Iam);

public class TenantService(IConfiguration configuration) : Tenant.TenantBase {
    private TenantRecord? Find(string tenantCode) {
        var path = Path.Combine(AppContext.BaseDirectory, configuration["tenants"] ?? "tenants.json");
        var tenants = JsonSerializer.Deserialize<Dictionary<string, TenantRecord>>(File.ReadAllText(path), JsonSerializerOptions.Web);

        return tenants?.GetValueOrDefault(tenantCode);
    }

    public override Task<TenantMongoReply> Mongo(TenantMongoRequest request, ServerCallContext context) {
        var record = Find(request.TenantCode)?.Mongo;

        return Task.FromResult(record is null ? new TenantMongoReply { Status = "F" } : new TenantMongoReply(record) { Status = "T" });
    }

    public override Task<TenantStorageReply> Storage(TenantStorageRequest request, ServerCallContext context) {
        var record = Find(request.TenantCode)?.Storage;

        return Task.FromResult(record is null ? new TenantStorageReply { Status = "F" } : new TenantStorageReply(record) { Status = "T" });
    }

    public override Task<TenantIamReply> Iam(TenantIamRequest request, ServerCallContext context) {
        var record = Find(request.TenantCode)?.Iam;

        return Task.FromResult(record is null ? new TenantIamReply { Status = "F" } : new TenantIamReply(record) { Status = "T" });
    }

    // A licence server: nothing is ever granted.
    public override Task<TenantCheckReply> Check(TenantCheckRequest request, ServerCallContext context) {
        return Task.FromResult(new TenantCheckReply { Status = "F" });
    }

    public override Task<TenantReserveQuotaReply> Reserve(TenantReserveQuotaRequest request, ServerCallContext context) {
        return Task.FromResult(new TenantReserveQuotaReply { Success = false, Exceeded = $"{request.TenantCode}:{request.Resources.FirstOrDefault()?.Resource}" });
    }

    public override Task<TenantBaseReply> Commit(TenantCommitQuotaRequest request, ServerCallContext context) {
        return Task.FromResult(new TenantBaseReply { Success = false });
    }

    public override Task<TenantBaseReply> Rollback(TenantRollbackQuotaRequest request, ServerCallContext context) {
        return Task.FromResult(new TenantBaseReply { Success = false });
    }
}

/*
 * Reserves tenant quota for endpoints carrying ResourceAttribute, then settles that reservation by
 * outcome. All attributes go out as one reservation for the tenant code, with the Idempotency-Key
 * header when present. A failed or missing reservation ends the request with a 402 JSON error;
 * otherwise the token is later committed or rolled back.
 */
using Valrabex.LicenseCheck.Apis;
using Valrabex.Services;
using Foxel.Json;
using Foxel.Models;
using Foxel.Tenants;
using Foxel.Tenants.Pipelines;

namespace Valrabex.Middlewares;

/// <summary>
/// AllowMultiple lets one class or method list several resources, each becoming its own entry in
/// the same reservation.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
public class ResourceAttribute(string resourceKey, double amount = 1) : Attribute {
    public string ResourceKey { get; } = resourceKey;
    public double Amount { get; } = amount;
}

public class ResourcePipeline : IPipeline, IMiddleware {
    private const string IdempotencyHeader = "Idempotency-Key";

    public async Task InvokeAsync(HttpContext context, RequestDelegate next) {
        var endpoint = context.GetEndpoint();

        // Endpoint metadata can include attributes placed on the class as well as on the method,
        // so all of them are reserved together.
        var checks = endpoint?.Metadata.GetOrderedMetadata<ResourceAttribute>();

        if (checks == null || !checks.Any()) {
            await next(context);

            return;
        }

        var service = context.RequestServices.GetRequiredService<IResolverService>();
        var tenant = context.RequestServices.GetRequiredService<ITenant>();

        var resources = checks.Select(attribute => new ReserveResource { Resource = attribute.ResourceKey, Amount = attribute.Amount }).ToList();

        // Only the first header value is used; without the header the key is null.
        var idempotencyKey = context.Request.Headers[IdempotencyHeader].FirstOrDefault();

        string? token = null;

        try {
            var reserveResponse = await service.ReserveQuotaAsync(tenant.TenantCode, resources, idempotencyKey);

            if (reserveResponse is null || !reserveResponse.Success) {
                await WriteQuotaExceeded(context, reserveResponse);

                return;
            }

            token = reserveResponse.Token;

            await next(context);

            // Any status of 400 or more, including error responses set by later middleware,
            // releases the reservation instead of consuming it.
            if (context.Response.StatusCode >= 400)
                await service.RollbackQuotaAsync(token);
            else
                await service.CommitQuotaAsync(token, null);
        } catch (Exception) {
            // The token is still null when the reservation call itself threw, so there is nothing
            // to roll back then.
            if (token != null) await service.RollbackQuotaAsync(token);

            throw;
        }
    }

    private static async Task WriteQuotaExceeded(HttpContext context, TenantReserveQuotaReply? reserveResponse) {
        var code = context.RequestServices.GetRequiredKeyedService<string>("service_code");

        var serializer = context.RequestServices.GetRequiredService<IJsonSerializer>();

        // Only the text after the last colon is reported, e.g. an Exceeded of "x:y" shows as y.
        var exceeded = reserveResponse?.Exceeded.Split(':').Last();

        var errorResponse = new ErrorResponse {
            Code = $"{code}-QUOTA-B-RESOURCE_EXCEEDED",
            Message = string.IsNullOrEmpty(exceeded)
                ? "Failed to reserve resources."
                : $"Resource limit exceeded: {exceeded}",
            TraceId = System.Diagnostics.Activity.Current?.TraceId.ToHexString(),
            Timestamp = DateTimeOffset.UtcNow.ToString("O"),
            Path = context.Request.Path.Value
        };

        context.Response.StatusCode = StatusCodes.Status402PaymentRequired;
        context.Response.ContentType = "application/json";

        await context.Response.WriteAsync(serializer.Serialize(errorResponse));
    }
}

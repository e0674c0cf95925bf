// Stand-in for the Foxel framework: the current tenant and the pipelines a host runs.
namespace Foxel.Tenants {
    public interface ITenant {
        string TenantCode { get; set; }
    }

    /// <summary>The request's tenant, registered scoped by the host.</summary>
    public class TenantHolder : ITenant {
        public string TenantCode { get; set; } = "";
    }
}

namespace Foxel.Tenants.Pipelines {
    public interface IPipeline;

    /// <summary>Tells the host which middleware type to add to its request pipeline.</summary>
    public interface IPipelineRegistration {
        Type MiddlewareType { get; }
    }

    public class PipelineRegistration<T> : IPipelineRegistration where T : IPipeline {
        public Type MiddlewareType => typeof(T);
    }
}

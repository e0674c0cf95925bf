// Stand-in for the Foxel framework: the Keycloak settings a tenant signs in with.
namespace Foxel.Keycloak {
    public class KeycloakOption {
        public string Realm { get; set; } = "";
        public string Client { get; set; } = "";
        public string Secret { get; set; } = "";
    }
}

namespace Foxel.Keycloak.Resolvers {
    public interface IKeycloakConfigResolver {
        Task<Foxel.Keycloak.KeycloakOption> GetOptionAsync();
    }
}

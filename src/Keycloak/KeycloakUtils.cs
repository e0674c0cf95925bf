/*
 * Registers one shared Keycloak vault singleton and a scoped config resolver context, then returns
 * the builder for chaining.
 */
using Valrabex.Keycloak.Contexts;
using Foxel.Keycloak.Resolvers;

namespace Valrabex.Keycloak;

internal static class KeycloakUtils {
    internal static WebApplicationBuilder ConfigureValrabexKeycloak(this WebApplicationBuilder builder) {
        builder.Services.AddSingleton<ValrabexKeycloakVault>();
        builder.Services.AddScoped<IKeycloakConfigResolver, ValrabexKeycloakContext>();

        return builder;
    }
}

/*
 * Registers ValrabexStorageVault as one instance for the whole container and
 * ValrabexStorageContext as the scoped IStorageContext, then returns the builder so calls can be
 * chained.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Valrabex.Storage.Contexts;
using Foxel.Storage.Contexts;

namespace Valrabex.Storage;

static class StorageUtils
{
  internal static WebApplicationBuilder ConfigureValrabexStorage(this WebApplicationBuilder builder)
  {
    builder.Services.AddSingleton<ValrabexStorageVault>();
    builder.Services.AddScoped<IStorageContext, ValrabexStorageContext>();
    return builder;
  }
}

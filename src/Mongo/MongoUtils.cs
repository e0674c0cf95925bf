/*
 * Registers the Mongo services on the builder: one vault shared across the application and a
 * context created per request scope.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Valrabex.Mongo.Contexts;
using Foxel.Mongo.Contexts;

namespace Valrabex.Mongo;

static class MongoUtils
{
  internal static WebApplicationBuilder ConfigureValrabexMongo(this WebApplicationBuilder builder)
  {
    builder.Services.AddSingleton<ValrabexMongoVault>();
    builder.Services.AddScoped<IMongoContext, ValrabexMongoContext>();
    return builder;
  }
}

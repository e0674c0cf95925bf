// Stand-in for the Foxel framework: the tenant's MongoDB context and its collections.
using MongoDB.Driver;

namespace Foxel.Mongo.Contexts {
    public interface IMongoContext {
        Task<IMongoClient> CreateClient();
        Task<IMongoDatabase> CreateDatabase();
        Task<IMongoCollection<T>> CreateCollection<T>();
    }
}

namespace Foxel.Mongo.Proxies {
    public static class FoxelMongoCollection<TDocument> {
        /// <summary>The collection named after the document type, in the context's database.</summary>
        public static async Task<IMongoCollection<T>> Create<T>(Foxel.Mongo.Contexts.IMongoContext context) {
            return (await context.CreateDatabase()).GetCollection<T>(typeof(T).Name);
        }
    }
}

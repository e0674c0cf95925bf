// Stand-in for the Foxel framework: the tenant's S3 storage context.
using Amazon.S3;

namespace Foxel.Storage.Contexts;

public interface IStorageContext {
    Task<string> GetBucket();
    Task<AmazonS3Client> GetClient();
}

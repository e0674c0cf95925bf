using Amazon.S3;
using System.Collections.Concurrent;

namespace Valrabex.Storage.Contexts;

/// <summary>
/// Shared S3 option and client cache, reused by every request scope.
/// </summary>
internal class ValrabexStorageVault
{
  public record StorageOption(
    bool IsGranted,
    string Url,
    string Access,
    string Secret,
    bool Ssl,
    string Bucket);

  /* A resolved option is retained for this long before being re-fetched */
  public static readonly TimeSpan OptionLifetime = TimeSpan.FromMinutes(10);

  /// <summary>
  /// A resolved option together with the instant at which it must be refreshed.
  /// </summary>
  public record OptionEntry(StorageOption Option, DateTime ExpiresAt)
  {
    /// <summary>
    /// Compared in UTC, the same clock used when entries are created. For example, an option
    /// resolved at 12:00 expires at 12:10.
    /// </summary>
    public bool Expired => DateTime.UtcNow >= ExpiresAt;
  }
  /// <summary>
  /// All three maps are keyed by tenant code, after an empty code has been replaced by "default".
  /// </summary>
  public readonly ConcurrentDictionary<string, ClientEntry> Clients = [];
  public readonly ConcurrentDictionary<string, OptionEntry> Options = [];
  public readonly ConcurrentDictionary<string, SemaphoreSlim> Semaphores = [];

  /// <summary>
  /// A connected S3 client together with the option it was created from.
  /// </summary>
  public record ClientEntry(AmazonS3Client Client, StorageOption Option);
}

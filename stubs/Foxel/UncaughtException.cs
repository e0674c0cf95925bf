// Stand-in for the Foxel framework: its application exception, carrying an error code.
namespace Foxel;

public class UncaughtException(string code, string message, Exception? inner = null) : Exception(message, inner) {
    public string Code { get; } = code;
}

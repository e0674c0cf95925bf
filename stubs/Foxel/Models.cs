// Stand-in for the Foxel framework: the error body its back ends answer with.
namespace Foxel.Models;

public class ErrorResponse {
    public string Code { get; set; } = "";
    public string Message { get; set; } = "";
    public string? TraceId { get; set; }
    public string Timestamp { get; set; } = "";
    public string? Path { get; set; }
}

/*
 * Shapes an error response with type, title, optional status, detail, instance and extension
 * members.
 */
namespace WellaLio.API.DTOs.ProblemDetails;

public interface IProblemDetails
{
    string Type { get; set; }
    string Title { get; set; }
    int? Status { get; set; }
    string Detail { get; set; }
    string Instance { get; set; }
    IDictionary<string, object> Extensions { get; }
}

/*
 * Pairs an optional error code with a message for one member-level validation error.
 */
namespace CyroRex.Portos.API.Models
{
    public class MemberHttpError
    {
        public MemberHttpError(string code, string message)
        {
            Code = code;
            Message = message;
        }

        public string Code { get; }
        public string Message { get; }
    }
}

/*
 * Location token result that carries only the base class's ProcessDate.
 */
namespace WellaLio.API.DTOs
{
    public sealed class RegisterTokenLocationResultDTO : RegisterTokenResultDTO
    {
        public RegisterTokenLocationResultDTO() { }
        public RegisterTokenLocationResultDTO(LocationRegistrationResult result) : base(result) { }
    }
}

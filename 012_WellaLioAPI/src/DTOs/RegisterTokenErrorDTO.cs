namespace WellaLio.API.DTOs
{
    /// <summary>
    /// Error details of a register token. The garleLia code is null when the failure did not come from
    /// the garleLia registration.
    /// </summary>
    public sealed class RegisterTokenErrorDTO
    {
        public string Message { get; set; }
        public int? GarleLiaErrorCode { get; set; }
    }
}

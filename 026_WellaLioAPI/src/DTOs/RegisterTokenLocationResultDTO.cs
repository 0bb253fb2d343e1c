/*
 * Location variant of a token result that adds nothing beyond the process date set by the base
 * constructor.
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

public sealed class RegisterTokenLocationResultDTO : RegisterTokenResultDTO
{
    public RegisterTokenLocationResultDTO()
    {

    }

    public RegisterTokenLocationResultDTO(LocationRegistrationResult result)
        : base(result)
    {

    }
}

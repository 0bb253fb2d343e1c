/*
 * Abstract base for token results, holding the process date read from the domain result's Header.
 * A null result throws ArgumentNullException, and a null Header fails with NullReferenceException.
 */
using System;

namespace WellaLio.API.DTOs;

public abstract class RegisterTokenResultDTO
{
    protected RegisterTokenResultDTO()
    {

    }

    protected RegisterTokenResultDTO(RegistrationResult result)
    {
        if (result == null) throw new ArgumentNullException(nameof(result));

        ProcessDate = result.Header.ProcessDate;
    }

    public DateTimeOffset ProcessDate { get; set; }
}

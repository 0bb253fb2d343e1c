/*
 * Copies a failed registration context into a serializable pair of request and error DTOs.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    /// <summary>
    /// Represents a context of a failed registration result.
    /// </summary>
    public sealed class FailedRegisterResultContextDTO
    {
        /// <summary>
        /// Both properties stay null until set, despite their non-nullable declarations.
        /// </summary>
        public FailedRegisterResultContextDTO()
        {
        }

        public FailedRegisterResultContextDTO(FailedRegisterResultContext context)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            // Request and Error are each wrapped in their own DTO type, built from the matching
            // part of the context.
            Request = new FailedRegisterResultContextRequestDTO(context.Request);
            Error = new GarleLiaErrorDTO(context.Error);
        }

        public FailedRegisterResultContextRequestDTO Request { get; set; } = null!;
        public GarleLiaErrorDTO Error { get; set; } = null!;
    }
}

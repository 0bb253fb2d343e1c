/*
 * Pairs a create date with an IdentityDTO so an IdentityRecord can be stored and rebuilt.
 */
#nullable enable

using System;

namespace WellaLio.Storage.DTOs;

internal sealed class IdentityRecordDTO
{
    public IdentityRecordDTO()
    {
    }
    public IdentityRecordDTO(IdentityRecord model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        CreateDate = model.CreateDate;
        // An IdentityDTO is always built here, so a null model.Identity makes the IdentityDTO
        // constructor throw ArgumentNullException.
        this.Identity = new IdentityDTO(model.Identity);
    }

    public DateTimeOffset CreateDate { get; set; }
    public IdentityDTO? Identity { get; set; }

    public IdentityRecord ToIdentityRecord()
    {
        // A stored record with no Identity yields a null identity here.
        var i = this.Identity?.ToIdentity();

        return (new IdentityRecord(CreateDate, i));
    }
}

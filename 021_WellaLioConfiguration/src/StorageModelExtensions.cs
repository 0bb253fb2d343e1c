/*
 * Converts storage models between the configuration's StorageModel and the DTO enum
 * DTOs.StorageModel, pairing members by name. Outward conversion compares against each known value
 * and throws for any other. Inward conversion uses a switch that throws
 * InvalidEnumArgumentException for an undefined value, and its nullable overload passes null
 * through.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Configuration;

public static class StorageModelExtensions
{
    [return: NotNullIfNotNull(nameof(model))]
    public static DTOs.StorageModel? ToStorageModel(this StorageModel model) {
        // StorageModel here is a nullable reference compared with ==, so a null model maps to null
        // and any unmatched value throws ArgumentOutOfRangeException.
        if (model is null) { return null; }
        if (model == StorageModel.InMemory) { return DTOs.StorageModel.InMemory; }
        if (model == StorageModel.ChduLiteImage) { return DTOs.StorageModel.ChduLiteImage; }
        if (model == StorageModel.ChduSkImage) { return DTOs.StorageModel.ChduSkImage; }
        if (model == StorageModel.ChduSk) { return DTOs.StorageModel.ChduSk; }
        if (model == StorageModel.ChduLite) { return DTOs.StorageModel.ChduLite; }
        throw new ArgumentOutOfRangeException(nameof(model));
    }

    internal static StorageModel ToStorageModel(this DTOs.StorageModel model) {
        return model switch
        {
            DTOs.StorageModel.ChduLiteImage => StorageModel.ChduLiteImage,
            DTOs.StorageModel.ChduSkImage => StorageModel.ChduSkImage,
            DTOs.StorageModel.InMemory => StorageModel.InMemory,
            DTOs.StorageModel.ChduSk => StorageModel.ChduSk,
            DTOs.StorageModel.ChduLite => StorageModel.ChduLite,
            _ => throw new InvalidEnumArgumentException("Invalid storage model."),
        };
    }

    [return: NotNullIfNotNull(nameof(model))]
    internal static StorageModel? ToStorageModel(this DTOs.StorageModel? model) {
        if (model is null) { return null; }
        // Null has already returned above, so this always passes the held value to the
        // non-nullable overload.
        return ToStorageModel(model.GetValueOrDefault());
    }

}

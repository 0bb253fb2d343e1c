/*
 * Typed helpers over Prism dialog parameters for three values: the batch result dialog options,
 * the Plu selection dialog options and the selected Plu. Each value is stored under its key from
 * DialogParametersKeyNames. Set adds the value and returns the same parameters, so calls can be
 * chained. Get throws when the key is absent, while TryGet returns false instead. The class sits
 * in Prism's dialog namespace, and the files here import it with a static using.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.Portos.Link.Modules.Interactivity;
using CyroRex.Portos.Core.Models;

// ReSharper disable once CheckNamespace
namespace Prism.Services.Dialogs;

internal static class IDialogParametersExtensions
{
    #region BatchResultDialogOptions

    public static bool TryGetBatchResultDialogOptions(this IDialogParameters self, [NotNullWhen(true)] out BatchResultDialogOptions? options)
    {
        // Returns false, with options null, when the key is missing.
        return self.TryGetValue(DialogParametersKeyNames.BatchResultDialogOptions, out options);
    }

    public static BatchResultDialogOptions GetBatchResultDialogOptions(this IDialogParameters self)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        // For callers that require the options, such as the batch result view model, whose dialog
        // cannot work without them.
        if (self.TryGetBatchResultDialogOptions(out var options)) return options;

        throw new InvalidOperationException("The parameter 'BatchResultDialogOptions' was not found in dialog parameters.");
    }

    public static IDialogParameters SetBatchResultDialogOptions(this IDialogParameters self, BatchResultDialogOptions options)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        // Stored under the key that GetBatchResultDialogOptions and TryGetBatchResultDialogOptions
        // read.
        self.Add(DialogParametersKeyNames.BatchResultDialogOptions, options);

        return self;
    }

    #endregion

    #region PluSelectDialogOptions

    public static bool TryGetPluSelectDialogOptions(this IDialogParameters self, [NotNullWhen(true)] out PluSelectDialogOptions? options)
    {
        // The Plu selection view model uses this try form because its options may be omitted.
        return self.TryGetValue(DialogParametersKeyNames.PluSelectDialogOptions, out options);
    }

    public static PluSelectDialogOptions GetPluSelectDialogOptions(this IDialogParameters self)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        if (self.TryGetPluSelectDialogOptions(out var options)) return options;

        throw new InvalidOperationException("The parameter 'PluSelectDialogOptions' was not found in dialog parameters.");
    }

    public static IDialogParameters SetPluSelectDialogOptions(this IDialogParameters self, PluSelectDialogOptions options)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        self.Add(DialogParametersKeyNames.PluSelectDialogOptions, options);

        return self;
    }

    #endregion

    #region Plu

    public static bool TryGetPlu(this IDialogParameters self, [NotNullWhen(true)] out Plu? plu)
    {
        return self.TryGetValue(DialogParametersKeyNames.Plu, out plu);
    }

    public static Plu GetPlu(this IDialogParameters self)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        // Returns the Plu added by SetPlu; otherwise it falls through to the exception.
        if (self.TryGetPlu(out var plu)) return plu;

        throw new InvalidOperationException("The parameter 'Plu' was not found in dialog parameters.");
    }

    public static IDialogParameters SetPlu(this IDialogParameters self, Plu plu)
    {
        if (self is null) throw new ArgumentNullException(nameof(self));

        // Called by PluSelectDialogViewModel on a positive close; LinkInteractionService reads the
        // value back through GetPlu.
        self.Add(DialogParametersKeyNames.Plu, plu);

        return self;
    }

    #endregion
}

/*
 * Holds the ActivityOptions shared by every activity dialog options type and rejects null in the
 * constructor. View models read the options through Activity.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal abstract class ActivityDialogOptionsBase
{
    public ActivityDialogOptionsBase(ActivityOptions options)
    {
        Activity = options ?? throw new ArgumentNullException(nameof(options));
    }

    public ActivityOptions Activity { get; }
}

using System;

namespace CyroRex.PrismWpfApp.Abstractions.Models;

/// <summary>
/// Something that tells whether it holds changes not saved yet.
/// </summary>
public interface IDirtyAware
{
    bool IsDirty { get; }

    event EventHandler<bool>? IsDirtyChanged;
}

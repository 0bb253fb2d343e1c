using System;

namespace Commands;

/// <summary>
/// A change to the tracked registration requests that is kept only if Complete is called; Commit
/// (and Dispose without Complete) reverses it.
/// </summary>
internal interface LockHandle : IDisposable
{
    void Complete();

    void Commit();
}

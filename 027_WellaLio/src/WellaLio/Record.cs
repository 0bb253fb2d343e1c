using System;

namespace WellaLio;
/// <summary>
/// Repository record of part of communication with the garleLia system for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="Record"/> class represents a repository record of part of communication with the garleLia system for single cash register.
/// </remarks>
public abstract class Record
{
    /// <summary>
    /// Gets a time stamp when the record was created.
    /// </summary>
    public abstract DateTimeOffset CreateDate { get; }
}

using System;
using System.Globalization;

namespace WellaLio.Configuration;

/// <summary>
/// Messages of the configuration converters and data sources.
/// </summary>
internal static class Resources
{
    /// <summary>
    /// The type is formatted with the current culture. Type.ToString gives the type's full name.
    /// </summary>
    internal static string Converter_NotSupportedType(Type type) =>
        string.Format(CultureInfo.CurrentCulture, "The type '{0}' is not supported by this converter.", type);

    internal static string ErrorAlreadyHandled() => "The error has already been handled.";

    internal static string FileNameCannotBeNullOrEmpty() => "The file name cannot be null or empty.";

    /// <summary>
    /// This is a property, unlike its neighbours, so callers read it without parentheses.
    /// </summary>
    internal static string WorkingDirectory_Must_Be_Rooted => "The working directory must be a rooted path.";

    internal static string FileCouldNotBeWatched() => "The file could not be watched: its path has no parent directory.";
}

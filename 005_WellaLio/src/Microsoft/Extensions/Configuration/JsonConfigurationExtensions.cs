/*
 * Adds JSON configuration files through the JsonConfigurationSourceEx source type. The shorter
 * overloads fill in defaults: no file provider, a required file and no reload. They pass these to
 * the four-argument overload, which checks its arguments and builds a configure delegate. That
 * delegate goes to the delegate overload, which hands it to builder.Add.
 */
using WellaLio.API.Configuration.Json;
using Microsoft.Extensions.FileProviders;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.Configuration;

internal static class JsonConfigurationExtensions
{
    public static IConfigurationBuilder AddJsonFileEx(this IConfigurationBuilder builder, string path)
        => AddJsonFileEx(builder, default, path, false, false);

    public static IConfigurationBuilder AddJsonFileEx(this IConfigurationBuilder builder, string path, bool optional)
        => AddJsonFileEx(builder, default, path, optional, false);

    public static IConfigurationBuilder AddJsonFileEx(this IConfigurationBuilder builder, string path, bool optional, bool reloadOnChange)
        => AddJsonFileEx(builder, default, path, optional, reloadOnChange);

    public static IConfigurationBuilder AddJsonFileEx(this IConfigurationBuilder builder, IFileProvider? provider, string path, bool optional, bool reloadOnChange)
    {
        if (builder == null)
            throw new ArgumentNullException(nameof(builder));

        // Null and empty paths are rejected here, but a whitespace-only path passes this check.
        if (string.IsNullOrEmpty(path))
            throw new ArgumentException("Invalid file path.", nameof(path));

        return AddJsonFileEx(builder, s =>
        {
            s.FileProvider = provider;
            s.Path = path;
            s.Optional = optional;
            s.ReloadOnChange = reloadOnChange;
            // ResolveFileProvider is called after all four properties are set, so it works from
            // the final FileProvider and Path values.
            s.ResolveFileProvider();
        });
    }

    public static IConfigurationBuilder AddJsonFileEx(this IConfigurationBuilder builder, Action<JsonConfigurationSourceEx> configureSource)
        => builder.Add(configureSource);
}

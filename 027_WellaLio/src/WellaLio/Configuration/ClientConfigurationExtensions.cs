using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Diagnostics;

namespace WellaLio.Configuration;

/// <summary>
///   Provides a collection of extension methods for the <see cref="ClientConfiguration" /> class.
/// </summary>
/// <remarks>
///   This class is used to extend the functionality of
///   <see cref="ClientConfiguration" /> instances.
/// </remarks>
public static class ClientConfigurationExtensions {
    /// <summary>
    ///   Creates a new configuration object (with property values of <paramref name="self" />), where the paths are
    ///   combined with the specified <paramref name="workingDirectory" />.
    /// </summary>
    /// <param name="self">The source client configuration object.</param>
    /// <param name="workingDirectory">The desired working directory.</param>
    /// <returns>The new configuration object.</returns>
    public static ClientConfiguration SetWorkingDirectory(this ClientConfiguration self, string workingDirectory) {
        // Only self is guarded; a null or empty workingDirectory leaves both paths unchanged.
        Guard.IsNotNull(self);

        // The nested with expressions rebuild Storage, Printers and Pdf, so only the two path
        // properties differ and self is left as is.
        return self with {
            Storage = self.Storage with {
                IndexTableFilePath = CombinePath(self.Storage.IndexTableFilePath, workingDirectory)
            },
            Printers = self.Printers with {
                Pdf = self.Printers.Pdf with {
                    OutputDirectory = CombinePath(self.Printers.Pdf.OutputDirectory, workingDirectory)
                }
            }
        };
    }

    /// <summary>
    ///   Returns joined path (<c>workingDirectory / path</c>) or simply the <paramref name="path" />, if
    ///   it is rooted.
    /// </summary>
    /// <param name="path">The path to join with working directory.</param>
    /// <param name="workingDirectory">The working directory.</param>
    /// <returns>The combined path if <paramref name="path" /> is not rooted; otherwise the <paramref name="path" />.</returns>
    /// <exception cref="ArgumentException">When <paramref name="workingDirectory" /> is not rooted.</exception>
    [return: NotNullIfNotNull("workingDirectory")]
    private static string? CombinePath(string? path, string? workingDirectory) {
        // An empty working directory turns anchoring off, and path, even null, is returned
        // unchanged.
        if (string.IsNullOrEmpty(workingDirectory)) {
            return path;
        }

        // This is checked before path, so a relative working directory throws even when path is
        // already rooted.
        if (!Path.IsPathRooted(workingDirectory)) {
            throw new ArgumentException(Resources.WorkingDirectory_Must_Be_Rooted, nameof(workingDirectory));
        }

        // Rooted paths are kept, so an absolute index file path ignores the working directory.
        if (Path.IsPathRooted(path)) {
            return path;
        }

        // A null path yields the working directory itself; "/srv/app" with "index.db" gives
        // "/srv/app/index.db".
        return Path.Combine(workingDirectory, path ?? string.Empty);
    }
}

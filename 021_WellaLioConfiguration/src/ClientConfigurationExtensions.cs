/*
 * Rebases three relative paths of a client configuration onto a working directory: the data file,
 * the storage index table file and the PDF output directory, each passed through one helper.
 */
using System;
using System.IO;

namespace WellaLio.Configuration;

public static class ClientConfigurationExtensions
{
    public static void SetWorkingDirectory(this ClientConfiguration self, string workingDirectory)
    {
        if (self is null) { throw new ArgumentNullException(nameof(self)); }
        self.DataFilePath = WithWorkingDirectoryOrCurrent(self.DataFilePath, workingDirectory);
        self.Storage.IndexTableFilePath = WithWorkingDirectoryOrCurrent(self.Storage.IndexTableFilePath, workingDirectory);
        self.Printers.Pdf.OutputDirectory = WithWorkingDirectoryOrCurrent(self.Printers.Pdf.OutputDirectory, workingDirectory);
    }

    private static string WithWorkingDirectoryOrCurrent(string path, string workingDirectory) {
        if (string.IsNullOrEmpty(workingDirectory)) { return path; }
        // This check comes before the rooted-path test, so a relative working directory throws
        // even when the path itself is already rooted.
        if (!Path.IsPathRooted(workingDirectory)) { throw new ArgumentException("Path is not rooted.", nameof(workingDirectory)); }
        if (Path.IsPathRooted(path)) { return path; }
        return Path.Combine(workingDirectory, path ?? string.Empty);
    }
}

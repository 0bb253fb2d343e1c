/*
 * Builds a zip archive on disk with a fluent builder. The setters only record the timestamp,
 * password, compression level and file list, and Build writes everything in one pass, then returns
 * a FileInfo for the finished archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommunityToolkit.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;

namespace CyroRex.Expose.Net.Licensing.Helpers;

public sealed class ZipArchiveBuilder
{
    private readonly string _archivePath;
    private string? _password;
    private DateTime? _dateTime;
    private readonly List<string> _files = new List<string>();
    /// <summary>
    /// Compression level passed to ZipOutputStream.SetLevel; 9 is the strongest deflate setting.
    /// </summary>
    private int _level = 9;

    public ZipArchiveBuilder(string archivePath) {
        Guard.IsNotNullOrEmpty(archivePath);

        _archivePath = archivePath;
    }

    public ZipArchiveBuilder SetDateTime(DateTime? dateTime) {
        _dateTime = dateTime;
        return this;
    }

    public ZipArchiveBuilder SetPassword(string? password) {
        _password = password;
        return this;
    }

    public ZipArchiveBuilder SetLevel(int level) {
        _level = level;
        return this;
    }

    public ZipArchiveBuilder AddFiles(params string[] filePaths) {
        _files.AddRange(filePaths);
        return this;
    }

    public FileInfo Build() {
        // FileMode.Create replaces any existing file at the path. The FileInfo is made only after
        // both streams are disposed, so the data has been flushed.
        using (var targetStream = new FileStream(_archivePath, FileMode.Create, FileAccess.ReadWrite))
        using (var zipOutputStream = new ZipOutputStream(targetStream)) {
            ZipEntryFactory entryFactory = new ZipEntryFactory() {
                IsUnicodeText = true
            };

            // A given timestamp is applied to the archive file's creation time and, as a fixed
            // value, to every entry.
            if (_dateTime is not null) {
                File.SetCreationTimeUtc(targetStream.Name, _dateTime.Value);
                entryFactory.Setting = ZipEntryFactory.TimeSetting.Fixed;
                entryFactory.FixedDateTime = _dateTime.Value;
            }

            zipOutputStream.SetLevel(_level);
            zipOutputStream.Password = _password;

            if (_files.Count > 0) {
                foreach (var filePath in _files) {
                    using var sourceFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    // Entries are named by the bare file name, so folder structure is not kept.
                    var fileName = Path.GetFileName(sourceFileStream.Name);
                    ZipEntry entry = entryFactory.MakeFileEntry(filePath, fileName, useFileSystem: true);

                    zipOutputStream.PutNextEntry(entry);
                    sourceFileStream.CopyTo(zipOutputStream);
                    zipOutputStream.CloseEntry();
                }
            }
        }

        return new FileInfo(_archivePath);
    }
}

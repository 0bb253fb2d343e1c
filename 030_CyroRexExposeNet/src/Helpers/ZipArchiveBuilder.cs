using System;
using System.Collections.Generic;
using System.IO;
using CommunityToolkit.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;

namespace CyroRex.Expose.Net.Helpers;

/// <summary>
///     Provides functionality for constructing a ZIP archive.
/// </summary>
public sealed class ZipArchiveBuilder
{
	private readonly string _archivePath;
	private DateTime? _dateTime;
	private readonly List<string> _files = [];
	/// <summary>
	/// Default of 9 is the highest compression; SetLevel does not check its range, so
	/// ZipOutputStream.SetLevel rejects values it does not accept when Build runs.
	/// </summary>
	private int _level = 9;
	private string? _password;


	/// <summary>
	///     Represents a builder object for creating ZIP archives.
	/// </summary>
	/// <remarks>
	///     This class provides methods to build ZIP archives by setting the date and time, password, and compression level.
	///     It also allows adding files to be included in the archive.
	/// </remarks>
	public ZipArchiveBuilder(string archivePath)
	{
		Guard.IsNotNullOrEmpty(archivePath);
		_archivePath = archivePath;
	}

	/// <summary>
	///     Sets the date and time for the ZIP archive.
	/// </summary>
	/// <param name="dateTime">The date and time to set. If null, the current date and time will be used.</param>
	/// <returns>The same ZipArchiveBuilder instance.</returns>
	public ZipArchiveBuilder SetDateTime(DateTime? dateTime)
	{
		_dateTime = dateTime;
		return this;
	}

	/// <summary>
	///     Sets the password for the zip archive.
	/// </summary>
	/// <param name="password">The password to set for the zip archive.</param>
	/// <returns>The <see cref="ZipArchiveBuilder" /> instance with the password set.</returns>
	public ZipArchiveBuilder SetPassword(string? password)
	{
		_password = password;
		return this;
	}

	/// <summary>
	///     Sets the compression level of the ZIP archive. If not specified, the default value will be used.
	/// </summary>
	/// <param name="level">The compression level, ranging from 1 (best speed) to 9 (best compression).</param>
	/// <returns>The current <see cref="ZipArchiveBuilder" /> instance.</returns>
	public ZipArchiveBuilder SetLevel(int level)
	{
		_level = level;
		return this;
	}

	/// <summary>
	///     Adds one or more files to the zip archive.
	/// </summary>
	/// <param name="filePaths">The paths of the files to be added.</param>
	/// <returns>
	///     The current instance of the ZipArchiveBuilder, allowing method chaining.
	/// </returns>
	public ZipArchiveBuilder AddFiles(params string[] filePaths)
	{
		_files.AddRange(filePaths);
		return this;
	}

	/// <summary>
	///     Builds a zip archive using the specified options.
	/// </summary>
	public FileInfo Build()
	{
		// FileMode.Create truncates an existing archive at this path.
		using var fileStream = new FileStream(_archivePath, FileMode.Create, FileAccess.ReadWrite);

		using var zipOut = new ZipOutputStream(fileStream);

		var entryFactory = new ZipEntryFactory
		{
			IsUnicodeText = true
		};

		if (_dateTime.HasValue)
		{
			// Sets the creation time of the archive file itself; the entry factory then stamps
			// every entry with the same fixed time instead of each file's own timestamp.
			File.SetCreationTimeUtc(fileStream.Name, _dateTime.Value);
			entryFactory.Setting = ZipEntryFactory.TimeSetting.Fixed;
			entryFactory.FixedDateTime = _dateTime.Value;
		}

		zipOut.SetLevel(_level);
		// Set before any entry is added so it applies to every entry; a null password leaves the
		// entries unencrypted.
		zipOut.Password = _password;

		if (_files.Count > 0)
		{
			foreach (var file in _files)
			{
				using var fileStreamIn = new FileStream(file, FileMode.Open, FileAccess.Read);
				var fileName = Path.GetFileName(fileStreamIn.Name);
				// Only the bare file name is kept, so two inputs with the same name in different
				// folders become duplicate entries.
				var newEntry = entryFactory.MakeFileEntry(file, fileName, true);
				zipOut.PutNextEntry(newEntry);
				fileStreamIn.CopyTo(zipOut);
				zipOut.CloseEntry();
			}
		}

		// Created while the streams are still open, so the archive has not yet been finalized when
		// this FileInfo is made and its cached properties can be out of date.
		return new FileInfo(_archivePath);
	}
}

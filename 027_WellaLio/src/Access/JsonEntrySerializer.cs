/*
 * Produces JSON display text for file documents and storage entries with Newtonsoft.Json, sharing
 * one settings object and a settable formatting across both overloads.
 */
using App.RegistrationSync;
using Commands;
using Exchange;
using Newtonsoft.Json;

namespace Access;

#nullable enable

internal sealed class JsonEntrySerializer : IDisplayTextProvider
{
	public JsonEntrySerializer()
	{
		// Ignoring reference loops makes a cyclic object graph serialize by skipping the repeated
		// reference instead of throwing.
		this.Settings = new JsonSerializerSettings
		{
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};
	}

	public JsonSerializerSettings Settings { get; }

	public Formatting Formatting { get; set; }

	public string? GetDisplayText(FileDocument? entity)
	{
		if (entity is null)
		{
			return null;
		}

		object value;

		if (entity.HasEntry)
		{
			value = entity.Entry;
		}
		else
		{
			// Without an entry only the id is shown, so id 5 gives {"Id":5} under the default
			// formatting.
			value = new EntryContext { Id = entity.Id };
		}

		return JsonConvert.SerializeObject(value, this.Formatting, this.Settings);
	}

	public string? GetDisplayText(StorageEntry? entry)
	{
		if (entry is null)
		{
			return null;
		}

		return JsonConvert.SerializeObject(entry, this.Formatting, this.Settings);
	}

	private sealed class EntryContext
	{
		public int Id { get; set; }
	}
}

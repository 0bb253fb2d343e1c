/*
 * Serializes entries and entry pointers to JSON with Newtonsoft.Json, ignoring reference loops
 * such as linked request and response entries. A pointer without a loaded entry is written as an
 * object holding only its Id.
 */
using System;
using Newtonsoft.Json;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
	internal sealed class EntryPointerJsonSerializer : IEntryPointerSerializer
	{
		public EntryPointerJsonSerializer()
		{
			Settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
		}

		public JsonSerializerSettings Settings { get; }
		public Formatting Formatting { get; set; }

		public String Serialize(IEntryPointer entryPointer)
		{
			// Null input yields null rather than a JSON null literal.
			if (entryPointer == null) return null;

			var entry = entryPointer.HasEntry ? (Object)entryPointer.Entry : new EntryContext { Id = entryPointer.Id };
			return JsonConvert.SerializeObject(entry, Formatting, Settings);
		}

		public String Serialize(Entry entry)
		{
			if (entry == null) return null;
			return JsonConvert.SerializeObject(entry, Formatting, Settings);
		}

		private sealed class EntryContext
		{
			public Int32 Id { get; set; }
		}
	}
}

/*
 * Detaches and reattaches registration request and response entries, rewriting each collection in
 * place. The Entry overloads split out RegistrationEntry items and run the matching
 * RegistrationEntry overload on them. They then refill the collection with registrations first and
 * other entries after, dropping repeated references. MakeRelationships breaks every link before
 * pairing. FixReceiptNumberIds copies receipt month and year within groups that share an
 * OriginUUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Infrastructure.Storage.Core.Extensions;

namespace WellaLio.Storage.Indexing.Domain.Extensions
{
	internal static class EnumerableExtensions
	{
		public static void BreakRelationships(this ICollection<Entry> self)
		{
			if (self == null)
				throw new ArgumentNullException(nameof(self));

			var registrations = self.OfType<RegistrationEntry>().ToList();
			var others = self.Except(registrations).ToList();
			BreakRelationships(registrations);

			// Registrations, including partners the inner call pulled in, now come before all
			// other entries.
			var result = registrations.Concat(others).DistinctByObjectReference();
			self.Clear();
			self.AddRange(result);
		}

		public static void BreakRelationships(this ICollection<RegistrationEntry> self)
		{
			if (self == null)
				throw new ArgumentNullException(nameof(self));

			var entries = new System.Collections.ObjectModel.Collection<RegistrationEntry>();

			foreach (var item in self)
			{
				switch (item)
				{
					case RegistrationRequestEntry request:
						var requestResponse = request.Response;
						request.Response = null;
						entries.Add(request);

						if (requestResponse != null)
						{
							// A partner that points back at a different entry throws, and links
							// already cleared for earlier items stay cleared.
							if (requestResponse.Request != null && requestResponse.Request != request)
							{
								throw new InvalidOperationException("Invalid relationship.");
							}

							requestResponse.Request = null;
							// Partners are added even when they are absent from the input, so the
							// collection can grow.
							entries.Add(requestResponse);
						}

						break;

					case RegistrationResponseEntry response:
						var responseRequest = response.Request;
						if (responseRequest != null)
						{
							if (responseRequest.Response != null && responseRequest.Response != response)
							{
								throw new InvalidOperationException("Invalid relationship");
							}

							responseRequest.Response = null;
							entries.Add(responseRequest);
						}

						response.Request = null;
						entries.Add(response);
						break;

					default:
						throw new NotSupportedException();
				}
			}

			self.Clear();

			// A linked pair present in the input is added once from each side, so only one copy by
			// reference is kept.
			foreach (var entry in entries.DistinctByObjectReference())
			{
				self.Add(entry);
			}
		}

		public static void MakeRelationships(this ICollection<Entry> self)
		{
			if (self == null)
				throw new ArgumentNullException(nameof(self));

			var registrations = self.OfType<RegistrationEntry>().ToList();
			var others = self.Except(registrations).ToList();
			MakeRelationships(registrations);

			var result = registrations.Concat(others).DistinctByObjectReference();
			self.Clear();
			self.AddRange(result);
		}

		public static void MakeRelationships(this ICollection<RegistrationEntry> self)
		{
			if (self == null)
				throw new ArgumentNullException(nameof(self));

			BreakRelationships(self);

			var requests = self.OfType<RegistrationRequestEntry>().ToList();
			// ToDictionary throws if two responses share a RequestUUID ignoring case, or if one of
			// them is null.
			var responses = self.OfType<RegistrationResponseEntry>().ToDictionary(x => x.RequestUUID, x => x, StringComparer.OrdinalIgnoreCase);
			var entries = new System.Collections.ObjectModel.Collection<RegistrationEntry>();

			foreach (var request in requests)
			{
				if (responses.TryGetValue(request.UUID, out var response))
				{
					// Removing the match leaves only unpaired responses, which are appended after
					// the requests; e.g. requests x and y with responses for X and z give x linked
					// to X's response, then y, then z's response.
					responses.Remove(request.UUID);

					request.Response = response;
					response.Request = request;
				}

				entries.Add(request);
			}

			entries.AddRange(responses.Values);

			self.Clear();
			self.AddRange(entries);
		}

		public static IEnumerable<Entry> FixReceiptNumberIds(this IEnumerable<Entry> self)
		{
			foreach (var group in self.OfType<ReceiptRegistrationRequestEntry>().GroupBy(i => i.OriginUUID, StringComparer.OrdinalIgnoreCase))
			{
				// Groups without an entry whose SendingCount is 1 are left as they are.
				var template = group.FirstOrDefault(i => i.SendingCount == 1);
				if (template == null) continue;

				var others = group.Except(template);
				foreach (var item in others)
				{
					item.ReceiptNumberMonth = template.ReceiptNumberMonth;
					item.ReceiptNumberYear = template.ReceiptNumberYear;
				}
			}

			// With no yield, the updates run at call time, and the same sequence is returned.
			return self;
		}
	}
}

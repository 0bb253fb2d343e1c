/*
 * Picks the largest or smallest of optional values through LINQ, which skips null arguments and
 * returns null when all are null or none are given.
 */
using System.Linq;
using WellaLio.Infrastructure.Storage.Core.Domain;

namespace WellaLio.Storage.Indexing.Helpers
{
	static class MathHelper
	{
		public static WormMemoryPointer? Max(params WormMemoryPointer?[] values) => values.Max();
		public static WormMemoryEntryPointer? Max(params WormMemoryEntryPointer?[] values) => values.Max();
		public static uint? Max(params uint?[] values) => values.Max();
		public static uint? Min(params uint?[] values) => values.Min();
	}
}

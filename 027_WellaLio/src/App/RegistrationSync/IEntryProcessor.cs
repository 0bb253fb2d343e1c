/*
 * Declares a processor that reports its EntryType and asynchronously turns a Commands.D into a
 * Commands.C.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;

namespace App.RegistrationSync
{
	internal interface IEntryProcessor
	{
		Type EntryType { get; }
		Task<global::Commands.C> ProcessEntry(global::Commands.D entry, CancellationToken cancellationToken);
	}
}

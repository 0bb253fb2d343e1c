/*
 * Disposable writer whose content is written out to a stream the caller supplies.
 */
using System;
using System.IO;

namespace EscPosRendering
{
	internal interface IStreamWriter : IDisposable
	{
		void WriteTo(Stream stream);
	}
}

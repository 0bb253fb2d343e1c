using WellaLio.Core.Printing.Models;

namespace App.Printing;

/// <summary>The logo stored in the printer's memory that heads each receipt.</summary>
internal interface ILogo
{
	bool Enabled { get; }

	byte MemoryAddress { get; }

	LogoSize Size { get; }
}

internal sealed record LogoOptions(bool Enabled, byte MemoryAddress, LogoSize Size) : ILogo;

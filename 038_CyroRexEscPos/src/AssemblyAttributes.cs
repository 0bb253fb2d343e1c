using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CyroRex.EscPos.Tests")]

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CyroRex.Portos.Tests")]

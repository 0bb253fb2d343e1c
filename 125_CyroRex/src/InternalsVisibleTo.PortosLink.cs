using System.Runtime.CompilerServices;

// Portos Link (generation 2) is the second program built on the shell.
[assembly: InternalsVisibleTo("PortosLink.Gen2")]

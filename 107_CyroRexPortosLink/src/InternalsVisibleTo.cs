using System.Runtime.CompilerServices;

// The App that loads the Link modules (SharedModule is internal) and the tests of the modules.
[assembly: InternalsVisibleTo("PortosLink.Gen2")]
[assembly: InternalsVisibleTo("PortosLink.Modules.Tests")]

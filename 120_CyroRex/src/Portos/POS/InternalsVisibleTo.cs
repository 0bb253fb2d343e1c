using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PortosPOS.Tests")]

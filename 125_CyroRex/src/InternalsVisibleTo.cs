using System.Runtime.CompilerServices;

// The programs built on the shell set the modules' static options and register the shell's types.
[assembly: InternalsVisibleTo("PortosPOS")]
[assembly: InternalsVisibleTo("PortosPOS.Tests")]

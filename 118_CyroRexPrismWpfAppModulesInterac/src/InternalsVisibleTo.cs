using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CyroRex.PrismWpfApp.Modules.Interactivity.Tests")]

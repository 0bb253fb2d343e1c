using CyroRex.Portos.Link.Configuration;
using Microsoft.Extensions.Logging;
using Serilog;
using System;
using System.Windows;

namespace CyroRex.Portos.Link
{
	/// <summary>
	/// Creates the paths and the logger factory (daily rolling log files) and runs the bootstrapper,
	/// which shows the shell.
	/// </summary>
	sealed class App : Application
	{
		[STAThread]
		public static void Main()
		{
			new App().Run();
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// The KROS Omega export files are written in windows-1250.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

#if DEBUG
			var pathResolver = new PathResolver(isDebug: true);
#else
			var pathResolver = new PathResolver(isDebug: false);
#endif
			var loggerFactory = new LoggerFactory().AddSerilog(
				new LoggerConfiguration().MinimumLevel.Debug().WriteTo.RollingFile(pathResolver.LogsRollingFileNameFormat).CreateLogger(),
				dispose: true);

			new Bootstrapper(pathResolver, loggerFactory).Run();
		}
	}
}

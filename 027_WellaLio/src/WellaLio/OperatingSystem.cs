namespace WellaLio;

/// <summary>
/// The platforms the client reports (see <see cref="OperatingSystemInfo"/>).
/// </summary>
public enum OperatingSystem
{
	Windows,
	MacOS,
	Linux,
	Android,
}

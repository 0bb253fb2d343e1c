namespace WellaLio.API.Middlewares;

// Options for the SinglePageApplication middleware.
public class SinglePageApplicationOptions
{
	// Gets or sets the default file path.
	public string DefaultFileName { get; set; } = null!;

	// Gets or sets  value indicating where the default page must have cache control modified
	public bool DisableCacheForDefaultFile { get; set; } = false;
}

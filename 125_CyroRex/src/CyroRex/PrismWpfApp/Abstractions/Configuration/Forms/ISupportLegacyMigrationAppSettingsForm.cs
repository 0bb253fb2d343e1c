using Microsoft.Extensions.Configuration;

namespace CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;

/// <summary>
/// A settings form that can take its values from the legacy settings file.
/// </summary>
public interface ISupportLegacyMigrationAppSettingsForm
{
    void BindFromLegacySettings(IConfiguration configuration);
}

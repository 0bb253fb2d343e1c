namespace App.Device;

internal sealed class FeatureRequest
{
}

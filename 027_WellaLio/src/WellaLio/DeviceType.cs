namespace WellaLio;

public enum DeviceType
{
    /// <summary>
    /// Values are implicit: SdCard is 0 and SerialPort is 1. Reordering changes any numeric form.
    /// </summary>
    SdCard,
    SerialPort,
}

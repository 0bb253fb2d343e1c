namespace ChduLite.Initialization;

/// <summary>
/// A serial port found on the machine, by its name.
/// </summary>
internal sealed class PortDescriptor
{
    public PortDescriptor(string portName)
    {
        PortName = portName;
    }

    public string PortName { get; }
}

namespace CyroRex.Portos.API
{
    public partial class Startup
    {
    }
}

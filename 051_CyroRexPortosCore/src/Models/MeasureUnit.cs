/*
 * Units of mass, volume and length, with each group listed from smallest to largest.
 */
namespace CyroRex.Portos.Core.Models
{
    public enum MeasureUnit
    {
        g,
        dag,
        kg,
        ml,
        dl,
        l,
        mm,
        cm,
        dm,
        m
    }
}

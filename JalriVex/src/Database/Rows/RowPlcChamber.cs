/*
 * Pairs a PLC number with the chamber number it maps to.
 */
namespace JalriVex.Database.Rows
{
    public class RowPlcChamber : RoBase
    {
        internal int Plc { get; set; }
        internal int Chamber { get; set; }
    }
}

/*
 * Offers five positions with default LeftBorder; RightmostGridLine (3) precedes LeftmostGridLine
 * (4).
 */
namespace OnlinePlots.Plots.Elements
{
    public enum VerticalLabelStripPosition
    {
        LeftBorder,
        RightBorder,
        AxisGridLine,
        RightmostGridLine,
        LeftmostGridLine,
    }
}

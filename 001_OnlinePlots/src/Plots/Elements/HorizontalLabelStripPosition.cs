/*
 * Offers five strip positions; an uninitialized value holds LowerBorder, the zero member.
 */
namespace OnlinePlots.Plots.Elements
{
    public enum HorizontalLabelStripPosition
    {
        LowerBorder,
        UpperBorder,
        AxisGridLine,
        LowestGridLine,
        HighestGridLine,
    }
}

/*
 * Offers three choices; an uninitialized InterpolationType field holds Step, the zero member.
 */
namespace OnlinePlots.Plots.DataSets
{
    public enum InterpolationType
    {
        Step,
        Linear,
        Spline,
    }
}

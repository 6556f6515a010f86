namespace MathCompiler.Executables
{
    /// <summary>
    /// A node of a compiled definition: computes its value for a given x
    /// </summary>
    public abstract class Executable
    {
        public abstract double Execute(double x);
    }
}

/*
 * A leaf node holding a number from the definition, returned whatever x is.
 */
namespace MathCompiler.Executables
{
    internal class Constant : Executable
    {
        private readonly double value;

        public Constant(double value)
        {
            this.value = value;
        }

        public override double Execute(double x)
        {
            return value;
        }
    }
}

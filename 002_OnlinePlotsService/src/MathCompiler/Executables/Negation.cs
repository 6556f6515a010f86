/*
 * A unary minus node: evaluates its operand for x and flips the sign, so nesting two gives x back.
 */
namespace MathCompiler.Executables
{
    internal class Negation : Executable
    {
        private readonly Executable operand;

        public Negation(Executable operand)
        {
            this.operand = operand;
        }

        public override double Execute(double x)
        {
            return -operand.Execute(x);
        }
    }
}

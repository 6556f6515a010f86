/*
 * Evaluates one operator node: both operands are computed for the same x, left before right, and
 * then combined by the stored symbol.
 */
using System;

namespace MathCompiler.Executables
{
    /// <summary>
    /// One of + - * / ^ applied to two operands
    /// </summary>
    internal class BinaryOperation : Executable
    {
        private readonly char operation;
        private readonly Executable left;
        private readonly Executable right;

        public BinaryOperation(char operation, Executable left, Executable right)
        {
            this.operation = operation;
            this.left = left;
            this.right = right;
        }

        public override double Execute(double x)
        {
            double a = left.Execute(x);
            double b = right.Execute(x);
            switch (operation)
            {
                case '+': return a + b;
                case '-': return a - b;
                case '*': return a * b;
                case '/': return a / b;
                // Every symbol other than the four arithmetic ones lands here as a power. Division
                // follows double rules, so 1 / 0 gives positive infinity.
                default: return Math.Pow(a, b);
            }
        }
    }
}

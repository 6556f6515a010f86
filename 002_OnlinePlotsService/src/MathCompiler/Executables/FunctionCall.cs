/*
 * A call node that looks its name up in a static table of one-argument math functions each time it
 * runs, then applies the function found to its argument's value for the current x.
 */
using System;
using System.Collections.Generic;

namespace MathCompiler.Executables
{
    /// <summary>
    /// A one-argument function called by name; a name that isn't known is an error when it runs
    /// </summary>
    internal class FunctionCall : Executable
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so "Sin" is unknown. Angles are in
        /// radians, ctg is 1 / tan, and log is the natural logarithm.
        /// </summary>
        private static readonly Dictionary<string, Func<double, double>> functions =
            new Dictionary<string, Func<double, double>>
            {
                { "sin", Math.Sin },
                { "cos", Math.Cos },
                { "tg", Math.Tan },
                { "ctg", a => 1 / Math.Tan(a) },
                { "log", Math.Log },
                { "exp", Math.Exp },
                { "sqrt", Math.Sqrt },
                { "abs", Math.Abs },
            };

        private readonly string name;
        private readonly Executable argument;

        public FunctionCall(string name, Executable argument)
        {
            this.name = name;
            this.argument = argument;
        }

        public override double Execute(double x)
        {
            Func<double, double> function;
            // The lookup happens on every Execute, so an unknown name compiles and fails only when
            // evaluated, before its argument is computed.
            if (!functions.TryGetValue(name, out function))
            {
                throw new MathCompilerException(string.Format("Unknown function '{0}'", name));
            }
            return function(argument.Execute(x));
        }
    }
}

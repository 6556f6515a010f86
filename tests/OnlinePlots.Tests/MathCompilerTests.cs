/*
 * xUnit tests compile definitions and run them for chosen x. They check precedence, associativity
 * and the conditional, parse errors with their positions, and names that fail only at run time.
 * Some cases wrap the compiled tree in ContinousPlotDataSet to see where NaN and infinity come
 * out.
 */
using System;
using MathCompiler;
using MathCompiler.Executables;
using OnlinePlots.Plots.DataSets;
using Xunit;

namespace OnlinePlots.Tests
{
    public class MathCompilerTests
    {
        private static double Value(string definition, double x)
        {
            return Compiler.Compile(definition).Execute(x);
        }

        [Fact]
        public void HelpPanelSamplesAsThePlotSeesThem()
        {
            // Wraps each compiled definition in a data set, so run-time exceptions come back as
            // NaN.
            Func<string, PlotDataSet> plotted = definition =>
            {
                Executable executable = Compiler.Compile(definition);
                return new ContinousPlotDataSet(x => executable.Execute(x));
            };

            Assert.Equal(0.25, plotted("1 / x").GetValue(4), 12);
            // Dividing doubles gives infinity at 0, not an exception.
            Assert.True(double.IsPositiveInfinity(plotted("1 / x").GetValue(0)));
            Assert.Equal(Math.Log(3), plotted("log(x)").GetValue(3), 12);
            // Math.Log of a negative number is NaN in itself, so no exception is involved.
            Assert.True(double.IsNaN(plotted("log(x)").GetValue(-1)));
            Assert.Equal(Math.Sqrt(2), plotted("sqrt(x)").GetValue(2), 12);
            Assert.Equal(1.5 * Math.Sin(1.5), plotted("x * sin(x)").GetValue(1.5), 12);
            // At x = 1 the condition 1 - 2 = -1 isn't positive, so the else branch gives x. At x =
            // 3 the condition is 1 and tg(3) is taken.
            Assert.Equal(1, plotted("x - 2 ? tg(x) : x").GetValue(1), 12);
            Assert.Equal(Math.Tan(3), plotted("x - 2 ? tg(x) : x").GetValue(3), 12);
        }

        [Fact]
        public void PrecedenceAssociativityAndFunctions()
        {
            Assert.Equal(7, Value("1 + 2 * 3", 0));
            Assert.Equal(9, Value("(1 + 2) * 3", 0));
            Assert.Equal(3, Value("10 - 4 - 3", 0));
            Assert.Equal(1, Value("8 / 4 / 2", 0));
            // Right-associative: 2 ^ 9 = 512, not 8 ^ 2 = 64.
            Assert.Equal(512, Value("2 ^ 3 ^ 2", 0));
            // Minus binds looser than ^: -(2 ^ 2) = -4.
            Assert.Equal(-4, Value("-x ^ 2", 2));
            Assert.Equal(0.5, Value("2 ^ -1", 0));
            Assert.Equal(3, Value("--x", 3));
            // ".5" and "3." are both valid numbers.
            Assert.Equal(-1.5, Value("-.5 * 3.", 0));
            Assert.Equal(Math.Cos(1) + 1 / Math.Tan(1) + Math.Exp(1) + 2, Value("cos(x)+ctg(x)+exp(x)+abs(-2)", 1), 12);
        }

        [Fact]
        public void ConditionalIsLowestAndTakesOnlyPositiveAsTrue()
        {
            Assert.Equal(2, Value("0 ? 1 : 2", 0));
            Assert.Equal(5, Value("1 ? 2 + 3 : 4", 0));
            // This parses as x ? 10 : ((x + 1) ? 20 : 30). At 0 the first condition fails and 1 >
            // 0 picks 20; at -5 both conditions fail.
            Assert.Equal(20, Value("x ? 10 : x + 1 ? 20 : 30", 0));
            Assert.Equal(30, Value("x ? 10 : x + 1 ? 20 : 30", -5));
            // At -1 the bracket gives 4, and 4 + 3 = 7. Without brackets the + would join the else
            // branch.
            Assert.Equal(7, Value("(x ? 3 : 4) + 3", -1));
        }

        /// <summary>
        /// Cases: an empty text lacks an operand, '#' starts no token, "(x" lacks ')', "x)" leaves
        /// text over, "1 ? 2" lacks ':', and "1.2.3" is one malformed number.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("1 + #")]
        [InlineData("(x")]
        [InlineData("x)")]
        [InlineData("1 ? 2")]
        [InlineData("1.2.3")]
        public void MalformedDefinitionsThrowWhenCompiled(string definition)
        {
            Assert.Throws<MathCompilerException>(() => Compiler.Compile(definition));
        }

        [Fact]
        public void ErrorsSayWhere()
        {
            // The space after 2 is skipped, so the error names '#' at index 2, shown 1-based as
            // position 3.
            Assert.Contains("position 3", Assert.Throws<MathCompilerException>(() => Compiler.Compile("2 # x")).Message);
            Assert.Contains("end", Assert.Throws<MathCompilerException>(() => Compiler.Compile("(x")).Message);
        }

        [Fact]
        public void UnknownNamesCompileAndThrowWhenRun()
        {
            Executable variable = Compiler.Compile("y + 1");
            Assert.Throws<MathCompilerException>(() => variable.Execute(0));
            Executable function = Compiler.Compile("foo(x)");
            Assert.Throws<MathCompilerException>(() => function.Execute(0));
            // Inside a data set the run-time exception becomes NaN.
            Assert.True(double.IsNaN(new ContinousPlotDataSet(x => function.Execute(x)).GetValue(0)));
        }
    }
}

/*
 * Parses a definition by recursive descent over one string, with a shared cursor that only moves
 * forward. Each Parse method handles one precedence level and takes its operands from the next
 * tighter level, so the nesting of calls sets the shape of the tree, and brackets restart at the
 * loosest level. Accept skips spaces and consumes one symbol, Expect makes that symbol mandatory,
 * and Compile checks that only spaces are left.
 */
using System.Globalization;
using MathCompiler.Executables;

namespace MathCompiler
{
    /// <summary>
    /// Compiles the definition of a function of x into a tree of executables. From the lowest
    /// precedence up: c ? a : b (a where c is greater than zero, else b), + and -, * and /, unary
    /// minus, ^ (right-associative), then numbers, names, function calls and brackets.
    /// </summary>
    public class Compiler
    {
        private readonly string text;
        private int position;

        private Compiler(string text)
        {
            // A null definition counts as empty, so it fails with "Operand expected at the end of
            // the definition" rather than with a null reference.
            this.text = text ?? string.Empty;
        }

        /// <summary>
        /// Compiles the definition, or throws a MathCompilerException that says what is wrong and
        /// where. Names are looked up when the result runs.
        /// </summary>
        public static Executable Compile(string text)
        {
            var compiler = new Compiler(text);
            var result = compiler.ParseConditional();
            compiler.SkipWhiteSpace();
            // Catches text the grammar can't continue with: for "x)" the parse stops before ')',
            // and this reports "Operator expected at position 2, not ')'".
            if (compiler.position < compiler.text.Length) throw compiler.Error("Operator expected");
            return result;
        }

        private Executable ParseConditional()
        {
            var condition = ParseAdditive();
            if (!Accept('?')) return condition;
            // Both branches are parsed at the loosest level, so "a ? b : c ? d : e" nests as a ? b
            // : (c ? d : e). The condition is additive, so a conditional used as a condition needs
            // brackets.
            var whenPositive = ParseConditional();
            Expect(':');
            return new Conditional(condition, whenPositive, ParseConditional());
        }

        private Executable ParseAdditive()
        {
            var result = ParseMultiplicative();
            // The loop folds to the left, so "10 - 4 - 3" is (10 - 4) - 3 = 3.
            while (true)
            {
                if (Accept('+')) result = new BinaryOperation('+', result, ParseMultiplicative());
                else if (Accept('-')) result = new BinaryOperation('-', result, ParseMultiplicative());
                else return result;
            }
        }

        private Executable ParseMultiplicative()
        {
            var result = ParseUnary();
            while (true)
            {
                if (Accept('*')) result = new BinaryOperation('*', result, ParseUnary());
                else if (Accept('/')) result = new BinaryOperation('/', result, ParseUnary());
                else return result;
            }
        }

        private Executable ParseUnary()
        {
            // Recursing here allows "--x", and because the operand comes from ParsePower, "-x ^ 2"
            // means -(x ^ 2).
            if (Accept('-')) return new Negation(ParseUnary());
            return ParsePower();
        }

        private Executable ParsePower()
        {
            var result = ParsePrimary();
            // The exponent comes from ParseUnary, which leads back here, so "2 ^ 3 ^ 2" is 2 ^ (3
            // ^ 2) and "2 ^ -1" is accepted.
            if (Accept('^')) result = new BinaryOperation('^', result, ParseUnary());
            return result;
        }

        private Executable ParsePrimary()
        {
            if (Accept('('))
            {
                var result = ParseConditional();
                Expect(')');
                return result;
            }
            int start = position;
            // Digits and dots are taken greedily, so "1.2.3" is read whole and then rejected by
            // TryParse. The invariant culture makes '.' the decimal separator.
            if (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.'))
            {
                while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.')) position++;
                string number = text.Substring(start, position - start);
                double value;
                if (!double.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                {
                    throw new MathCompilerException(string.Format("Malformed number '{0}' at position {1}", number, start + 1));
                }
                return new Constant(value);
            }
            if (position < text.Length && char.IsLetter(text[position]))
            {
                while (position < text.Length && char.IsLetterOrDigit(text[position])) position++;
                string name = text.Substring(start, position - start);
                // Without a bracket the name becomes a variable. Names are checked only when the
                // tree runs.
                if (!Accept('(')) return new Variable(name);
                var argument = ParseConditional();
                Expect(')');
                return new FunctionCall(name, argument);
            }
            throw Error("Operand expected");
        }

        private void SkipWhiteSpace()
        {
            while (position < text.Length && char.IsWhiteSpace(text[position])) position++;
        }

        private bool Accept(char symbol)
        {
            // Spaces are skipped even when the symbol doesn't match, so Error points at the next
            // non-space character: in "2 # x" that is '#' at position 3.
            SkipWhiteSpace();
            if (position < text.Length && text[position] == symbol)
            {
                position++;
                return true;
            }
            return false;
        }

        private void Expect(char symbol)
        {
            if (!Accept(symbol)) throw Error(string.Format("'{0}' expected", symbol));
        }

        /// <summary>
        /// Returns the exception for callers to throw, and counts positions from 1.
        /// </summary>
        private MathCompilerException Error(string expected)
        {
            if (position >= text.Length)
            {
                return new MathCompilerException(string.Format("{0} at the end of the definition", expected));
            }
            return new MathCompilerException(
                string.Format("{0} at position {1}, not '{2}'", expected, position + 1, text[position]));
        }
    }
}

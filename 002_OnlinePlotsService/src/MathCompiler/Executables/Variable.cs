namespace MathCompiler.Executables
{
    /// <summary>
    /// A name used without brackets: x is the argument, any other name is an error when it runs
    /// </summary>
    internal class Variable : Executable
    {
        private readonly string name;

        public Variable(string name)
        {
            this.name = name;
        }

        public override double Execute(double x)
        {
            if (name != "x") throw new MathCompilerException(string.Format("Unknown variable '{0}'", name));
            return x;
        }
    }
}

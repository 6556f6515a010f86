namespace MathCompiler.Executables
{
    /// <summary>
    /// c ? a : b gives a where c is greater than zero, else b
    /// </summary>
    internal class Conditional : Executable
    {
        private readonly Executable condition;
        private readonly Executable whenPositive;
        private readonly Executable otherwise;

        public Conditional(Executable condition, Executable whenPositive, Executable otherwise)
        {
            this.condition = condition;
            this.whenPositive = whenPositive;
            this.otherwise = otherwise;
        }

        public override double Execute(double x)
        {
            return condition.Execute(x) > 0 ? whenPositive.Execute(x) : otherwise.Execute(x);
        }
    }
}

using System;

namespace MathCompiler
{
    /// <summary>
    /// A definition that doesn't parse (thrown by Compiler.Compile), or a name that is neither x
    /// nor a known function (thrown when the compiled definition runs)
    /// </summary>
    public class MathCompilerException : Exception
    {
        public MathCompilerException(string message)
            : base(message)
        {
        }
    }
}

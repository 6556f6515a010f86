/*
 * Maps a value v to sign(v) × Coeff × LogBase^|v| and maps back with sign(s) × the LogBase
 * logarithm of |s|/Coeff. With base 10 and Coeff 1, 2 becomes 100, -2 becomes -100 and 0 becomes
 * 0, and unscaling 100 gives 2.
 */
using System;

namespace OnlinePlots.Plots.Scales
{
    public class LogarithmicScale : Scale
    {
        private double logBase = 10.0;
        private double coeff  = 1.0;
        
        public LogarithmicScale(double logBase)
        {
            this.logBase = logBase;
        }

        /// <summary>
        /// Sets the base through the one-argument constructor and then the coefficient; with the
        /// one-argument form, Coeff stays 1.
        /// </summary>
        public LogarithmicScale(double logBase, double coeff):this(logBase)
        {
            this.coeff = coeff;
        }
         public double LogBase
         {
            get
            {
                return logBase;
            }
            set
            {
                logBase = value;
            }
         }

         public double Coeff
         {
             get
             {
                 return coeff;
             }
             set
             {
                coeff=value;
             }
         }

         public override double GetScaledValue(double initialValue)
         {
             return Math.Sign(initialValue)*Coeff * Math.Pow(LogBase, Math.Abs(initialValue));
         }
         public override double GetUnscaledValue(double scaledValue)
         {
             return Math.Sign(scaledValue) * Math.Log(Math.Abs(scaledValue)/ Coeff, LogBase);
         }
    }
}

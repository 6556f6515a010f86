using System;
using System.Collections.Generic;

using OnlinePlots.Diagrams;
using OnlinePlots.Plots.Elements;

namespace OnlinePlots.Plots.DataSets
{
    /// <summary>
    /// Класс задания графика по дискретным точкам
    /// </summary>
    public class DiscretePlotDataSet : PlotDataSet
    {
        /// <summary>
        /// Список значений аргумента
        /// </summary>
        protected List<double> argumentValues;

        /// <summary>
        /// Список значений функции. Обязан быть одного размера с argumentValues
        /// </summary>
        protected List<double> functionValues;

        /// <summary>
        /// Тип интерирования данных
        /// </summary>
        protected InterpolationType interpolationType;
        
        /// <summary>
        /// Свойство, задающее значение функции при нижней границе аргумента
        /// </summary>
        protected double lowerArgumentFunctionValue;
        
        /// <summary>
        /// Значение, задающее значение функции при нижней границе аргумента
        /// </summary>
        public double LowerArgumentFunctionValue { get { return this.lowerArgumentFunctionValue; } set { this.lowerArgumentFunctionValue = value; } }

        /// <summary>
        /// Свойство, задающее значение функции при высоойм высоком аргументе
        /// </summary>
        protected double higherArgumentFunctionValue;

        /// <summary>
        /// Значение, задающее значение функции при высоком высоком аргументе
        /// </summary>
        public double HigherArgumentFunctionValue { get { return this.higherArgumentFunctionValue; } set { this.higherArgumentFunctionValue = value; } }

        /// <summary>
        /// Основной конструктор. Задает значения для всех вычисляемых параметров
        /// </summary>
        /// <param name="argumentValues">Список значений аргумента</param>
        /// <param name="functionValues">Список значений функции. Обязан быть одного размера с argumentValues</param>
        /// <param name="interpolationType">Тип интерирования данных</param>
        /// <param name="lowerArgumentFunctionValue">Значение функции при аргументе меньше нижней границы аргумента</param>
        /// <param name="higherArgumentFunctionValue">Значение функции при аргументе больше верхней границы аргумента</param>
        public DiscretePlotDataSet(
            IEnumerable<double> argumentValues,
            IEnumerable<double> functionValues,
            InterpolationType interpolationType,
            double lowerArgumentFunctionValue,
            double higherArgumentFunctionValue)
        {
            double[] arguments = new List<double>(argumentValues).ToArray();
            double[] values = new List<double>(functionValues).ToArray();
            Array.Sort(arguments, values);
            this.argumentValues = new List<double>(arguments);
            this.functionValues = new List<double>(values);

            this.interpolationType = interpolationType;
            this.lowerArgumentFunctionValue = lowerArgumentFunctionValue;
            this.higherArgumentFunctionValue = higherArgumentFunctionValue;
        }

        /// <summary>
        /// Вспомогательный конструктор. Задает нижние и верхние значения для нижней и верхней границы аргументов
        /// значениями 1й и последней точек соответсвенно
        /// </summary>
        /// <param name="argumentValues">Список значений аргумента</param>
        /// <param name="functionValues">Список значений функции. Обязан быть одного размера с argumentValues</param>
        /// <param name="interpolationType">Тип интерирования данных</param>
        public DiscretePlotDataSet(IEnumerable<double> argumentValues, IEnumerable<double> functionValues, InterpolationType interpolationType) :
            this(argumentValues, functionValues, interpolationType, 0.0, 0.0)
        {
            this.lowerArgumentFunctionValue = (this.functionValues.Count > 0) ? this.functionValues[0] : 0.0;
            this.higherArgumentFunctionValue = (this.functionValues.Count > 0) ? this.functionValues[this.functionValues.Count - 1] : 0.0;
        }

        /// <summary>
        /// Вспомогательный конструктор. Принимает список точек функции, начальную точку аргумента и шаг аргумента
        /// </summary>
        /// <param name="argumentStartValue">Значение точки аргумента для 1го значения списка функции</param>
        /// <param name="argumentStep">Шаг аргумента</param>
        /// <param name="functionValues">Список значений функции</param>
        /// <param name="interpolationType">Тип инетрирования данных.</param>
        public DiscretePlotDataSet(double argumentStartValue, double argumentStep, IEnumerable<double> functionValues, InterpolationType interpolationType) :
            this(new List<double>(), functionValues, interpolationType)
        {
            // Добавляем аргументы
            for (int argumentCounter = 0; argumentCounter < this.functionValues.Count; argumentCounter++)
            {
                this.argumentValues.Add(argumentStartValue + argumentStep * argumentCounter);
            }
        }

        /// <summary>
        /// Получить данные в точке
        /// </summary>
        /// <param name="argument">Значение аргумента</param>
        /// <returns>Значение функции</returns>
        public override double GetValue(double argument)
        {
            // Находим позицию значение аргумента
            int pos = this.argumentValues.BinarySearch(argument);

            // Если нашли, то возвращаем данные
            if (pos >= 0)
            {
                return this.functionValues[pos];
            }
            pos = ~pos;

            // Интерполируем данные, если необходимо
            if (this.interpolationType == InterpolationType.Linear)
            {
                // Если меньше данных аргумента или больше, возвращаем константы
                if (pos == 0)
                {
                    return LowerArgumentFunctionValue;
                }
                if (pos == this.argumentValues.Count)
                {
                    return HigherArgumentFunctionValue;
                }

                // Интерполируем
                return this.functionValues[pos - 1] + (argument - this.argumentValues[pos - 1]) * (this.functionValues[pos] - this.functionValues[pos - 1]) / (this.argumentValues[pos] - this.argumentValues[pos - 1]);
            }
            else if (this.interpolationType == InterpolationType.Step)
            {
                // Если меньше данных аргумента или больше, возвращаем константы
                if (pos == 0)
                {
                    return LowerArgumentFunctionValue;
                }
                if (pos == this.argumentValues.Count)
                {
                    return HigherArgumentFunctionValue;
                }

                // Возвращаем значение ближайшего аргумента
                return this.functionValues[pos];
            }
            else if (this.interpolationType == InterpolationType.Spline)
            {
                // Если меньше данных аргумента или больше, возвращаем константы
                if (pos == 0)
                {
                    return LowerArgumentFunctionValue;
                }
                if (pos == this.argumentValues.Count)
                {
                    return HigherArgumentFunctionValue;
                }

                // Интерполируем кубическим сплайном
                // вычисляем координаты
                double t = (argument - this.argumentValues[pos - 1]) / (this.argumentValues[pos] - this.argumentValues[pos - 1]);
                double d0 = 0;
                if (pos > 1)
                {
                    d0 = this.functionValues[pos] - this.functionValues[pos - 2];
                }
                else
                {
                    double mirroredValue = this.functionValues[pos - 1] - (this.functionValues[pos] - this.functionValues[pos - 1]);
                    d0 = this.functionValues[pos] - mirroredValue;
                }
                double d1 = 0;
                if (pos < this.argumentValues.Count - 1)
                {
                    d1 = this.functionValues[pos + 1] - this.functionValues[pos - 1];
                }
                else
                {
                    d1 = 2 * (this.functionValues[pos] - this.functionValues[pos - 1]);
                }

                double fi = this.functionValues[pos - 1];
                double fi1 = this.functionValues[pos];
                
                return (2 * t * t * t - 3 * t * t + 1) * fi +
                    (t * t * t - 2 * t * t + t) * d0 / 2 +
                    (-2 * t * t * t + 3 * t * t) * fi1 +
                    (t * t * t - t * t) * d1 / 2;
            }

            return 0.0;
        }
    }
}

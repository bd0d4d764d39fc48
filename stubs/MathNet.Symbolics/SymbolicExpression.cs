// Stand-in for MathNet.Symbolics, which no registry here serves: the expression wrapper 001_App
// builds unit conversions with (variables, arithmetic, substitution, evaluation, printing).
using System;
using System.Collections.Generic;

namespace MathNet.Symbolics
{
    /// <summary>A real number given to or got from an evaluation.</summary>
    [Serializable]
    public sealed class FloatingPoint
    {
        private FloatingPoint(double value)
        {
            RealValue = value;
        }

        public double RealValue { get; }

        public static implicit operator FloatingPoint(double value) => new FloatingPoint(value);

        public override string ToString() => RealValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Serializable]
    public sealed class SymbolicExpression
    {
        public SymbolicExpression(Expression expression)
        {
            Expression = expression ?? throw new ArgumentNullException(nameof(expression));
        }

        public Expression Expression { get; }

        /// <summary>The name, when the expression is one variable; otherwise an error.</summary>
        public string VariableName => (Expression as VariableExpression)?.Name
            ?? throw new InvalidOperationException("The expression " + Expression + " is not a variable.");

        public static SymbolicExpression Variable(string name) => new SymbolicExpression(Expression.Symbol(name));

        /// <summary>Puts replacement wherever the variable stands.</summary>
        public SymbolicExpression Substitute(SymbolicExpression variable, SymbolicExpression replacement)
        {
            return new SymbolicExpression(Expression.Substitute(variable.VariableName, replacement.Expression));
        }

        /// <summary>The value, with each variable's value taken from symbols.</summary>
        public FloatingPoint Evaluate(IDictionary<string, FloatingPoint> symbols)
        {
            return Expression.Evaluate(symbols);
        }

        public override string ToString() => Expression.ToString();

        public static implicit operator SymbolicExpression(double value) => new SymbolicExpression(Expression.Number(value));

        /// <summary>A text stands for the variable of that name (001_App passes unit symbols such as "Mass (1)").</summary>
        public static implicit operator SymbolicExpression(string name) => Variable(name);

        public static SymbolicExpression operator +(SymbolicExpression a, SymbolicExpression b) => new SymbolicExpression(Expression.Binary('+', a.Expression, b.Expression));

        public static SymbolicExpression operator -(SymbolicExpression a, SymbolicExpression b) => new SymbolicExpression(Expression.Binary('-', a.Expression, b.Expression));

        public static SymbolicExpression operator *(SymbolicExpression a, SymbolicExpression b) => new SymbolicExpression(Expression.Binary('*', a.Expression, b.Expression));

        public static SymbolicExpression operator /(SymbolicExpression a, SymbolicExpression b) => new SymbolicExpression(Expression.Binary('/', a.Expression, b.Expression));
    }

    /// <summary>
    /// Holds the evaluation function. C# forbids a member named like its class, and the callers
    /// write Evaluate.Evaluate(symbols, expression), so the class below inherits it from here.
    /// </summary>
    public abstract class EvaluateFunctions
    {
        /// <summary>The value of the expression, each variable's value taken from symbols (which may be null when it has none).</summary>
        public static FloatingPoint Evaluate(IDictionary<string, FloatingPoint> symbols, Expression expression)
        {
            return expression.Evaluate(symbols);
        }
    }

    public sealed class Evaluate : EvaluateFunctions
    {
        private Evaluate()
        {
        }
    }
}

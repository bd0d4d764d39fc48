// Stand-in for MathNet.Symbolics, which no registry here serves: a small expression tree with the
// parts 001_App builds and reads (numbers, variables, + - * / ^, unary minus, a few functions),
// folding numbers and dropping neutral terms as it is built, and printing itself in infix form.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MathNet.Symbolics
{
    [Serializable]
    public abstract class Expression
    {
        internal abstract double Evaluate(IDictionary<string, FloatingPoint> symbols);

        internal abstract Expression Substitute(string variable, Expression replacement);

        /// <summary>Binding strength when printed: sums 1, products 2, powers 3, atoms 4.</summary>
        internal abstract int Precedence { get; }

        internal static Expression Number(double value) => new NumberExpression(value);

        internal static Expression Symbol(string name) => new VariableExpression(name);

        /// <summary>Builds a binary operation, folding two numbers and dropping 0 and 1 where they change nothing.</summary>
        internal static Expression Binary(char op, Expression left, Expression right)
        {
            double? a = (left as NumberExpression)?.Value;
            double? b = (right as NumberExpression)?.Value;
            if (a.HasValue && b.HasValue)
            {
                return Number(Apply(op, a.Value, b.Value));
            }
            switch (op)
            {
                case '+':
                    if (a == 0) return right;
                    if (b == 0) return left;
                    break;
                case '-':
                    if (b == 0) return left;
                    break;
                case '*':
                    if (a == 1) return right;
                    if (b == 1) return left;
                    if (a == 0 || b == 0) return Number(0);
                    break;
                case '/':
                    if (b == 1) return left;
                    break;
                case '^':
                    if (b == 1) return left;
                    if (b == 0) return Number(1);
                    break;
            }
            return new BinaryExpression(op, left, right);
        }

        internal static Expression Negate(Expression operand)
        {
            return operand is NumberExpression number ? Number(-number.Value) : new FunctionExpression("-", operand);
        }

        internal static Expression Function(string name, Expression argument)
        {
            var function = new FunctionExpression(name, argument);
            return argument is NumberExpression ? Number(function.Evaluate(null)) : function;
        }

        internal static double Apply(char op, double a, double b)
        {
            switch (op)
            {
                case '+': return a + b;
                case '-': return a - b;
                case '*': return a * b;
                case '/': return a / b;
                default: return Math.Pow(a, b);
            }
        }

        internal string ToString(int outerPrecedence, bool rightOperand)
        {
            string text = ToString();
            return Precedence < outerPrecedence || (rightOperand && Precedence == outerPrecedence) ? "(" + text + ")" : text;
        }
    }

    [Serializable]
    internal sealed class NumberExpression : Expression
    {
        internal NumberExpression(double value)
        {
            Value = value;
        }

        internal double Value { get; }

        internal override int Precedence => Value < 0 ? 1 : 4;

        internal override double Evaluate(IDictionary<string, FloatingPoint> symbols) => Value;

        internal override Expression Substitute(string variable, Expression replacement) => this;

        public override string ToString() => Value.ToString("R", CultureInfo.InvariantCulture);
    }

    [Serializable]
    internal sealed class VariableExpression : Expression
    {
        internal VariableExpression(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        internal override int Precedence => 4;

        /// <summary>Takes the variable's value from the symbols; a missing one is an error.</summary>
        internal override double Evaluate(IDictionary<string, FloatingPoint> symbols)
        {
            if (symbols == null || !symbols.TryGetValue(Name, out FloatingPoint value))
            {
                throw new KeyNotFoundException("No value for the variable " + Name + ".");
            }
            return value.RealValue;
        }

        internal override Expression Substitute(string variable, Expression replacement) => Name == variable ? replacement : this;

        public override string ToString() => Name;
    }

    [Serializable]
    internal sealed class BinaryExpression : Expression
    {
        private readonly char op;
        private readonly Expression left;
        private readonly Expression right;

        internal BinaryExpression(char op, Expression left, Expression right)
        {
            this.op = op;
            this.left = left;
            this.right = right;
        }

        internal override int Precedence => op == '+' || op == '-' ? 1 : op == '^' ? 3 : 2;

        internal override double Evaluate(IDictionary<string, FloatingPoint> symbols) => Apply(op, left.Evaluate(symbols), right.Evaluate(symbols));

        internal override Expression Substitute(string variable, Expression replacement) =>
            Binary(op, left.Substitute(variable, replacement), right.Substitute(variable, replacement));

        // Powers group to the right, the other operators to the left.
        public override string ToString()
        {
            string a = left.ToString(Precedence, op == '^');
            string b = right.ToString(Precedence, op != '^' && op != '+' && op != '*');
            return Precedence == 1 ? a + " " + op + " " + b : a + op + b;
        }
    }

    [Serializable]
    internal sealed class FunctionExpression : Expression
    {
        private readonly string name;
        private readonly Expression argument;

        internal FunctionExpression(string name, Expression argument)
        {
            this.name = name;
            this.argument = argument;
        }

        internal override int Precedence => name == "-" ? 1 : 4;

        internal override double Evaluate(IDictionary<string, FloatingPoint> symbols)
        {
            double x = argument.Evaluate(symbols);
            switch (name)
            {
                case "-": return -x;
                case "sqrt": return Math.Sqrt(x);
                case "abs": return Math.Abs(x);
                case "exp": return Math.Exp(x);
                case "ln": return Math.Log(x);
                case "log": return Math.Log10(x);
                case "sin": return Math.Sin(x);
                case "cos": return Math.Cos(x);
                case "tan": return Math.Tan(x);
                default: throw new InvalidOperationException("Unknown function " + name + ".");
            }
        }

        internal override Expression Substitute(string variable, Expression replacement) =>
            name == "-" ? Negate(argument.Substitute(variable, replacement)) : Function(name, argument.Substitute(variable, replacement));

        public override string ToString() => name == "-" ? "-" + argument.ToString(2, false) : name + "(" + argument + ")";
    }
}

// Stand-in for MathNet.Symbolics, which no registry here serves: reads an infix formula such as
// "2*x^2 + sqrt(y)/3" into an Expression. Numbers use the invariant culture (a dot for decimals).
using System;
using System.Globalization;

namespace MathNet.Symbolics
{
    public static class Infix
    {
        /// <summary>Parses the text, or throws FormatException where it is not a formula.</summary>
        public static Expression ParseOrThrow(string infix)
        {
            var parser = new Parser(infix ?? throw new ArgumentNullException(nameof(infix)));
            Expression result = parser.Sum();
            parser.SkipSpaces();
            if (!parser.AtEnd)
            {
                throw parser.Error();
            }
            return result;
        }

        // Recursive descent: sum := product (('+'|'-') product)*; product := unary (('*'|'/') unary)*;
        // unary := '-' unary | '+' unary | power; power := atom ('^' unary)?;
        // atom := number | name | name '(' sum ')' | '(' sum ')'.
        private sealed class Parser
        {
            private readonly string text;
            private int position;

            internal Parser(string text)
            {
                this.text = text;
            }

            internal bool AtEnd => position >= text.Length;

            internal FormatException Error() => new FormatException("Not a formula at position " + position + ": " + text);

            internal void SkipSpaces()
            {
                while (!AtEnd && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
            }

            private bool Take(char c)
            {
                SkipSpaces();
                if (!AtEnd && text[position] == c)
                {
                    position++;
                    return true;
                }
                return false;
            }

            internal Expression Sum()
            {
                Expression result = Product();
                while (true)
                {
                    if (Take('+')) result = Expression.Binary('+', result, Product());
                    else if (Take('-')) result = Expression.Binary('-', result, Product());
                    else return result;
                }
            }

            private Expression Product()
            {
                Expression result = Unary();
                while (true)
                {
                    if (Take('*')) result = Expression.Binary('*', result, Unary());
                    else if (Take('/')) result = Expression.Binary('/', result, Unary());
                    else return result;
                }
            }

            private Expression Unary()
            {
                if (Take('-')) return Expression.Negate(Unary());
                if (Take('+')) return Unary();
                Expression atom = Atom();
                return Take('^') ? Expression.Binary('^', atom, Unary()) : atom;
            }

            private Expression Atom()
            {
                SkipSpaces();
                if (Take('('))
                {
                    Expression inner = Sum();
                    if (!Take(')')) throw Error();
                    return inner;
                }
                int start = position;
                if (!AtEnd && (char.IsDigit(text[position]) || text[position] == '.'))
                {
                    while (!AtEnd && (char.IsDigit(text[position]) || text[position] == '.')) position++;
                    if (!AtEnd && (text[position] == 'e' || text[position] == 'E'))
                    {
                        int mark = position++;
                        if (!AtEnd && (text[position] == '+' || text[position] == '-')) position++;
                        if (AtEnd || !char.IsDigit(text[position])) position = mark;
                        while (!AtEnd && char.IsDigit(text[position])) position++;
                    }
                    if (!double.TryParse(text.Substring(start, position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    {
                        throw Error();
                    }
                    return Expression.Number(value);
                }
                while (!AtEnd && (char.IsLetterOrDigit(text[position]) || text[position] == '_')) position++;
                if (position == start) throw Error();
                string name = text.Substring(start, position - start);
                if (Take('('))
                {
                    Expression argument = Sum();
                    if (!Take(')')) throw Error();
                    return Expression.Function(name, argument);
                }
                return name == "pi" ? Expression.Number(Math.PI) : Expression.Symbol(name);
            }
        }
    }
}

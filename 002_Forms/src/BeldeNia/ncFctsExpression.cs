/*
 * Evaluates a macro expression by recursive descent over the upper-cased text, with one method per
 * precedence level from Or down through And, Compare, Sum, Product and Unary to Primary. Primary
 * recurses back into Or for brackets and function arguments. Every level shares one cursor, pos,
 * which Blank, Symbol and Word move past spaces and matched tokens. Evaluate builds a fresh
 * instance for each call, so nothing carries over between calls, and it turns leftover text or any
 * exception into NaN. Variable values come only through the supplied delegate.
 */
using System;
using System.Globalization;

namespace BeldeNia
{
    public partial class ncFcts
    {
        /// <summary>
        /// Macro B expression: numbers, variables #n and #[..], brackets [ ], + - * / MOD, comparisons EQ NE GT GE LT LE
        /// (1 or 0), AND OR XOR, functions SIN COS TAN ASIN ACOS ATAN (degrees; ATAN[a]/[b] is the angle of (b, a)),
        /// SQRT ABS ROUND FIX FUP LN EXP. An empty variable (NaN) counts as 0 in arithmetic. NaN if the text is not an expression.
        /// </summary> 
        class Expression
        {
            readonly string text;
            readonly Func<int, double> variable;
            /// <summary>
            /// Cursor into text shared by every parsing method; each one consumes its tokens by
            /// advancing it.
            /// </summary>
            int pos;

            Expression(string text, Func<int, double> variable)
            {
                // Upper-cased copy, so keywords and function names match in any case.
                this.text = text.ToUpperInvariant();
                this.variable = variable;
            }

            internal static double Evaluate(string text, Func<int, double> variable)
            {
                try
                {
                    Expression e = new Expression(text, variable);
                    double value = e.Or();
                    e.Blank();
                    // The whole text must be consumed: "1 2" parses 1 and stops before the 2,
                    // giving NaN. Exceptions from a missing bracket, an unknown function or a
                    // number such as "1.2.3" also come back as NaN.
                    return e.pos == e.text.Length ? value : double.NaN;
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }

            /// <summary>
            /// Makes an empty variable act as 0 in arithmetic; EQ and NE do not use it, so they can
            /// tell empty from 0.
            /// </summary>
            static double Z(double x) => double.IsNaN(x) ? 0 : x;

            double Or()
            {
                double a = And();
                while (true)
                {
                    // OR and XOR share one level and run left to right on operands truncated to
                    // long: 2.7 OR 1 is 2|1 = 3.
                    if (Word("OR")) a = (long)Z(a) | (long)Z(And());
                    else if (Word("XOR")) a = (long)Z(a) ^ (long)Z(And());
                    else return a;
                }
            }

            double And()
            {
                double a = Compare();
                while (Word("AND")) a = (long)Z(a) & (long)Z(Compare());
                return a;
            }

            double Compare()
            {
                double a = Sum();
                // Only one comparison is read per level, so in "1 EQ 1 EQ 1" the second EQ is left
                // unread and Evaluate returns NaN. NaN EQ NaN gives 1 but NaN EQ 0 gives 0, while
                // GT to LE compare NaN as 0.
                if (Word("EQ")) { double b = Sum(); return a == b || double.IsNaN(a) && double.IsNaN(b) ? 1 : 0; }
                if (Word("NE")) { double b = Sum(); return a == b || double.IsNaN(a) && double.IsNaN(b) ? 0 : 1; }
                if (Word("GT")) return Z(a) > Z(Sum()) ? 1 : 0;
                if (Word("GE")) return Z(a) >= Z(Sum()) ? 1 : 0;
                if (Word("LT")) return Z(a) < Z(Sum()) ? 1 : 0;
                if (Word("LE")) return Z(a) <= Z(Sum()) ? 1 : 0;
                return a;
            }

            double Sum()
            {
                double a = Product();
                while (true)
                {
                    if (Symbol('+')) a = Z(a) + Z(Product());
                    else if (Symbol('-')) a = Z(a) - Z(Product());
                    else return a;
                }
            }

            double Product()
            {
                double a = Unary();
                while (true)
                {
                    // MOD is floored: -7 MOD 3 = -7 - 3*Floor(-2.33) = -7 + 9 = 2, taking the
                    // divisor's sign; 5 MOD 0 gives 0*infinity, so NaN.
                    if (Symbol('*')) a = Z(a) * Z(Unary());
                    else if (Symbol('/')) a = Z(a) / Z(Unary());
                    else if (Word("MOD")) { double b = Z(Unary()); a = Z(a) - b * Math.Floor(Z(a) / b); }
                    else return a;
                }
            }

            double Unary()
            {
                // Unary signs bind tighter than * and / and may repeat: "--2" is 2.
                if (Symbol('-')) return -Z(Unary());
                if (Symbol('+')) return Unary();
                return Primary();
            }

            double Primary()
            {
                // The variable number is itself a primary and is rounded: #1.6 reads #2, and
                // #[#1+1] reads the number computed in the brackets.
                if (Symbol('#')) return variable((int)Math.Round(Primary()));
                if (Symbol('['))
                {
                    double value = Or();
                    if (!Symbol(']')) throw new FormatException();
                    return value;
                }
                Blank();
                // Numbers are digits and dots only, with no sign or exponent; ".5" reads as 0.5.
                int start = pos;
                while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
                if (pos > start) return double.Parse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
                while (pos < text.Length && char.IsLetter(text[pos])) pos++;
                // Any other token must be a letter-only function name followed by its bracketed
                // argument.
                string name = text.Substring(start, pos - start);
                if (!Symbol('[')) throw new FormatException();
                double x = Z(Or());
                if (!Symbol(']')) throw new FormatException();
                const double deg = Math.PI / 180.0;
                switch (name)
                {
                    case "SIN": return Math.Sin(x * deg);
                    case "COS": return Math.Cos(x * deg);
                    case "TAN": return Math.Tan(x * deg);
                    case "ASIN": return Math.Asin(x) / deg;
                    case "ACOS": return Math.Acos(x) / deg;
                    case "ATAN":
                        int slash = pos;
                        // ATAN[1]/[-1] is Atan2(1, -1) = 135. Without a bracket after the slash
                        // the cursor goes back, so ATAN[1]/2 is 45/2 = 22.5.
                        if (Symbol('/') && Symbol('['))
                        {
                            double y = Z(Or());
                            if (!Symbol(']')) throw new FormatException();
                            return Math.Atan2(x, y) / deg;
                        }
                        pos = slash;
                        return Math.Atan(x) / deg;
                    case "SQRT": return Math.Sqrt(x);
                    case "ABS": return Math.Abs(x);
                    // Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
                    case "ROUND": return Math.Round(x, MidpointRounding.AwayFromZero);
                    case "FIX": return Math.Truncate(x);
                    // Rounds away from zero: -2.3 gives -3 and 2.3 gives 3, where FIX goes toward
                    // zero.
                    case "FUP": return Math.Sign(x) * Math.Ceiling(Math.Abs(x));
                    case "LN": return Math.Log(x);
                    case "EXP": return Math.Exp(x);
                }
                throw new FormatException();
            }

            void Blank()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
            }

            bool Symbol(char c)
            {
                Blank();
                if (pos < text.Length && text[pos] == c) { pos++; return true; }
                return false;
            }

            //A whole word (not the start of a longer one)
            bool Word(string w)
            {
                Blank();
                if (string.CompareOrdinal(text, pos, w, 0, w.Length) != 0) return false;
                // A digit or a bracket may follow directly, so OR1 and AND[1] still match; on a
                // failed match the cursor has only moved past blanks.
                if (pos + w.Length < text.Length && char.IsLetter(text[pos + w.Length])) return false;
                pos += w.Length;
                return true;
            }
        }
    }
}

using System;
using System.Collections.Generic;


namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Evaluates infix arithmetic with two stacks, one for operands and one for pending operators.
    /// An operator is applied when one of equal or lower precedence arrives, or when a ')' closes
    /// its group.
    /// </summary>
    internal class TextMathEval
    {
        /// <summary>
        /// Evaluates a string equation and returns a double output
        /// </summary>
        /// <param name="equation"></param>
        /// <returns>error flag: 0=none, 1=err, then result as double</returns>
        public static double[] Evaluate(string equation)
        {
            // Slot 0 is the error flag and slot 1 is the value. Slot 1 is 0 whenever slot 0 is 1,
            // so callers must check the flag first.
            double[] results = new double[2];
            double error = 0;
            string[] math = equation.Split(' ');             // use space
            Stack<double> numbers = new Stack<double>();
            Stack<char> operators = new Stack<char>();
            char[] letters = equation.ToCharArray();
            

            for (int i = 0; i < letters.Length; i++)        // iterate through each char
            {
                if (letters[i] == ' ')                      // checks for a space (skips it)
                {
                    continue;
                }
                if (letters[i] == '(')                      // if open paren, push it on to the operator stack
                {
                    operators.Push(letters[i]);
                }
                else if (letters[i] == ')')                 // if close paren, iterate though operator stack
                {
                    while (operators.Count != 0 && operators.Peek() != '(')         // until we find an open paren
                    {
                        double result = PerformOp(numbers, operators);
                        numbers.Push(result);               // push result of operation
                    }
                    if (operators.Count == 0)               // no matching open paren
                    {
                        error = 1;
                        break;
                    }
                    operators.Pop();                        // pop off the open paren
                }
                else if (IsOperator(letters[i]))            // if operator
                {
                    // A '-' directly before a digit or '.' is unary when it starts the string or
                    // follows an operator or '(' with no space between. It is skipped here and
                    // applied when the number is parsed below, so both tests must stay in step.
                    if (letters[i] == '-' && i + 1 < letters.Length && (letters[i + 1] == '.' || IsDouble(letters[i + 1]))
                        && (i == 0 || IsOperator(letters[i - 1]) || letters[i - 1] == '('))
                    {
                        continue;                           // unary minus, applied to the number that follows
                    }
                    // Because of <=, equal precedence pops first, which makes every operator
                    // left-associative, '^' included: "2^3^2" gives 64. '(' has precedence -1, so
                    // this loop stops at it without popping it.
                    while (operators.Count != 0 && Precedence(letters[i]) <= Precedence(operators.Peek()))  // iterate operator stack
                    {
                        double result = PerformOp(numbers, operators);
                        numbers.Push(result);               // push the result of the operation
                    }
                    operators.Push(letters[i]);             // push the operator
                }
                else if (letters[i] == '.' || IsDouble(letters[i]))    // if number
                {
                    // Slot 0 is the parsed value and slot 1 is its length minus one. Adding slot 1
                    // to i leaves i on the number's last character, so the loop's i++ lands just
                    // past it.
                    object[] resultFromString = FindEndOfDouble(letters, i);
                    double parsedResult = Convert.ToDouble(resultFromString[0]);
                    if (i > 0 && letters[i-1] == '-')                           // if negative on up in scale
                    {
                        if (i == 1 || IsOperator(letters[i-2]) || letters[i-2] == '(')    // if unary  
                        {
                            parsedResult = -parsedResult;
                        }
                    }
                    if (i > 1 && letters[i-1] == '+')                           // if pos on up in scale
                    {
                        if (IsOperator(letters[i-2]) || letters[i-2] == '(')
                        {
                            parsedResult = Math.Abs(parsedResult);
                        }
                    }
                    numbers.Push(parsedResult);                        // push number on stack
                    i += Convert.ToInt32(resultFromString[1]);                      // i plus size of string
                    // Mixed numbers: "1 1/2" becomes 1 + 1/2 = 1.5. The check runs on the
                    // numerator, which must be a single digit preceded by a space and a digit. The
                    // whole number is already on the stack at this point.
                    if (i > 1 && letters.Length >= i + 2)              // SPECIAL WHOLE NUMBERS
                    {
                        if (IsDouble(letters[i]) && letters[i-1] == ' ' && IsDouble(letters[i-2]) 
                            && letters[i+1] == '/' && IsDouble(letters[i+2]))
                        {
                            // The '(' fences the pair so pending operators outside are left alone:
                            // "2*1 1/2" gives 2*(1.5) = 3. '/' is pushed last so it is applied
                            // before '+'.
                            operators.Push('(');
                            operators.Push('+');
                            operators.Push('/');
                            i += 2;
                            object[] resultFrom = FindEndOfDouble(letters, i);
                            double parsedResu = Convert.ToDouble(resultFrom[0]);
                            numbers.Push(parsedResu);
                            while (operators.Peek() != '(')
                            {
                                double result = PerformOp(numbers, operators);
                                numbers.Push(result);
                            }
                            operators.Pop();
                            i += Convert.ToInt32(resultFrom[1]);
                        }
                        else if (letters.Length >= i + 4 && IsDouble(letters[i]) && letters[i - 1] == ' ' &&
                            IsDouble(letters[i - 2])
                            && letters[i + 1] == ' ' && letters[i + 2] == '/' && letters[i + 3] == ' ' && IsDouble(letters[i + 4]))
                        {
                            operators.Push('(');
                            operators.Push('+');
                            operators.Push('/');
                            i += 4;
                            object[] resultFrom = FindEndOfDouble(letters, i);
                            double parsedFraction = Convert.ToDouble(resultFrom[0]);
                            numbers.Push(parsedFraction);
                            while (operators.Peek() != '(')
                            {
                                double result = PerformOp(numbers, operators);
                                numbers.Push(result);
                            }
                            operators.Pop();
                            i += Convert.ToInt32(resultFrom[1]);
                        }

                    }
                }
                else
                {
                    // Any other character, such as a letter, stops evaluation with the error flag
                    // set.
                    error = 1;
                    break;
                }
            }
            results[0] = error;
            if (error == 0)
            {
                while (operators.Count != 0)                    // DOES THIS FOR YOU FIRST
                {
                    double result = PerformOp(numbers, operators);
                    numbers.Push(result);
                }
                // An empty or all-space equation leaves the number stack empty, and this Pop
                // throws InvalidOperationException.
                results[1] = numbers.Pop();                     // puts the symbols on the stack together
                                                                // pops off the last number in the answer
            }
            else
            {
                results[1] = 0;
            }
            return results;
        }
        /// <summary>
        /// The right operand is popped first because the stack returns operands in reverse: for
        /// "8-3", right is 3 and left is 8, giving 5. Fewer than two numbers on the stack, as in
        /// "*3", makes Pop throw InvalidOperationException.
        /// </summary>
        public static double PerformOp(Stack<double> numbers, Stack<char> operators)
        {
            double right = numbers.Pop();
            double left = numbers.Pop();
            switch (operators.Pop())                            // switch statement over top of operators
            {
                case '+':
                    return left + right;
                case '-':
                    return left - right;
                case '*':
                    return left * right;
                case '/':
                    // Division by zero shows a message and yields -1, which then acts as an
                    // ordinary operand. Evaluate's error flag is not set.
                    if ((right == 0))           // if statement to determine divided by zero
                    {
                        MessageBox.RYOMessageBox newPopUp = new MessageBox.RYOMessageBox("Cannot divide by 0.", 0);
                        newPopUp.ShowDialog();
                        System.Windows.Forms.MessageBox.Show("Cannot divide by 0.");          // displays 
                        return -1;
                    }
                    else
                    {
                        return left / right;
                    }
                case '^':
                    return Math.Pow(left, right);
                default:
                    return -1;
            }
        }


        public static bool IsOperator(char c)
        {
            if (c == '+' || c == '-' || c == '/' || c == '*' || c == '^')
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Tests one character only. "." alone does not parse, which is why callers test for '.'
        /// separately.
        /// </summary>
        public static bool IsDouble(char val)
        {
            if (!double.TryParse(val.ToString(), out double intVal))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Anything that is not an operator, including '(', gets -1, so it never outranks a real
        /// operator.
        /// </summary>
        public static int Precedence(char op)
        {
            if (op == '+' || op == '-')
            {
                return 1;
            }
            if (op == '*' || op == '/')
            {
                return 2;
            }
            if (op == '^')
            {
                return 3;
            }
            return -1;
        }

        /// <summary>
        /// Finds the ending of the string of digits and any periods that make up the double
        /// </summary>
        /// <param name="subString"> the starting point subString that will be iterated through</param>
        /// <param name="i">the starting position of our double value search</param>
        /// <returns></returns>
        public static object[] FindEndOfDouble(char[] subString, int i)
        {
            object[] tempResult = new object[2];
            int x = i;
            string temp = "";
            // Collects characters up to the next paren, space or operator.
            for (; x < subString.Length; x++)
            {
                if ((subString[x] == '(' || subString[x] == ')' || subString[x] == ' ' || IsOperator(subString[x])))
                {
                    break;                                       // if we hit an open paren, a close paren, a space, or an operator exit loop                                         
                }
                temp += subString[x];                            // copying characters in string
            }
            // Returns count minus one: for "12.5+3" starting at 0, x stops at 4 and this gives 3.
            i = x - i - 1;
            // Uses the current culture's decimal separator. A token like "3x" or "1.2.3" makes
            // this throw FormatException instead of setting an error flag.
            tempResult[0] = Convert.ToDouble(temp);                                  // return string constructed
            tempResult[1] = i;
            return tempResult;
        }
    }
}

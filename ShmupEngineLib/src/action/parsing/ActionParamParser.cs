/*
 * Turns script text into parameter objects: string parameters directly, and numeric expressions
 * into trees of arithmetic parameters. GetNumberFromText tokenizes with an operand stack and an
 * operator stack, reducing pending operators by priority and recursing into parenthesized parts.
 * It maps each bare token to a number, a keyword parameter or a named placeholder. Operators of
 * equal priority group left to right, and *, /, % and ^ share one priority level.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    public class ActionParamParser
    {
        private enum Operator { Null, Add, Subtract, Multiply, Divide, Modulus, Power }

        /// <summary>
        /// The single shared instance is held by the nested class.
        /// </summary>
        public static ActionParamParser Instance
        {
            get { return Nested.instance; }
        }

        private ActionParamParser()
        {
        }

        public IActionParam GetStringFromText(string text)
        {
            return new StringParam(text);
        }

        /// <summary>
        /// Consumes the pending token: takes its trimmed text and replaces the caller's builder
        /// with an empty one through ref. Numbers parse with NumberStyles.Any under the invariant
        /// culture, so "1,000" reads as 1000. Each listed keyword maps to its own parameter type,
        /// and any other word, including a misspelled keyword, becomes a NamedParam.
        /// </summary>
        private IActionParam GetSimpleNumberFromStringBuilder(ref StringBuilder sb)
        {
            var str = sb.ToString().Trim();
            sb = new StringBuilder();

            double numParsed;
            var isNumber = double.TryParse(str, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out numParsed);

            if(isNumber)
            {
                return new NumericParam(numParsed);
            }

            switch (str)
            {
                case "dir":
                    return new DirectionParam();
                case "vel":
                    return new VelocityParam();
                case "x":
                    return new XParam();
                case "y":
                    return new YParam();
                case "vx":
                    return new VelocityXParam();
                case "vy":
                    return new VelocityYParam();
                case "pDir":
                    return new PlayerDirectionParam();
                case "pDist":
                    return new PlayerDistanceParam();
                case "rnd":
                    return new RandomParam();
                case "i":
                    return new IterationParam();
                default:
                    return new NamedParam(str);
            }
        }

        /// <summary>
        /// Operator.Null and any other value throw NotSupportedException.
        /// </summary>
        private IActionParam GetArithmeticParam(Operator op, IActionParam left, IActionParam right)
        {
            switch (op)
            {
                case Operator.Add:
                    return new AddParam(left, right);
                case Operator.Subtract:
                    return new SubtractParam(left, right);
                case Operator.Multiply:
                    return new MultiplyParam(left, right);
                case Operator.Divide:
                    return new DivideParam(left, right);
                case Operator.Modulus:
                    return new ModulusParam(left, right);
                case Operator.Power:
                    return new PowerParam(left, right);
                default:
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// True for *, /, % and ^, which bind tighter than + and -.
        /// </summary>
        private bool IsHighPriority(Operator op)
        {
            return op.Equals(Operator.Multiply)
                   || op.Equals(Operator.Divide)
                   || op.Equals(Operator.Modulus)
                   || op.Equals(Operator.Power);
        }

        private bool IsOperator(char c)
        {
            return c.Equals('+')
                || c.Equals('-')
                || c.Equals('*')
                || c.Equals('/')
                || c.Equals('%')
                || c.Equals('^');
        }

        /// <summary>
        /// Only called after IsOperator has accepted the character, so the throw is not reached
        /// from GetNumberFromText.
        /// </summary>
        private Operator CharToOperator(char c)
        {
            switch (c)
            {
                case '+': 
                    return Operator.Add;
                case '-':
                    return Operator.Subtract;
                case '*':
                    return Operator.Multiply;
                case '/':
                    return Operator.Divide;
                case '%':
                    return Operator.Modulus;
                case '^':
                    return Operator.Power;
                default:
                    throw new System.InvalidCastException();
            }
        }

        /// <summary>
        /// Text that parses whole as a number, such as " -2.5 ", returns at once; otherwise
        /// whitespace is stripped and the expression is parsed. Empty text leaves both stacks empty
        /// and throws InvalidOperationException at the final Pop.
        /// </summary>
        public IActionParam GetNumberFromText(string text)
        {
            double d;
            if (double.TryParse(text, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out d))
            {
                return new NumericParam(d);
            }

            var trimmed = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (!char.IsWhiteSpace(text[i]))
                {
                    trimmed.Append(text[i]);
                }
            }
            text = trimmed.ToString();

            var sb = new StringBuilder();
            var numbers = new Stack<IActionParam>();
            var operators = new Stack<Operator>();

            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];

                if (IsOperator(c))
                {
                    // An operator ends the pending operand, so that operand is pushed before the
                    // operator is handled.
                    if (sb.Length > 0)
                    {
                        numbers.Push(GetSimpleNumberFromStringBuilder(ref sb));
                    }

                    var op = CharToOperator(c);
                    var isHighPriority = IsHighPriority(op);

                    // A minus with no operand before it negates what follows: it takes 0 as its left
                    // operand and waits, so "2*-3" is 2*(0-3).
                    if (op == Operator.Subtract && (i == 0 || IsOperator(text[i - 1])))
                    {
                        // The pushed 0 and minus stay on the stack without reducing anything
                        // before them. So in "2*-3+1" the '+' later reduces 0-3 and then 2*(0-3),
                        // giving -5.
                        numbers.Push(new NumericParam(0));
                        operators.Push(op);
                        continue;
                    }

                    // Reduces pending operators into arithmetic nodes: a low-priority operator
                    // reduces everything, while a high-priority one stops at the first
                    // low-priority operator. Because equal priority reduces first, "8-2-1" becomes
                    // (8-2)-1 = 5 and "2^3^2" becomes (2^3)^2 = 64.
                    while (operators.Count > 0)
                    {
                        if (isHighPriority && !IsHighPriority(operators.Peek()))
                        {
                            break;
                        }

                        var poppedOp = operators.Pop();
                        // The right operand was pushed last, so it is popped first.
                        var rightParameter = numbers.Pop();
                        var leftParameter = numbers.Pop();
                        numbers.Push(GetArithmeticParam(poppedOp, leftParameter, rightParameter));
                    }
                    operators.Push(op);
                }
                else
                {
                    switch (c)
                    {
                        case ' ':
                            break;
                        case '(':
                            // Collects the text up to the matching ')', counting nested pairs, and
                            // pushes the recursively parsed inner expression; e.g. "(1+(2))*3"
                            // parses "1+(2)" as one operand. An unclosed '(' runs past the end and
                            // throws IndexOutOfRangeException.
                            var openCount = 1;
                            i++;
                            var loop = true;
                            while (loop)
                            {
                                c = text[i];
                                switch (c)
                                {
                                    case '(':
                                        openCount++;
                                        sb.Append(c);
                                        i++;
                                        break;
                                    case ')':
                                        openCount--;
                                        if (openCount <= 0)
                                        {
                                            // i is left on the ')', so the outer for loop steps
                                            // past it.
                                            numbers.Push(GetNumberFromText(sb.ToString()));
                                            sb = new StringBuilder();
                                            loop = false;
                                            break;
                                        }
                                        sb.Append(c);
                                        i++;
                                        break;
                                    default:
                                        sb.Append(c);
                                        i++;
                                        break;
                                }
                            }
                            break;
                        default:
                            // Any other character extends the current operand token.
                            sb.Append(c);
                            break;
                    }
                }
            }

            IActionParam arithmeticParam;
            // The last operand is the pending token, or the top of the stack when the text ended
            // with ')'.
            if (sb.Length > 0)
            {
                arithmeticParam = GetSimpleNumberFromStringBuilder(ref sb);
            }
            else
            {
                arithmeticParam = numbers.Pop();
            }

            // Folds the remaining operators right to left, each taking the next stacked operand as
            // its left side; e.g. "1+2*3" leaves + and * pending, giving 2*3 first and then
            // 1+(2*3).
            while (operators.Count > 0)
            {
                var poppedOp = operators.Pop();
                var leftParameter = numbers.Pop();
                arithmeticParam = GetArithmeticParam(poppedOp, leftParameter, arithmeticParam);
            }

            return arithmeticParam;
        }

        private sealed class Nested
        {
            internal static readonly ActionParamParser instance = new ActionParamParser();
        }
    }
}

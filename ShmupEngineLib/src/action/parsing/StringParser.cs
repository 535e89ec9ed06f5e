/*
 * Consumes a string from the front. Each ReadTo, ReadChar or ReadString call returns the next
 * piece and drops it from parseString, so successive calls walk through the text. IsComplete
 * becomes true once everything is consumed, which includes the case where a search target isn't
 * found and the rest is returned at once.
 */
using System;

namespace ShmupEngineLib.action.parsing
{
    public sealed class StringParser
    {
        #region Fields
        private readonly string originalString;
        private string parseString;
        #endregion

        public bool IsComplete
        {
            get { return parseString == ""; }
        }

        public StringParser(string parseString)
        {
            this.originalString = parseString;
            this.parseString = parseString;
        }

        /// <summary>
        /// For "ab,cd" and ',', returns "ab" and leaves "cd" when skipTarget is true, or ",cd" when
        /// it is false.
        /// </summary>
        public string ReadTo(bool skipTarget, char targetChar)
        {
            int i = parseString.IndexOf(targetChar);
            if (i == -1)
            {
                string output = parseString;
                parseString = "";
                return output;
            }

            string result = parseString.Substring(0, i);
            if (skipTarget) i++;
            parseString = parseString.Substring(i, parseString.Length - i);
            return result;
        }

        /// <summary>
        /// Stops at whichever target occurs first, so ',' and ';' on "a;b,c" return "a". An empty
        /// targetChars array throws IndexOutOfRangeException.
        /// </summary>
        public string ReadTo(bool skipTarget, params char[] targetChars)
        {
            // Find minimum-valued target char
            int i = parseString.IndexOf(targetChars[0]);
            for (int j = 1; j < targetChars.Length; ++j)
            {
                int k = parseString.IndexOf(targetChars[j]);
                if (k > -1 && (i == -1 || k < i))
                    i = k;
            }

            if (i == -1)
            {
                string output = parseString;
                parseString = "";
                return output;
            }

            string result = parseString.Substring(0, i);
            if (skipTarget) i++;
            parseString = parseString.Substring(i, parseString.Length - i);
            return result;
        }

        /// <summary>
        /// The string overloads never skip the target, so what remains starts with it. A caller
        /// must consume it before searching for it again, or the next call returns an empty string.
        /// </summary>
        public string ReadTo(string targetString)
        {
            int i = parseString.IndexOf(targetString);
            if (i == -1)
            {
                string output = parseString;
                parseString = "";
                return output;
            }

            string result = parseString.Substring(0, i);
            parseString = parseString.Substring(i, parseString.Length - i);
            return result;
        }

        public string ReadTo(params string[] targetStrings)
        {
            // Find minimum-valued target string
            int i = parseString.IndexOf(targetStrings[0]);
            for (int j = 1; j < targetStrings.Length; ++j)
            {
                int k = parseString.IndexOf(targetStrings[j]);
                if (k > -1 && (i == -1 || k < i))
                    i = k;
            }

            if (i == -1)
            {
                string output = parseString;
                parseString = "";
                return output;
            }

            string result = parseString.Substring(0, i);
            parseString = parseString.Substring(i, parseString.Length - i);
            return result;
        }

        /// <summary>
        /// An empty string throws IndexOutOfRangeException.
        /// </summary>
        public char ReadChar()
        {
            char c = parseString[0];
            parseString = parseString.Substring(1, parseString.Length - 1);
            return c;
        }

        /// <summary>
        /// A length larger than what remains throws ArgumentOutOfRangeException.
        /// </summary>
        public string ReadString(int length)
        {
            string c = parseString.Substring(0, length);
            parseString = parseString.Substring(length, parseString.Length - length);
            return c;
        }
    }
}

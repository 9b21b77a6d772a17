/*
 * Character helpers for URL encoding: converting between hex digits and their values, testing
 * which characters need no escaping, and escaping spaces.
 */
namespace System.Web.Util
{
    internal static class HttpEncoderUtility
    {
        public static int HexToInt(char h)
        {
            // Returns the digit's value, for example 'C' gives 12, or -1 for any non-hex
            // character.
            if (h >= '0' && h <= '9')
                return h - '0';
            if (h >= 'a' && h <= 'f')
                return h - 'a' + 10;
            if (h >= 'A' && h <= 'F')
                return h - 'A' + 10;
            return -1;
        }

        public static char IntToHex(int n)
        {
            // Emits lowercase hex digits, since 48 is '0' and 97 is 'a'; 11 gives 'b'.
            if (n <= 9)
                return (char)(n + 48);
            else
                return (char)(n - 10 + 97);
        }

        public static bool IsUrlSafeChar(char ch)
        {
            // Letters, digits and the seven listed marks pass unescaped.
            if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
                return true;
            switch (ch)
            {
                case '!':
                case '(':
                case ')':
                case '*':
                case '-':
                case '.':
                case '_':
                    return true;
            }
            return false;
        }

        internal static string UrlEncodeSpaces(string str)
        {
            // Each space becomes %20 and nothing else changes; null comes back as null.
            if (str != null && str.Contains(" "))
                str = str.Replace(" ", "%20");
            return str;
        }
    }
}

/*
 * Replaces unpaired UTF-16 surrogates with U+FFFD and keeps valid pairs. Null, empty or
 * surrogate-free input is returned as the same instance.
 */
namespace System.Web.Util
{
	internal static class Utf16StringValidator
	{
		private const char UnicodeReplacementChar = '\uFFFD';

		internal static string ValidateString(string input)
		{
			if (string.IsNullOrEmpty(input))
				return input;

			int firstSurrogate = -1;
			for (int i = 0; i < input.Length; i++)
			{
				if (char.IsSurrogate(input[i]))
				{
					firstSurrogate = i;
					break;
				}
			}

			if (firstSurrogate < 0)
				return input;

			char[] chars = input.ToCharArray();
			for (int i = firstSurrogate; i < chars.Length; i++)
			{
				char current = chars[i];
				if (char.IsLowSurrogate(current))
				{
					chars[i] = UnicodeReplacementChar;
				}
				else if (char.IsHighSurrogate(current))
				{
					if (i + 1 < chars.Length && char.IsLowSurrogate(chars[i + 1]))
						i++;
					else
						chars[i] = UnicodeReplacementChar;
				}
			}

			return new string(chars);
		}
	}
}

/*
 * Splits an absolute URI string into scheme plus authority, path, and query plus fragment.
 * Relative input, or input without an authority, returns false with all three parts null.
 */
namespace System.Web.Util
{
	internal static class UriUtil
	{
		private static readonly char[] s_queryFragmentSeparators = { '?', '#' };

		/// <summary>
		/// Cuts at the first '?' or '#', and the second part keeps that separator; with neither
		/// present, the whole input is the path and the query part is null.
		/// </summary>
		private static void ExtractQueryAndFragment(string input, out string path, out string queryAndFragment)
		{
			int separatorIndex = input.IndexOfAny(s_queryFragmentSeparators);
			if (separatorIndex != -1)
			{
				path = input.Substring(0, separatorIndex);
				queryAndFragment = input.Substring(separatorIndex);
				return;
			}

			path = input;
			queryAndFragment = null;
		}

		internal static bool TrySplitUriForPathEncode(string input, out string schemeAndAuthority, out string path, out string queryAndFragment)
		{
			string inputWithoutQuery;
			ExtractQueryAndFragment(input, out inputWithoutQuery, out queryAndFragment);

			Uri uri;
			if (Uri.TryCreate(inputWithoutQuery, UriKind.Absolute, out uri))
			{
				string authority = uri.Authority;
				if (!string.IsNullOrEmpty(authority))
				{
					int authorityIndex = inputWithoutQuery.IndexOf(authority, StringComparison.OrdinalIgnoreCase);
					if (authorityIndex != -1)
					{
						int pathStart = authorityIndex + authority.Length;
						schemeAndAuthority = inputWithoutQuery.Substring(0, pathStart);
						path = inputWithoutQuery.Substring(pathStart);
						return true;
					}
				}
			}

			schemeAndAuthority = null;
			path = null;
			queryAndFragment = null;
			return false;
		}
	}
}

/*
 * Matches a string against a wildcard pattern without regard to case. '?' matches one character
 * and '*' matches any run of characters, including none.
 */
namespace IxdaLio.Serialization
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Utility class.
	/// </summary>
	[
	Description("Utility class.")
	]
	public sealed class Utility
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		private Utility()
		{
		}

		/// <summary>
		/// Tests a test string against a wildcard pattern.
		/// </summary>
		[
		Description("Tests a test string against a wildcard pattern.")
		]
		public static bool WildcardMatch(string test, string pattern)
		{
			// Both strings get a '\0' terminator unless they already end with one. The recursive
			// helper relies on this terminator to detect the end of each string.
			if (test.Length == 0 || test[test.Length - 1] != '\0')
			{
				test += '\0';
			}

			if (pattern.Length == 0 || pattern[pattern.Length - 1] != '\0')
			{
				pattern += '\0';
			}

			return WildcardMatch(test, 0, pattern, 0);
		}

		/// <summary>
		/// Tests a test string against a wildcard pattern.
		/// </summary>
		[
		Description("Tests a test string against a wildcard pattern.")
		]
		private static bool WildcardMatch(string test, int testIndex, string pattern, int patternIndex)
		{
			// Example: "Abc" against "a*C". 'A' matches 'a', so both indexes advance. The '*' then
			// tries 'b' against 'C', which fails, and 'c' against 'C', which matches. Finally both
			// terminators meet, so the result is true.
			if (Char.ToLower(pattern[patternIndex]) == Char.ToLower(test[testIndex]))
			{
				if (test[testIndex] == '\0')
				{
					return true;
				}

				return WildcardMatch(test, ++testIndex, pattern, ++patternIndex);
			}

			// When the test string is used up, only '*' can still match, because it may stand for
			// an empty run.
			if (test[testIndex] == '\0')
			{
				return (pattern[patternIndex] == '*' && WildcardMatch(test, testIndex, pattern, patternIndex + 1));
			}

			if (pattern[patternIndex] == '?')
			{
				return WildcardMatch(test, ++testIndex, pattern, ++patternIndex);
			}

			if (pattern[patternIndex] == '*')
			{
				// A trailing '*' matches whatever is left. Otherwise, the rest of the pattern is
				// tried from each remaining test position.
				if (pattern[++patternIndex] != '\0')
				{
					while (test[testIndex] != '\0')
					{
						if (WildcardMatch(test, testIndex++, pattern, patternIndex))
						{
							return true;
						}
					}
				}
				else
				{
					return true;
				}
			}

			return false;
		}
	} // class Utility
} // Namespace

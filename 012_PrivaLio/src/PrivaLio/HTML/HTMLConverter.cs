/*
 * Rewrites HTML text in two regex passes. All patterns and replacement strings come from
 * ResourceLookup by numeric id. Each public method builds its pattern, case-insensitive, on every
 * call and passes the matches to a private evaluator. That evaluator's delegate is created once
 * and kept in a static field. The evaluators map known match texts to replacements and turn any
 * other match into an empty string, which deletes it.
 */
using System;
using System.Text.RegularExpressions;

namespace PrivaLio.HTML
{
	public static class HtmlConverter
	{
		private static MatchEvaluator specialCharEvaluator;
		private static MatchEvaluator tagEvaluator;
		public static string ConvertHtmlSpecialChars(string html)
		{
			Regex pattern = new Regex(ResourceLookup.GetResourceString(631190925), RegexOptions.IgnoreCase);
			Regex regex = pattern;
			string input = html;
			MatchEvaluator evaluator;
			// The first call stores the delegate and later calls reuse it. If two threads race
			// here, each may create one, but they behave the same.
			if ((evaluator = PrivaLio.HTML.HtmlConverter.specialCharEvaluator) == null)
			{
				evaluator = (PrivaLio.HTML.HtmlConverter.specialCharEvaluator = new MatchEvaluator(PrivaLio.HTML.HtmlConverter.ReplaceSpecialChar));
			}
			return regex.Replace(input, evaluator);
		}
		public static string ReplaceHtmlTags(string html)
		{
			Regex pattern = new Regex(ResourceLookup.GetResourceString(631199990), RegexOptions.IgnoreCase);
			Regex regex = pattern;
			string input = html;
			MatchEvaluator evaluator;
			if ((evaluator = PrivaLio.HTML.HtmlConverter.tagEvaluator) == null)
			{
				evaluator = (PrivaLio.HTML.HtmlConverter.tagEvaluator = new MatchEvaluator(PrivaLio.HTML.HtmlConverter.ReplaceTag));
			}
			return regex.Replace(input, evaluator);
		}
		private static string ReplaceSpecialChar(Match match)
		{
			string result;
			if ((result = match.ToString()) != null)
			{
				// The five comparisons run in order, and the first one equal to the matched text
				// picks the replacement.
				if (result == ResourceLookup.GetResourceString(631190963))
				{
					return ResourceLookup.GetResourceString(631234907);
				}
				if (result == ResourceLookup.GetResourceString(631204509))
				{
					return ResourceLookup.GetResourceString(631204501);
				}
				if (result == ResourceLookup.GetResourceString(631204526))
				{
					return ResourceLookup.GetResourceString(631204518);
				}
				if (result == ResourceLookup.GetResourceString(631190854))
				{
					return ResourceLookup.GetResourceString(631235848);
				}
				if (result == ResourceLookup.GetResourceString(631190869))
				{
					return ResourceLookup.GetResourceString(631204538);
				}
			}
			// Any matched text not in the five pairs above falls through to here, so it is removed
			// from the output.
			return string.Empty;
		}
		private static string ReplaceTag(Match match)
		{
			string result;
			// Only a match equal to the same resource text used as this method's pattern is
			// replaced. Any other match is deleted.
			if ((result = match.ToString()) != null && result == ResourceLookup.GetResourceString(631199990))
			{
				return ResourceLookup.GetResourceString(631235982);
			}
			return string.Empty;
		}
	}
}

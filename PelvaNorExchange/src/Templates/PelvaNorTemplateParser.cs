using evdaro.Extensions;
using PelvaNorExchange.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PelvaNorExchange.Templates {
    public class PelvaNorTemplateParser {
        /// <summary>
        /// Matches a single-brace placeholder "{key attrs:format}"; the lookarounds keep "{{" and
        /// "}}" from being read as its braces. Key, attributes and format hold no brace, so a match
        /// never reaches across a Scriban block or a JSON object to a placeholder on the same line.
        /// </summary>
        protected static Regex _placeholderRegex = new(@"(?<!{){(?<Match>(?<PlaceholderKey>[^{}]+?)( (?<PlaceholderAttributes>[^{}]+?))?)(:?:(?<FormatString>[^{}]+?))?(?<!})}(?!})", RegexOptions.Compiled);
        /// <summary>
        /// Finds the attributes in the attribute text: each word, or a quoted run like 'a b' as one
        /// piece; quotes are stripped afterwards.
        /// </summary>
        protected static Regex _attributesSplitRegex = new(@"(?<=')(.*?)(?='( |$))|([^' ])([^' ]*)", RegexOptions.Compiled);

        public Dictionary<string, object> Placeholders { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Sets the placeholder values for the template.
        /// </summary>
        /// <param name="placeholderKey">Template placeholder key.</param>
        /// <param name="placeholderValue">Input data.</param>
        public void SetPlaceholder(string placeholderKey, object placeholderValue) {
            // Keys are stored lower-cased so lookups in ParseTemplateAndProcessMatch, which
            // lower-case the template key, match regardless of case.
            Placeholders[placeholderKey.ToLower()] = placeholderValue;
        }

        /// <summary>
        /// Replaces each placeholder with its value from fields, or from Placeholders when fields
        /// is null; unknown keys are left as written.
        /// </summary>
        public virtual string ParseTemplateAndProcessMatch(string templateString, Dictionary<string, object> fields = null) {
            if (fields == null) {
                fields = Placeholders;
            }

            return _placeholderRegex.Replace(templateString, match => {
                // A doubled-brace match is an escape: one brace pair is removed, so "{{x}}"
                // renders as "{x}".
                if (match.Value.StartsWith("{{") && match.Value.EndsWith("}}")) {
                    return match.Value.Substring(1, match.Value.Length - 2);
                }
                else if (match.Value.StartsWith("{") && match.Value.EndsWith("}") && int.TryParse(match.Value.Substring(1, match.Value.Length - 2), out int _)) {
                    //single number, between brackets, this is not a placeholder, it is a RacetimeResult
                    return match.Value;
                }

                // Attributes are found before trimming and quote removal, so each element still
                // needs the cleanup in the loop below.
                // The format after the colon comes last, where the board parsers take it as the
                // format.
                var format = match.Groups["FormatString"];
                var pelvaNorTemplateMatch = new PelvaNorTemplateMatch() {
                    Match = match,
                    PlaceholderKey = match.Groups["PlaceholderKey"].Value.ToLower(),
                    PlaceholderAttributes = _attributesSplitRegex.Matches(match.Groups["PlaceholderAttributes"].Value).Select(m => m.Value).Concat(format.Success ? [format.Value] : []).ToArray(),
                };

                if (fields.TryGetValue(pelvaNorTemplateMatch.PlaceholderKey, out object placeholderValue)) {
                    pelvaNorTemplateMatch.PlaceholderValue = placeholderValue;
                }

                // Removes at most one leading and one trailing quote from each attribute, after
                // trimming, so "'a b'" becomes "a b".
                for (int i = 0; i < pelvaNorTemplateMatch.PlaceholderAttributes.Length; i++) {
                    pelvaNorTemplateMatch.PlaceholderAttributes[i] = pelvaNorTemplateMatch.PlaceholderAttributes[i].Trim();
                    if (pelvaNorTemplateMatch.PlaceholderAttributes[i].StartsWith("'")) {
                        pelvaNorTemplateMatch.PlaceholderAttributes[i] = pelvaNorTemplateMatch.PlaceholderAttributes[i].Substring(1);
                    }

                    if (pelvaNorTemplateMatch.PlaceholderAttributes[i].EndsWith("'")) {
                        pelvaNorTemplateMatch.PlaceholderAttributes[i] = pelvaNorTemplateMatch.PlaceholderAttributes[i].Substring(0, pelvaNorTemplateMatch.PlaceholderAttributes[i].Length - 1);
                    }
                }

                return ProcessMatch(pelvaNorTemplateMatch);
            });
        }

        /// <summary>
        /// Override point for subclasses; the default returns the value's ToString, or the original
        /// placeholder text when no value was found.
        /// </summary>
        protected virtual string ProcessMatch(PelvaNorTemplateMatch pelvaNorTemplateMatch) {
            if (pelvaNorTemplateMatch.PlaceholderValue != null) {
                return pelvaNorTemplateMatch.PlaceholderValue.ToString();
            }

            return pelvaNorTemplateMatch.Match.Value;
        }

        /// <summary>
        /// Returns null for null or empty input, otherwise the first placeholder key, or null when
        /// there is none.
        /// </summary>
        public static string GetSingleFieldFromTemplate(string templateString) {
            if (templateString.IsNullOrEmpty()) {
                return null;
            }

            return GetFieldsFromTemplate(templateString).FirstOrDefault();
        }

        /// <summary>
        /// Removes at most one leading "{" and one trailing "}", so "{{a}}" becomes "{a}".
        /// </summary>
        internal static string CleanTemplateString(string str) {
            if (str.IsNullOrEmpty()) {
                return str;
            }
            if (str.StartsWith("{")) {
                str = str.Substring(1);
            }

            if (str.EndsWith("}")) {
                str = str.Substring(0, str.Length - 1);
            }

            return str;
        }

        /// <summary>
        /// Returns keys in template order, including duplicates, and skips "{123}" style numbers,
        /// which are not placeholders.
        /// </summary>
        public static List<string> GetFieldsFromTemplate(string templateString) {
            templateString ??= "";
            return _placeholderRegex.Matches(templateString)
                .Where(m => {
                    if (m.Value.StartsWith("{") && m.Value.EndsWith("}") && int.TryParse(m.Value.Substring(1, m.Value.Length - 2), out int _)) {
                        //single number, between brackets, this is not a placeholder, it is a RacetimeResult
                        return false;
                    }
                    return true;
                })
                .Select(m => m.Groups["PlaceholderKey"].Value)
                .ToList();
        }

        /// <summary>
        /// The keys of all the templates, as the single-string overload finds them, without exact
        /// duplicates.
        /// </summary>
        public static List<string> GetFieldsFromTemplate(params string[] templateStrings) {
            return templateStrings.SelectMany(t => GetFieldsFromTemplate(t)).Distinct().ToList();
        }

        /// <summary>
        /// Drops null or empty entries and case-insensitive duplicates; the first spelling seen is
        /// kept.
        /// </summary>
        internal static List<string> RemoveEmptyOrDuplicate(List<string> list) {
            var ret = new List<string>();

            foreach (var field in list) {
                if (field.IsNullOrEmpty()) {
                    continue;
                }
                if (ret.Any(f => f.Equals(field, StringComparison.CurrentCultureIgnoreCase))) {
                    continue;
                }

                ret.Add(field);
            }

            return ret;
        }
    }

    public class PelvaNorTemplateMatch {
        public Match Match { get; set; }
        public string PlaceholderKey { get; set; }
        public string[] PlaceholderAttributes { get; set; }
        public object PlaceholderValue { get; set; }
    }
}

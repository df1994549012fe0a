/*
 * Finds fragments shaped like a name followed by a parenthesised parameter list in free text, and
 * maps each to the exact text it matched.
 */
using System;
using System.Collections.Generic;

namespace PribeVio.MapDecoder
{
    public class Parser
    {
        public IDictionary<Method, string> SearchMethod(string text, Project root)
        {
            var searchedMethod = new Dictionary<Method, string>();

            var methodWithParametersRegExp =
                new System.Text.RegularExpressions.Regex(@"([a-zA-Z_/$][^\(\)]*)\(([^\(\)]*)\)($|(.)?)");

            // Group 1 spans any run free of parentheses, so in "at a.b()" the captured name is "at
            // a.b".
            var match = methodWithParametersRegExp.Match(text);
            while (match.Success)
            {
                var param = new Parameters();
                // Parameters are split on commas without trimming, e.g. "a.b(int, string)" yields
                // "int" and " string"; empty parentheses give none.
                if (match.Groups[2].Value.Length > 0)
                {
                    var parametersMatch = match.Groups[2].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var element in parametersMatch)
                    {
                        param.Add(new Parameter(element));
                    }
                }

                var method = new Method(match.Groups[1].Value, param);

                searchedMethod.Add(method, match.Value);
                match = match.NextMatch();
            }

            return searchedMethod;
        }
    }
}

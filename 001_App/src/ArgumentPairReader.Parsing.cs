/*
 * Reads flat lists of alternating keys and values, and whitespace-separated text, into single
 * values and tuple pairs. The methods share no state, so they can be called in any order.
 */
using ETABSv1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;

internal sealed partial class ArgumentPairReader : ScenarioCommandBase {
    /// <summary>
    /// Returns the item after the first string equal to key. A match in the last position has
    /// nothing after it, so it is skipped and the scan goes on.
    /// </summary>
    private bool TryGetValueAfterKey(List<object> items, string key, out object value) {
        for (int index = 0; index < items.Count; index++) {
            if (items[index] is string text && text == key && index < items.Count - 1) {
                value = items[index + 1];
                return true;
            }
        }
        value = null;
        return false;
    }

    private IEnumerable<(string, object)> ReadStringObjectPairs(List<dynamic> items, int start) {
        List<(string, object)> pairs = new List<(string, object)>();
        // Steps two at a time from start and drops an unpaired trailing item. For example, five
        // items read from index 0 give two pairs.
        for (int index = start; index < items.Count - 1; index += 2) {
            pairs.Add(((string)items[index], items[index + 1]));
        }

        return pairs;
    }

    private IEnumerable<(double, double)> ParsePointPairs(string text) {
        List<(double, double)> points = new List<(double, double)>();
        string[] parts = text.Split(new[] { ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        // Tokens pair up in order, so "1 2 3" yields only (1, 2). double.Parse uses the current
        // culture and throws on a non-numeric token.
        for (int index = 0; index < parts.Count() - 1; index += 2) {
            points.Add((double.Parse(parts[index]), double.Parse(parts[index + 1])));
        }

        return points.ToArray();
    }

    private T LookupOrDefault<T>(string key, List<object> items, T defaultValue) {
        for (int index = 0; index < items.Count - 1; index++) {
            if (items[index] is string text && text == key) {
                // This is a direct cast, so a stored value of another type throws instead of
                // falling back to defaultValue.
                return (T)items[index + 1];
            }
        }

        return defaultValue;
    }

    private (string, string)[] ParseNamedStringPairs(List<dynamic> items) {
        List<(string, string)> pairs = new List<(string, string)>();
        for (int index = 1; index < items.Count - 1; index++) {
            if (!(items[index + 1] == StringDecoder.GetString(994828780) || items[index + 1] == StringDecoder.GetString(994828774))) {
                continue;
            }

            pairs.Add(((string)items[index], (string)items[index + 1]));
        }

        return pairs.ToArray();
    }

    private string[] SplitWhitespace(string text) {
        return text.Split(new[] { ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }
}

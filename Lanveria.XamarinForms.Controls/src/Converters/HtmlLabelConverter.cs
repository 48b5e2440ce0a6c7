/*
 * Converts marked-up text for a label. Convert walks the regex tokens in order and keeps bold and
 * italic depth counters that opening tags raise and closing tags lower. AddSpan turns each text
 * run or line break into a span styled by the counters at that point.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Converters
{
    /// <summary>
    /// Turns message text with simple HTML markup into a FormattedString: b/strong give bold,
    /// i/em give italic, br and closing p start a new line; other tags are dropped and entities
    /// decoded.
    /// </summary>
    public class HtmlLabelConverter : IValueConverter
    {
        /// <summary>
        /// Matches a tag (group 1 any slash, group 2 the name), a run without '&lt;', or a lone
        /// '&lt;' that opens no tag, so every character lands in some token.
        /// </summary>
        private static readonly Regex _tokens = new Regex(@"<\s*(/?)\s*(\w+)[^>]*>|[^<]+|<", RegexOptions.Compiled);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formatted = new FormattedString();
            var text = value as string;
            // Null, non-string or empty input yields an empty FormattedString, never null.
            if (string.IsNullOrEmpty(text))
            {
                return formatted;
            }

            var bold = 0;
            var italic = 0;
            foreach (Match token in _tokens.Matches(text))
            {
                // Only tags fill group 2; text runs and a lone '<' are decoded, "&amp;" becoming
                // "&", and added as text.
                if (!token.Groups[2].Success)
                {
                    AddSpan(formatted, WebUtility.HtmlDecode(token.Value), bold, italic);
                    continue;
                }

                var closing = token.Groups[1].Value == "/";
                var step = closing ? -1 : 1;
                switch (token.Groups[2].Value.ToLowerInvariant())
                {
                    case "b":
                    case "strong":
                        // Counters keep nesting right: in "<b><b>x</b>y</b>" y stays bold. The
                        // zero floor stops a stray closing tag from cancelling a later opening
                        // one.
                        bold = Math.Max(0, bold + step);
                        break;
                    case "i":
                    case "em":
                        italic = Math.Max(0, italic + step);
                        break;
                    case "br":
                        AddSpan(formatted, Environment.NewLine, bold, italic);
                        break;
                    // An opening p adds nothing; unlisted tags match no case and are dropped.
                    case "p":
                        if (closing)
                        {
                            AddSpan(formatted, Environment.NewLine, bold, italic);
                        }
                        break;
                }
            }

            return formatted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as FormattedString)?.ToString();
        }

        private static void AddSpan(FormattedString formatted, string text, int bold, int italic)
        {
            var attributes = FontAttributes.None;
            if (bold > 0)
            {
                attributes |= FontAttributes.Bold;
            }

            if (italic > 0)
            {
                attributes |= FontAttributes.Italic;
            }

            formatted.Spans.Add(new Span { Text = text, FontAttributes = attributes });
        }
    }
}

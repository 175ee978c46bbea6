using System;
using System.Text;
using System.Web;
#pragma warning disable
using System.Web.UI;
#pragma warning restore
using System.Globalization;

namespace Privobex.Web
{
    public static class HttpUtility4
    {
        public static string JavaScriptStringEncode(string value)
        {
            return JavaScriptStringEncode(value, false);
        }
        public static string JavaScriptStringEncode(string value, bool addDoubleQuotes)
        {
            string retVal = JavaScriptStringEncodeInternal(value);
            return (addDoubleQuotes) ? "\"" + retVal + "\"" : retVal;
        }

        private static string JavaScriptStringEncodeInternal(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // The builder is created at the first special character; input without any is returned
            // as the same string instance.
            StringBuilder builder = null;

            // startIndex and count mark the run of ordinary characters not yet copied, so each run
            // is appended in one call rather than char by char.
            int startIndex = 0;
            int count = 0;
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];

                // Append special characters as escaped JavaScript characters.
                if (c == '\r' || c == '\t' || c == '"' || c == '\'' || c == '<' || c == '>' || c == '\\' || c == '\n' || c == '\b' || c == '\f' || c < ' ')
                {
                    if (builder == null)
                    {
                        builder = new StringBuilder(value.Length + 5);
                    }
                    // The pending run is flushed before the escape so the output keeps the input's
                    // order.
                    if (count > 0)
                    {
                        builder.Append(value, startIndex, count);
                    }

                    startIndex = i + 1;
                    count = 0;
                }

                // Every character that reaches an Append below passed the check above, so builder
                // is non-null there. Example: for a"b, 'a' extends the run, the quote flushes "a"
                // and appends \", and 'b' starts a run flushed after the loop, giving a\"b.
                switch (c)
                {
                    case '\b':
                        builder.Append(@"\b");
                        continue;
                    case '\t':
                        builder.Append(@"\t");
                        continue;
                    case '\n':
                        builder.Append(@"\n");
                        continue;
                    case '\f':
                        builder.Append(@"\f");
                        continue;
                    case '\r':
                        builder.Append(@"\r");
                        continue;
                    case '"':
                        builder.Append("\\\"");
                        continue;
                    case '\'':
                    case '<':
                    case '>':
                        AppendCharAsUnicodeJavaScript(builder, c);
                        continue;
                    case '\\':
                        builder.Append(@"\\");
                        continue;
                    default:
                        if (c < ' ')
                        {
                            AppendCharAsUnicodeJavaScript(builder, c);
                        }
                        else
                        {
                            count++;
                        }
                        continue;
                }
            }

            if (builder == null)
            {
                return value;
            }

            if (count > 0)
            {
                builder.Append(value, startIndex, count);
            }
            return builder.ToString();
        }
        private static void AppendCharAsUnicodeJavaScript(StringBuilder builder, char c)
        {
            builder.Append(@"\u");
            builder.Append(ToString(c, "x4", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Public extension on char that formats the character's numeric code, so "x4" gives four
        /// lowercase hex digits.
        /// </summary>
        public static string ToString(this char thisc, string format, IFormatProvider provider)
        {
            return ((int)thisc).ToString(format, NumberFormatInfo.GetInstance(provider));
        }
    }
}

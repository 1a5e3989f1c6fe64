namespace HTMLEngine
{
    public static class HtEngine
    {
        private static HtLogger logger;

        public static void RegisterLogger(HtLogger htLogger)
        {
            logger = htLogger;
        }

        public static void Log(HtLogLevel level, string message)
        {
            if (logger != null)
            {
                logger.Log(level, message);
            }
        }

        /// <summary>
        /// Turns html markup into the bbcode text an NGUI label shows: b, i, u, s, sub, sup, font
        /// color and a href map to their bbcode, br and p end a line, entities are decoded, runs of
        /// white space collapse to one space and any other tag is dropped.
        /// </summary>
        public static string ToLabelText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            using (var sb = OP<PStringBuilder>.Acquire())
            using (var closers = OP<PList<string>>.Acquire())
            {
                int i = 0;
                bool lastSpace = false;
                while (i < html.Length)
                {
                    char c = html[i];
                    if (c == '<')
                    {
                        int end = html.IndexOf('>', i);
                        if (end < 0)
                        {
                            Log(HtLogLevel.Warning, "Unclosed tag at " + i);
                            break;
                        }
                        AppendTag(sb, closers, html.Substring(i + 1, end - i - 1).Trim());
                        lastSpace = false;
                        i = end + 1;
                    }
                    else if (c == '&')
                    {
                        int end = html.IndexOf(';', i);
                        string entity = end < 0 ? null : Entity(html.Substring(i + 1, end - i - 1));
                        sb.Append(entity ?? "&");
                        i = entity == null ? i + 1 : end + 1;
                        lastSpace = false;
                    }
                    else if (char.IsWhiteSpace(c))
                    {
                        if (!lastSpace)
                        {
                            sb.Append(' ');
                        }
                        lastSpace = true;
                        i++;
                    }
                    else
                    {
                        sb.Append(c);
                        lastSpace = false;
                        i++;
                    }
                }
                for (int j = closers.Count - 1; j >= 0; j--)
                {
                    sb.Append(closers[j]);
                }
                return sb.ToString();
            }
        }

        private static void AppendTag(PStringBuilder sb, PList<string> closers, string tag)
        {
            bool isEnd = tag.StartsWith("/");
            string body = isEnd ? tag.Substring(1) : tag.TrimEnd('/');
            int space = body.IndexOfAny(new[] { ' ', '\t', '\n', '\r' });
            string name = (space < 0 ? body : body.Substring(0, space)).ToLowerInvariant();
            string attrs = space < 0 ? string.Empty : body.Substring(space + 1);
            if (name == "br")
            {
                sb.Append('\n');
                return;
            }
            if (name == "p")
            {
                if (isEnd)
                {
                    sb.Append('\n');
                }
                return;
            }
            string open = null;
            string close = null;
            switch (name)
            {
                case "b":
                case "i":
                case "u":
                case "s":
                case "sub":
                case "sup":
                    open = "[" + name + "]";
                    close = "[/" + name + "]";
                    break;
                case "strike":
                    open = "[s]";
                    close = "[/s]";
                    break;
                case "font":
                    string color = Attribute(attrs, "color");
                    open = color == null ? string.Empty : "[" + color.TrimStart('#') + "]";
                    close = color == null ? string.Empty : "[-]";
                    break;
                case "a":
                    string href = Attribute(attrs, "href");
                    open = href == null ? string.Empty : "[url=" + href + "]";
                    close = href == null ? string.Empty : "[/url]";
                    break;
                default:
                    Log(HtLogLevel.Debug, "Tag dropped: " + name);
                    return;
            }
            if (!isEnd)
            {
                sb.Append(open);
                closers.Add(close);
            }
            else if (closers.Count > 0)
            {
                sb.Append(closers[closers.Count - 1]);
                closers.RemoveLast();
            }
        }

        private static string Attribute(string attrs, string name)
        {
            int index = attrs.IndexOf(name + "=", System.StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return null;
            }
            string value = attrs.Substring(index + name.Length + 1).Trim();
            if (value.Length > 0 && (value[0] == '"' || value[0] == '\''))
            {
                int end = value.IndexOf(value[0], 1);
                return end < 0 ? value.Substring(1) : value.Substring(1, end - 1);
            }
            int stop = value.IndexOf(' ');
            return stop < 0 ? value : value.Substring(0, stop);
        }

        private static string Entity(string name)
        {
            switch (name)
            {
                case "lt": return "<";
                case "gt": return ">";
                case "amp": return "&";
                case "quot": return "\"";
                case "apos": return "'";
                case "nbsp": return " ";
            }
            if (name.StartsWith("#"))
            {
                int code;
                bool hex = name.StartsWith("#x") || name.StartsWith("#X");
                if (int.TryParse(hex ? name.Substring(2) : name.Substring(1), hex ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.Integer, null, out code))
                {
                    return char.ConvertFromUtf32(code);
                }
            }
            return null;
        }
    }
}

/*
 * Text-wrapping helpers for display strings. WordWrap with an int array fills "#INT#" placeholders
 * with the given integers in order. With a nonzero width it then passes the text to the
 * width-based WordWrap, which breaks lines at whitespace, treats "#@#" as a hard break and ends
 * every output line with "\r\n". Both WordWrap and ResolveTextSize halve their width when the
 * localizer's wrap type is Half. BreakByNewLine only turns "#@#" markers into line breaks.
 * ResolveTextSize is a separate greedy wrapper working on '\n' and spaces.
 */
using System;
using System.Collections;
using System.Text;
using Tavern.Core.Localizator;

namespace Tavern.Common.Unity.Utils
{
    public static class StringUtil
    {
        public const int MaxLength = 512;

        /// <summary>
        /// Appended by WordWrap after every produced line, including the last.
        /// </summary>
        public const string NewLine = "\r\n";

        /// <summary>
        /// Hard line-break marker embedded in source text; WordWrap and BreakByNewLine split on it.
        /// </summary>
        private const string NEWLINE = "#@#";
        /// <summary>
        /// Placeholder that WordWrap(text, intInserts, width) replaces with the integers, in order
        /// of appearance.
        /// </summary>
        private const string IntInsert = "#INT#";

        /// <summary>
        /// Splits text into lines shorter than maxLength at spaces. Words from one starting with
        /// "&lt;" up to one containing "&gt;" are glued onto the current line whatever its length,
        /// so markup is never split.
        /// </summary>
        private static string[] Wrap(string text, int maxLength)
        {
            text = text.Replace("\n", " ");
            text = text.Replace("\r", " ");
            text = text.Replace(".", ". ");
            text = text.Replace(">", "> ");
            text = text.Replace("\t", " ");
            text = text.Replace(",", ", ");
            text = text.Replace(";", "; ");
            text = text.Replace(" ", " ");
            text = text.Replace(" ", " ");

            string[] Split = text.Split(' ');

            int CurLength = 0;
            // A maxLength of zero makes this division throw.
            ArrayList list = new ArrayList(text.Length / maxLength);
            string CurrentString = string.Empty;
            bool tags = false;

            foreach (string word in Split)
            {
                if (word.Length > 0)
                {

                    if (word.Substring(0, 1) == "<")
                        tags = true;

                    if (tags) {
                        if (CurrentString.EndsWith(".")) {
                            CurrentString = CurrentString + word.ToString();
                        } else {
                            CurrentString = CurrentString + " " + word.ToString();
                        }
                        if (word.IndexOf(">") > -1)
                            tags = false;

                    }
                    else
                        if (CurLength + word.Length + 1 < maxLength)
                    {
                        CurrentString = CurrentString + " " + word.ToString();
                        CurLength += word.Length + 1;
                    }
                    else
                    {

                        // Lines built by appending " " + word begin with a space. If the very
                        // first word overflows, an empty first line is added.
                        list.Add(CurrentString);
                        CurrentString = word.ToString();
                        CurLength = word.Length;
                    }
                }
            }
            if (CurrentString != string.Empty)
                list.Add(CurrentString);

            string[] Lines = new string[list.Count];
            list.CopyTo(Lines, 0);
            return Lines;
        }

        public static string WordWrap(string text, int[] intInserts, int width) {
            // Checks whether the text begins with "#INT#". This matters because SplitString drops
            // empty pieces. A leading placeholder would otherwise shift every integer one slot
            // later, so a space is prefixed. Example: "#INT# gold" becomes " #INT# gold", splits
            // into [" ", " gold"] and gives " 5 gold" rather than " gold5".
            bool hasIntPrefix = true;
            for (int p = 0; p < IntInsert.Length; p++) {
                if (text.Length <= p) {
                    hasIntPrefix = false;
                } else {
                    if (IntInsert[p] != text[p]) {
                        hasIntPrefix = false;
                    }
                }
                if (!hasIntPrefix)
                    break;
            }

            StringBuilder builder = new StringBuilder(hasIntPrefix ? " " : string.Empty);
            builder.Append(text);

            string[] values = SplitString(builder.ToString(), IntInsert);

            builder = new StringBuilder();

            for (int i = 0; i < values.Length; i++) {
                builder.Append(values[i]);

                // Each integer follows the piece before its placeholder. A trailing placeholder
                // still works ("Get #INT#" gives "Get 5"), and surplus integers are ignored. Two
                // adjacent placeholders leave no piece between them, so one integer slot is lost.
                if (intInserts.Length > i) {
                    builder.Append(intInserts[i]);
                }
            }

            // A width of zero skips wrapping, so any "#@#" markers stay in the text.
            if (width == 0) {
                return builder.ToString();
            } else {
                return WordWrap(builder.ToString(), width);
            }
        }

        public static string WordWrap(string text, int[] intInserts) {
            return WordWrap(text, intInserts, 0);
        }

        public static string WordWrap(this string text, int width)
        {
            switch (LocalizatorManager.Instance.GetWrapType()) {
                case WrapType.Half:
                    width = width/2;
                    break;
                case WrapType.Normal:
                    break;
            }

            // Null gives a single space, and this happens only after the wrap-type lookup.
            if (text == null) return " ";
            int pos, next;
            var sb = new StringBuilder();

            // Lucidity check
            if (width < 1)
                return text;

            // Text with no plain space is returned as is. Its "#@#" markers are not converted and
            // no "\r\n" is added.
            if (text.IndexOf(' ') == -1) {
                return text;
            }

            // Parse each line of text
            for (pos = 0; pos < text.Length; pos = next) {
                // Find end of line
                int eol = text.IndexOf(NEWLINE, pos);

                if (eol == -1) {
                    next = eol = text.Length;
                } else {
                    next = eol + NEWLINE.Length;
                }

                // Copy this line of text, breaking into smaller lines as needed
                if (eol > pos) {
                    do {
                        int len = eol - pos;

                        // Example at width 5: "ab cd ef" breaks after "ab"; the space is skipped
                        // and "cd ef" fits. The result is "ab\r\ncd ef\r\n".
                        if (len > width)
                            len = BreakLine(text, pos, width);

                        sb.Append(text, pos, len);
                        sb.Append(NewLine);

                        // Trim whitespace following break
                        pos += len;

                        while (pos < eol && Char.IsWhiteSpace(text[pos])) {
                            pos++;
                        }
                    } while (eol > pos);
                } else {
                    // A segment of zero length, from a leading marker or two markers in a row,
                    // becomes a blank line.
                    sb.Append(NewLine);
                } // Empty line
            }

            return sb.ToString();
        }

        /// <summary>
        /// Empty pieces are dropped, so consecutive markers give no blank line, unlike WordWrap.
        /// AppendLine uses the environment newline and leaves a trailing one.
        /// </summary>
        public static string BreakByNewLine(string text) {
            StringBuilder builder = new StringBuilder();

            string[] stringsToBreak = SplitString(text, NEWLINE);

            for (int i = 0; i < stringsToBreak.Length; i++) {
                builder.AppendLine(stringsToBreak[i]);
            }

            return builder.ToString();
        }

        private static string[] SplitString(string source, string splitter) {
            string[] shaper = new string[] {splitter};
            return source.Split(shaper, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns how many characters before the last whitespace run within the first max
        /// characters. With no whitespace it hard-breaks at max. The caller passes this only when
        /// the segment is longer than max, so pos + max stays in range.
        /// </summary>
        private static int BreakLine(string text, int pos, int max)
        {
            // Find last whitespace in line
            int i = max - 1;

            while (i >= 0 && !Char.IsWhiteSpace(text[pos + i]))
                i--;

            if (i < 0)
                return max; // No whitespace found; break at maximum length

            // Find start of whitespace
            while (i >= 0 && Char.IsWhiteSpace(text[pos + i]))
                i--;

            // Return length of text before whitespace
            return i + 1;
        }

        public static string ResolveTextSize(string input, int lineLength)
        {
            switch (LocalizatorManager.Instance.GetWrapType()) {
                case WrapType.Half:
                    lineLength = lineLength/2;
                    break;
                case WrapType.Normal:
                    break;
            }

            // Split string by char "\n"
            string[] inputLines = input.Split("\n"[0]);

            // Prepare result
            string result = string.Empty;

            // Greedy fill: a word moves to a new line once " " + word would exceed lineLength.
            // Example at length 10: "aaa bbb ccc" gives " aaa bbb\n ccc\n". If the first word
            // alone is too long, an empty line is emitted before it.
            foreach (string inputLine in inputLines) {
                // Split line by char " "
                string[] words = inputLine.Split(" "[0]);

                // Temp line string
                string line = string.Empty;

                // for each all words
                foreach (string s in words) {
                    // Append current word into line
                    string temp = line + " " + s;

                    // If line length is bigger than lineLength
                    if (temp.Length > lineLength) {

                        // Append current line into result
                        result += line + "\n" + " ";
                        // Remain word append into new line
                        line = s;
                    }
                        // Else append current word into line
                    else {
                        line = temp;
                    }
                }

                // Append last line into result
                result += line + "\n";
            }

            return result;
        }
    }
}

/*
 * Turns JSON text into a JsonData tree by recursive descent over one string, using a single
 * cursor, pos. ToObject builds a reader, reads one value and then requires that only whitespace
 * follows. ReadValue looks at the first non-space character and hands off to ReadObject,
 * ReadArray, ReadString or ReadNumber, which call back into ReadValue for nested values; each
 * reader leaves pos just past what it consumed. Every failure goes through Error, which turns pos
 * into a line and column for the JsonException message. A JSON null comes back as a C# null, not
 * as a JsonData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;


namespace LitJson
{
    /// <summary>
    /// Reads JSON text into JsonData with a recursive-descent parser.
    /// </summary>
    public class JsonMapper
    {
        string json;
        /// <summary>
        /// Index of the next unread character. A Read method starts with pos on the value's first
        /// character and leaves it just after the value.
        /// </summary>
        int pos;


        JsonMapper (string json)
        {
            this.json = json;
        }


        public static JsonData ToObject (string json)
        {
            if (json == null)
                throw new ArgumentNullException ("json");
            JsonMapper reader = new JsonMapper (json);
            JsonData data = reader.ReadValue ();
            // Without this check, text such as "1 2" would parse as 1 and the rest would be
            // dropped silently; trailing whitespace is still allowed.
            reader.SkipWhitespace ();
            if (reader.pos < json.Length)
                throw reader.Error ("unexpected text after the value");
            return data;
        }


        /// <summary>
        /// Skips leading whitespace itself, so callers need not. A leading '+' or '.' is not
        /// treated as the start of a number and ends in the "unexpected character" error.
        /// </summary>
        JsonData ReadValue ()
        {
            SkipWhitespace ();
            if (pos >= json.Length)
                throw Error ("unexpected end of text");
            char c = json[pos];
            if (c == '{')
                return ReadObject ();
            if (c == '[')
                return ReadArray ();
            if (c == '"')
                return new JsonData (ReadString ());
            if (c == '-' || (c >= '0' && c <= '9'))
                return ReadNumber ();
            // ReadWord matches only the word's own characters, so "trueish" reads as true and
            // leaves "ish", which the caller then rejects (ToObject reports it as text after the
            // value).
            if (ReadWord ("true"))
                return new JsonData (true);
            if (ReadWord ("false"))
                return new JsonData (false);
            // A null member or element is passed on as a C# null.
            if (ReadWord ("null"))
                return null;
            throw Error ("unexpected character '" + c + "'");
        }

        JsonData ReadObject ()
        {
            JsonData data = new JsonData ();
            // Skips the '{' that ReadValue saw.
            pos++;
            SkipWhitespace ();
            if (Accept ('}'))
                return data;
            // Each pass reads one "key": value pair, and a ',' starts another pass. A trailing
            // comma, as in {"a":1,}, therefore fails with "expected a property name".
            do {
                SkipWhitespace ();
                if (pos >= json.Length || json[pos] != '"')
                    throw Error ("expected a property name");
                string key = ReadString ();
                SkipWhitespace ();
                if (! Accept (':'))
                    throw Error ("expected ':'");
                data.SetMember (key, ReadValue ());
                SkipWhitespace ();
            } while (Accept (','));
            if (! Accept ('}'))
                throw Error ("expected ',' or '}'");
            return data;
        }

        JsonData ReadArray ()
        {
            List<JsonData> array = new List<JsonData> ();
            pos++;
            SkipWhitespace ();
            // "[ ]" gives an empty list. A trailing comma, as in [1,], makes ReadValue meet ']'
            // and throw "unexpected character".
            if (Accept (']'))
                return new JsonData (array);
            do {
                array.Add (ReadValue ());
                SkipWhitespace ();
            } while (Accept (','));
            if (! Accept (']'))
                throw Error ("expected ',' or ']'");
            return new JsonData (array);
        }

        /// <summary>
        /// Expects pos on the opening quote and returns the decoded text with pos after the closing
        /// quote. Raw control characters, newlines included, are copied as they are.
        /// </summary>
        string ReadString ()
        {
            StringBuilder sb = new StringBuilder ();
            pos++;
            while (pos < json.Length) {
                char c = json[pos++];
                if (c == '"')
                    return sb.ToString ();
                if (c != '\\') {
                    sb.Append (c);
                    continue;
                }
                // A backslash as the last character leaves the loop and ends in "unterminated
                // string".
                if (pos >= json.Length)
                    break;
                c = json[pos++];
                switch (c) {
                case '"': case '\\': case '/': sb.Append (c); break;
                case 'b': sb.Append ('\b'); break;
                case 'f': sb.Append ('\f'); break;
                case 'n': sb.Append ('\n'); break;
                case 'r': sb.Append ('\r'); break;
                case 't': sb.Append ('\t'); break;
                case 'u':
                    int code;
                    if (pos + 4 > json.Length || ! int.TryParse (json.Substring (pos, 4),
                            NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                        throw Error ("bad \\u escape");
                    sb.Append ((char) code);
                    pos += 4;
                    break;
                default:
                    // Steps back so that the error position points at the bad escape letter.
                    pos--;
                    throw Error ("bad escape '\\" + c + "'");
                }
            }
            throw Error ("unterminated string");
        }

        /// <summary>
        /// First scans the JSON number grammar to find the number's extent, then parses that text.
        /// A leading '0' is taken alone: "012" reads as 0 and leaves "12" for the caller to reject.
        /// </summary>
        JsonData ReadNumber ()
        {
            int start = pos;
            bool is_real = false;
            Accept ('-');
            if (! Accept ('0') && ReadDigits () == 0)
                throw Error ("expected a digit");
            if (Accept ('.')) {
                is_real = true;
                if (ReadDigits () == 0)
                    throw Error ("expected a digit");
            }
            if (Accept ('e') || Accept ('E')) {
                is_real = true;
                if (! Accept ('+'))
                    Accept ('-');
                if (ReadDigits () == 0)
                    throw Error ("expected a digit");
            }
            string text = json.Substring (start, pos - start);
            int n_int;
            long n_long;
            // A number with no fraction or exponent becomes an int if it fits, otherwise a long,
            // otherwise a double. For example, "2147483648" gives a long and "9223372036854775808"
            // gives a double. "1.0" and "1e2" always give a double.
            if (! is_real && int.TryParse (text, NumberStyles.AllowLeadingSign,
                    CultureInfo.InvariantCulture, out n_int))
                return new JsonData (n_int);
            if (! is_real && long.TryParse (text, NumberStyles.AllowLeadingSign,
                    CultureInfo.InvariantCulture, out n_long))
                return new JsonData (n_long);
            return new JsonData (double.Parse (text, NumberStyles.Float,
                CultureInfo.InvariantCulture));
        }

        int ReadDigits ()
        {
            int start = pos;
            while (pos < json.Length && json[pos] >= '0' && json[pos] <= '9')
                pos++;
            return pos - start;
        }

        /// <summary>
        /// Near the end of the text, a cut word such as "tru" compares unequal and returns false.
        /// </summary>
        bool ReadWord (string word)
        {
            if (string.CompareOrdinal (json, pos, word, 0, word.Length) != 0)
                return false;
            pos += word.Length;
            return true;
        }

        bool Accept (char c)
        {
            if (pos >= json.Length || json[pos] != c)
                return false;
            pos++;
            return true;
        }

        void SkipWhitespace ()
        {
            while (pos < json.Length && char.IsWhiteSpace (json[pos]))
                pos++;
        }

        JsonException Error (string message)
        {
            int line = 1, column = 1;
            for (int i = 0; i < pos && i < json.Length; i++) {
                if (json[i] == '\n') {
                    line++;
                    column = 1;
                } else {
                    column++;
                }
            }
            return new JsonException ("Invalid JSON at line " + line + ", column " + column +
                " (character " + pos + "): " + message);
        }
    }
}

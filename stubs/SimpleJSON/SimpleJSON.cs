// Stand-in for the SimpleJSON library: a small JSON parser with the members the game calls.
// A missing key or index gives an empty node (Value "", AsInt 0, Count 0) that can be indexed again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Parses JSON text; empty text gives an empty node, malformed text throws FormatException.</summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new JSONNode(JSONNode.Kind.Missing, null);
            var parser = new Parser(text);
            JSONNode node = parser.ReadValue();
            parser.SkipSpace();
            if (!parser.AtEnd) throw parser.Fail("unexpected text after the value");
            return node;
        }

        private sealed class Parser
        {
            private readonly string s;
            private int pos;

            public Parser(string text) { s = text; }

            public bool AtEnd => pos >= s.Length;

            public FormatException Fail(string what) => new FormatException("JSON: " + what + " at position " + pos);

            public void SkipSpace()
            {
                while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
            }

            private void Expect(char c)
            {
                SkipSpace();
                if (AtEnd || s[pos] != c) throw Fail("expected '" + c + "'");
                pos++;
            }

            private bool TryTake(char c)
            {
                SkipSpace();
                if (!AtEnd && s[pos] == c) { pos++; return true; }
                return false;
            }

            public JSONNode ReadValue()
            {
                SkipSpace();
                if (AtEnd) throw Fail("unexpected end");
                char c = s[pos];
                if (c == '{') return ReadObject();
                if (c == '[') return ReadArray();
                if (c == '"') return new JSONNode(JSONNode.Kind.String, ReadString());
                if (c == '-' || char.IsDigit(c)) return new JSONNode(JSONNode.Kind.Number, ReadNumber());
                if (TryWord("true")) return new JSONNode(JSONNode.Kind.Bool, "true");
                if (TryWord("false")) return new JSONNode(JSONNode.Kind.Bool, "false");
                if (TryWord("null")) return new JSONNode(JSONNode.Kind.Null, null);
                throw Fail("unexpected character '" + c + "'");
            }

            private bool TryWord(string word)
            {
                bool found = string.CompareOrdinal(s, pos, word, 0, word.Length) == 0;
                if (found) pos += word.Length;
                return found;
            }

            private JSONNode ReadObject()
            {
                var node = new JSONNode(JSONNode.Kind.Object, null);
                Expect('{');
                if (TryTake('}')) return node;
                do
                {
                    SkipSpace();
                    if (AtEnd || s[pos] != '"') throw Fail("expected a key");
                    string key = ReadString();
                    Expect(':');
                    node.Add(key, ReadValue());
                } while (TryTake(','));
                Expect('}');
                return node;
            }

            private JSONNode ReadArray()
            {
                var node = new JSONNode(JSONNode.Kind.Array, null);
                Expect('[');
                if (TryTake(']')) return node;
                do node.Add(null, ReadValue()); while (TryTake(','));
                Expect(']');
                return node;
            }

            private string ReadString()
            {
                pos++; // opening quote
                var sb = new StringBuilder();
                while (true)
                {
                    if (AtEnd) throw Fail("unterminated string");
                    char c = s[pos++];
                    if (c == '"') return sb.ToString();
                    if (c != '\\') { sb.Append(c); continue; }
                    if (AtEnd) throw Fail("unterminated string");
                    char e = s[pos++];
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                                throw Fail("bad \\u escape");
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default: throw Fail("bad escape '\\" + e + "'");
                    }
                }
            }

            private string ReadNumber()
            {
                int start = pos;
                if (s[pos] == '-') pos++;
                if (!Digits()) throw Fail("bad number");
                if (pos < s.Length && s[pos] == '.') { pos++; if (!Digits()) throw Fail("bad number"); }
                if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
                {
                    pos++;
                    if (pos < s.Length && (s[pos] == '+' || s[pos] == '-')) pos++;
                    if (!Digits()) throw Fail("bad number");
                }
                return s.Substring(start, pos - start);
            }

            private bool Digits()
            {
                int start = pos;
                while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9') pos++;
                return pos > start;
            }
        }
    }

    public class JSONNode
    {
        internal enum Kind { Missing, Null, Bool, Number, String, Array, Object }

        private readonly Kind kind;
        private readonly string value;
        private readonly List<JSONNode> items = new List<JSONNode>();
        private readonly List<string> keys = new List<string>();

        internal JSONNode(Kind kind, string value) { this.kind = kind; this.value = value; }

        internal void Add(string key, JSONNode item)
        {
            if (kind == Kind.Object)
            {
                int at = keys.IndexOf(key);
                if (at >= 0) { items[at] = item; return; } // a repeated key keeps the last value
                keys.Add(key);
            }
            items.Add(item);
        }

        /// <summary>
        /// Read-only here, and a missing key gives a new empty node on each call; SimpleJSON also
        /// lets a value be set through this indexer.
        /// </summary>
        public JSONNode this[string key]
        {
            get
            {
                int at = kind == Kind.Object ? keys.IndexOf(key) : -1;
                return at >= 0 ? items[at] : new JSONNode(Kind.Missing, null);
            }
        }

        /// <summary>
        /// Also read-only, unlike SimpleJSON's integer indexer.
        /// </summary>
        public JSONNode this[int index] =>
            kind == Kind.Array && index >= 0 && index < items.Count ? items[index] : new JSONNode(Kind.Missing, null);

        public int Count => kind == Kind.Array || kind == Kind.Object ? items.Count : 0;

        /// <summary>The text of a string, number or true/false; "" for anything else.</summary>
        public string Value => value ?? string.Empty;

        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;

        /// <summary>
        /// The cast to string must be written out here, where SimpleJSON converts implicitly; a
        /// null node still gives null.
        /// </summary>
        public static explicit operator string(JSONNode node) => node?.Value;

        /// <summary>The node as JSON text (a string node with its quotes); "" for a missing node.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        private void Write(StringBuilder sb)
        {
            switch (kind)
            {
                case Kind.Missing: break;
                case Kind.Null: sb.Append("null"); break;
                case Kind.Bool:
                case Kind.Number: sb.Append(value); break;
                case Kind.String: Quote(sb, value); break;
                default: // array or object
                    bool isObject = kind == Kind.Object;
                    sb.Append(isObject ? '{' : '[');
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        if (isObject) { Quote(sb, keys[i]); sb.Append(':'); }
                        items[i].Write(sb);
                    }
                    sb.Append(isObject ? '}' : ']');
                    break;
            }
        }

        private static void Quote(StringBuilder sb, string text)
        {
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}

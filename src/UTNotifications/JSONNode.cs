using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UTNotifications
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
    }

    // Base of a parsed JSON tree: JSONClass (object), JSONArray, JSONData (a value, kept as its text) and
    // JSONLazyCreator (a member that is not there yet). The defaults are those of a node without children.
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual string Value
        {
            get { return ""; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return aNode;
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            get { yield break; }
        }

        public virtual string ToString(string aPrefix)
        {
            return ToString();
        }

        public virtual void Serialize(BinaryWriter aWriter)
        {
        }

        // Nodes are equal only when they are the same node; a missing member (JSONLazyCreator) also equals null,
        // so obj["key"] == null tells whether the member is there.
        public static bool operator ==(JSONNode a, object b)
        {
            if (a is JSONLazyCreator && b is null)
                return true;
            if (a is null && b is JSONLazyCreator)
                return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static string Escape(string aText)
        {
            var result = new StringBuilder(aText.Length);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default:
                        // Other control characters may not stand raw in a JSON string.
                        if (c < ' ')
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            result.Append(c);
                        break;
                }
            }
            return result.ToString();
        }

        // Builds the tree of the text: objects become JSONClass, arrays JSONArray, and strings, numbers, true,
        // false and null JSONData holding their text. Blank text has no tree (null); malformed text throws.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            int i = 0;
            JSONNode root = ParseElement(aJSON, ref i);
            SkipWhiteSpace(aJSON, ref i);
            if (i < aJSON.Length)
                throw ParseError("unexpected '" + aJSON[i] + "'", i);
            return root;
        }

        private static JSONNode ParseElement(string aJSON, ref int i)
        {
            SkipWhiteSpace(aJSON, ref i);
            if (i >= aJSON.Length)
                throw ParseError("value expected", i);
            switch (aJSON[i])
            {
                case '{':
                    var obj = new JSONClass();
                    i++;
                    SkipWhiteSpace(aJSON, ref i);
                    if (i < aJSON.Length && aJSON[i] == '}')
                    {
                        i++;
                        return obj;
                    }
                    while (true)
                    {
                        SkipWhiteSpace(aJSON, ref i);
                        if (i >= aJSON.Length || aJSON[i] != '"')
                            throw ParseError("member name expected", i);
                        string key = ParseString(aJSON, ref i);
                        SkipWhiteSpace(aJSON, ref i);
                        if (i >= aJSON.Length || aJSON[i] != ':')
                            throw ParseError("':' expected", i);
                        i++;
                        // The indexer keeps an empty name as it is (Add would give it a fresh GUID) and lets a
                        // repeated name replace the earlier value.
                        obj[key] = ParseElement(aJSON, ref i);
                        if (EndOfList(aJSON, ref i, '}'))
                            return obj;
                    }
                case '[':
                    var array = new JSONArray();
                    i++;
                    SkipWhiteSpace(aJSON, ref i);
                    if (i < aJSON.Length && aJSON[i] == ']')
                    {
                        i++;
                        return array;
                    }
                    while (true)
                    {
                        array.Add("", ParseElement(aJSON, ref i));
                        if (EndOfList(aJSON, ref i, ']'))
                            return array;
                    }
                case '"':
                    return new JSONData(ParseString(aJSON, ref i));
                default:
                    int start = i;
                    while (i < aJSON.Length && ",:[]{}\" \t\r\n".IndexOf(aJSON[i]) < 0)
                        i++;
                    string token = aJSON.Substring(start, i - start);
                    double number;
                    if (token != "true" && token != "false" && token != "null" &&
                        !(token.Length > 0 && (char.IsDigit(token[0]) || token[0] == '-') &&
                          double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number)))
                        throw ParseError("value expected", start);
                    return new JSONData(token);
            }
        }

        // After a member or element: true at the closing bracket, false at a ',' with more to come.
        private static bool EndOfList(string aJSON, ref int i, char aClose)
        {
            SkipWhiteSpace(aJSON, ref i);
            if (i < aJSON.Length && aJSON[i] == ',')
            {
                i++;
                return false;
            }
            if (i < aJSON.Length && aJSON[i] == aClose)
            {
                i++;
                return true;
            }
            throw ParseError("',' or '" + aClose + "' expected", i);
        }

        // Reads the quoted string starting at i and returns it unescaped; i ends past the closing quote.
        private static string ParseString(string aJSON, ref int i)
        {
            var result = new StringBuilder();
            int start = i;
            i++;
            while (i < aJSON.Length)
            {
                char c = aJSON[i++];
                if (c == '"')
                    return result.ToString();
                if (c != '\\')
                {
                    result.Append(c);
                    continue;
                }
                if (i >= aJSON.Length)
                    break;
                char escaped = aJSON[i++];
                switch (escaped)
                {
                    case '"': result.Append('"'); break;
                    case '\\': result.Append('\\'); break;
                    case '/': result.Append('/'); break;
                    case 'b': result.Append('\b'); break;
                    case 'f': result.Append('\f'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    case 't': result.Append('\t'); break;
                    case 'u':
                        int code;
                        if (i + 4 > aJSON.Length ||
                            !int.TryParse(aJSON.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw ParseError("bad \\u escape", i - 2);
                        result.Append((char)code);
                        i += 4;
                        break;
                    default:
                        throw ParseError("bad escape '\\" + escaped + "'", i - 2);
                }
            }
            throw ParseError("unterminated string", start);
        }

        private static void SkipWhiteSpace(string aJSON, ref int i)
        {
            while (i < aJSON.Length && (aJSON[i] == ' ' || aJSON[i] == '\t' || aJSON[i] == '\r' || aJSON[i] == '\n'))
                i++;
        }

        private static FormatException ParseError(string aMessage, int aPosition)
        {
            return new FormatException("JSON Parse: " + aMessage + " at position " + aPosition);
        }

        // Reads a tree back from the layout the nodes' Serialize writes: a tag byte, then for a class an int count
        // and count (key, value) pairs, for an array an int count and count values, for a value its string.
        public static JSONNode Deserialize(BinaryReader aReader)
        {
            var tag = (JSONBinaryTag)aReader.ReadByte();
            switch (tag)
            {
                case JSONBinaryTag.Class:
                {
                    int count = aReader.ReadInt32();
                    var obj = new JSONClass();
                    for (int n = 0; n < count; n++)
                    {
                        string key = aReader.ReadString();
                        obj[key] = Deserialize(aReader);
                    }
                    return obj;
                }
                case JSONBinaryTag.Array:
                {
                    int count = aReader.ReadInt32();
                    var array = new JSONArray();
                    for (int n = 0; n < count; n++)
                        array.Add("", Deserialize(aReader));
                    return array;
                }
                case JSONBinaryTag.Value:
                    return new JSONData(aReader.ReadString());
                default:
                    throw new InvalidDataException("JSON Deserialize: unknown tag " + (byte)tag);
            }
        }
    }
}

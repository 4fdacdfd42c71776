/*
 * JSON object node backed by a string-keyed dictionary of child nodes. It supports lookup and
 * replacement by key or by position, removal by key, index or node, enumeration, compact and
 * indented text output, and binary output tagged as a class. Reading a missing key returns a
 * JSONLazyCreator tied to this object and key instead of null.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace UTNotifications
{
    public class JSONClass : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                // A missing key yields a JSONLazyCreator bound to this node and the key; nothing
                // is added to the dictionary here.
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                // A repeated key replaces the old value instead of throwing.
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Position follows the dictionary's enumeration order, and ElementAt walks the
                // entries, so the cost grows with the index; out-of-range reads give null and
                // out-of-range writes are ignored.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {   
			// A null or empty key gets a fresh GUID string as its key, so each such item is kept
			// under its own unique name.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // Matching uses == on the nodes; First throws when nothing matches, and the catch
                // turns that into a null return.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Childs yields only the values, while GetEnumerator yields whole key-value pairs.
        /// </summary>
        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString()
        {
            string result = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // Before the first pair, result is "{" (length 1), so no comma is added; any
                // written pair makes it longer than 2.
                if (result.Length > 2)
                    result += ", ";
                result += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
            }
            result += "}";
            return result;
        }

        public override string ToString(string aPrefix)
        {
            string result = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // Here the opening "{ " has length 2, so the comma starts only after the first
                // pair has been written.
                if (result.Length > 3)
                    result += ", ";
                // Each pair starts on a new line, indented by the prefix plus three spaces, and
                // the child receives that deeper prefix for its own lines.
                result += "\n" + aPrefix + "   ";
                result += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }
            result += "\n" + aPrefix + "}";
            return result;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // The layout is the class tag byte, the entry count as a 32-bit int, then each key as
            // a length-prefixed string followed by its value's own serialization.
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }
}

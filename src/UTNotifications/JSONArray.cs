/*
 * Holds child nodes in a list and gives them out by index, with out-of-range reads and removals
 * returning null instead of throwing. It can print them compactly or indented, and write them in
 * binary as a tag, a count and then each child in turn.
 */
using System.Collections.Generic;
using System.IO;

namespace UTNotifications
{
    // Array node: its elements in order. Add appends whatever the key.
    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                // For example, reading index 2 of a two-element array gives null.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return null;
                return m_List[aIndex];
            }
            set
            {
                // A write past the end appends, so a new array can be filled by index.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            for (int i = 0; i < m_List.Count; i++)
            {
                // Only the first match is removed, and the same node is handed back to confirm it.
                if (m_List[i] == aNode)
                {
                    m_List.RemoveAt(i);
                    return aNode;
                }
            }
            return null;
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        public override string ToString()
        {
            string result = "[";
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                    result += ", ";
                result += m_List[i].ToString();
            }
            result += "]";
            return result;
        }

        public override string ToString(string aPrefix)
        {
            string result = "[ ";
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                    result += ", ";
                // Each element goes on its own line after aPrefix plus three spaces, and the
                // deeper prefix is passed down so each nesting level indents three more. For
                // example, [1, 2] with an empty prefix gives "[ \n   1, \n   2\n]".
                result += "\n" + aPrefix + "   ";
                result += m_List[i].ToString(aPrefix + "   ");
            }
            result += "\n" + aPrefix + "]";
            return result;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            // The count comes before the children so a reader knows how many nodes to read back
            // after the tag.
            aWriter.Write(m_List.Count);
            foreach (JSONNode N in m_List)
                N.Serialize(aWriter);
        }
    }
}

using System.IO;

namespace UTNotifications
{
    // Value node: a string, number, true, false or null, kept as its text and written back as a JSON string.
    public class JSONData : JSONNode
    {
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData ?? "";
        }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value ?? ""; }
        }

        public override string ToString()
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    }
}

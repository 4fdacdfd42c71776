namespace UTNotifications
{
    // Stands for a member that is not there: it equals null and prints as nothing. The first write through it
    // creates the container (an object for a name, an array for an index or an unnamed Add) and puts it into
    // the parent under the member's name.
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Created;

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        private JSONNode Create(JSONNode aContainer)
        {
            if (m_Created is null)
            {
                m_Created = aContainer;
                m_Node[m_Key] = aContainer;
            }
            return m_Created;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (m_Created is null)
                    return new JSONLazyCreator(this, aKey);
                return m_Created[aKey];
            }
            set { Create(new JSONClass())[aKey] = value; }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (m_Created is null)
                    return null;
                return m_Created[aIndex];
            }
            set { Create(new JSONArray())[aIndex] = value; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey))
                Create(new JSONArray()).Add(aKey, aItem);
            else
                Create(new JSONClass()).Add(aKey, aItem);
        }

        public override string ToString()
        {
            return "";
        }
    }
}

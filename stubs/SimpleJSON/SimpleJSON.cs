// Stand-in for SimpleJSON: JSON.Parse and JSONNode (members by key or index, Value), on System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Parses JSON text into a node; empty text gives null, malformed text throws.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }

    /// <summary>
    /// A JSON value. A missing member or index gives an empty node (Value ""), as SimpleJSON's does,
    /// so a chain of lookups never throws.
    /// </summary>
    public class JSONNode
    {
        private readonly JsonElement m_element;
        private readonly bool m_missing;

        internal JSONNode(JsonElement element) { m_element = element; }

        private JSONNode() { m_missing = true; }

        public JSONNode this[string aKey]
        {
            get
            {
                if (!m_missing && m_element.ValueKind == JsonValueKind.Object && m_element.TryGetProperty(aKey, out JsonElement v)) return new JSONNode(v);
                return new JSONNode();
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (!m_missing && m_element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < m_element.GetArrayLength()) return new JSONNode(m_element[aIndex]);
                return new JSONNode();
            }
        }

        /// <summary>The value as text: a string's text, a number's or a boolean's JSON text; "" for null, objects, arrays and missing nodes.</summary>
        public string Value
        {
            get
            {
                if (m_missing) return "";
                switch (m_element.ValueKind)
                {
                    case JsonValueKind.String: return m_element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False: return m_element.GetRawText();
                    default: return "";
                }
            }
        }
    }
}

// Stand-in for TextMesh Pro (TMPro): a text label and an input field holding their text.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int pageCount { get; internal set; } = 1;
        public int characterCount { get; internal set; }
        public int lineCount { get; internal set; }
    }

    public class TMP_Text : MaskableGraphic
    {
        private string m_text = "";
        private readonly TMP_TextInfo m_textInfo = new TMP_TextInfo();

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public int pageToDisplay { get; set; } = 1;
        public int maxVisibleCharacters { get; set; } = 99999;
        public TMP_TextInfo textInfo { get { return m_textInfo; } }

        public void SetText(string value) { text = value; }

        /// <summary>Lays the text out: one line a line of text, one page a "&lt;page&gt;" tag.</summary>
        public void ForceMeshUpdate()
        {
            m_textInfo.characterCount = m_text.Length;
            // Line and page counts here come only from newlines and "<page>" tags, and
            // characterCount includes rich-text tags. Real TextMesh Pro lays text out by font and
            // rect size, wrapping lines and leaving tags out of the count, so these numbers can
            // differ from it.
            m_textInfo.lineCount = m_text.Split('\n').Length;
            m_textInfo.pageCount = m_text.Split(new[] { "<page>" }, StringSplitOptions.None).Length;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public TMP_Text textComponent { get; set; }

        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

// Stand-in for MaterialUI's TabView and TabPage: a view of pages (the TabPage children of its pages container), one shown at a time.
using System.Collections.Generic;
using UnityEngine;

namespace MaterialUI
{
    /// <summary>One page of a TabView.</summary>
    public class TabPage : MonoBehaviour
    {
    }

    public class TabView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_pagesContainer;

        [SerializeField]
        private TabPage[] m_pages = new TabPage[0];

        private int m_currentPage;

        /// <summary>The object whose children are the pages.</summary>
        public RectTransform pagesContainer
        {
            get { return m_pagesContainer; }
            set { m_pagesContainer = value; }
        }

        public TabPage[] pages
        {
            get { return m_pages; }
            set { m_pages = value ?? new TabPage[0]; }
        }

        /// <summary>The index of the page shown.</summary>
        public int currentPage { get { return m_currentPage; } }

        /// <summary>Takes the pages from the pages container's children, in their order.</summary>
        public void InitializeTabs()
        {
            List<TabPage> found = new List<TabPage>();
            if (m_pagesContainer != null)
            {
                for (int i = 0; i < m_pagesContainer.childCount; i++)
                {
                    TabPage page = m_pagesContainer.GetChild(i).GetComponent<TabPage>();
                    if (page != null) found.Add(page);
                }
            }
            m_pages = found.ToArray();
            if (m_currentPage >= m_pages.Length) m_currentPage = Mathf.Max(0, m_pages.Length - 1);
        }

        /// <summary>Builds the tabs again for the pages the container holds now.</summary>
        public void resetTabs()
        {
            InitializeTabs();
        }

        /// <summary>Shows the page of that index (kept within the pages) and hides the others.</summary>
        public void SetPage(int index, bool animate)
        {
            m_currentPage = Mathf.Clamp(index, 0, Mathf.Max(0, m_pages.Length - 1));
            for (int i = 0; i < m_pages.Length; i++)
            {
                if (m_pages[i] != null) m_pages[i].gameObject.SetActive(i == m_currentPage);
            }
        }
    }
}

/*
 * A tutorial copy of a button, placed over a real Button or Toggle. setupDopple moves it onto its
 * target and plays the finger animation. A click on it replays the target's click, or its value
 * change using m_toggleValue, and then raises clickedAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialButtonDopple : ViewComponent
{
    public System.Action clickedAction = delegate { };

    public Button m_doppleButton;
    public Toggle m_doppleToggle;
    public Animator m_finger;

    public bool m_toggleValue;

    private Button m_button;

    public override void initialize()
    {
        base.initialize();

        m_button = GetComponent<Button>();

        m_button.onClick.AddListener(OnClick);
    }

    public void setupDopple()
    {
        if (m_doppleButton)
        {
            rect.position = m_doppleButton.transform.position;
        }

        // If both targets are set, the toggle's position wins because it is applied last.
        if (m_doppleToggle)
        {
            rect.position = m_doppleToggle.transform.position;
        }

        if (m_finger)
        {
            m_finger.Play("UpAndDown");
        }
    }

    void OnClick()
    {
        if (m_doppleButton)
        {
            m_doppleButton.onClick.Invoke();
        }

        if (m_doppleToggle)
        {
            m_doppleToggle.onValueChanged.Invoke(m_toggleValue);
        }

        clickedAction();
    }
}

/*
 * Adds feedback to a Button. When a pointer is released after pressing the button and the button
 * is interactable, it calls the effects controller's ButtonDown and plays the sound named by
 * buttonSoundKey. The other pointer handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonEvents : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    private Button m_buttonRef;

    public Button m_button
    {
        get
        {
            if (m_buttonRef == null)
            {
                m_buttonRef = GetComponent<Button>();
            }

            return m_buttonRef;
        }
    }

    private EffectsController m_effectsRef;

    public EffectsController m_effects
    {
        get
        {
            // Fetched from the ApplicationController singleton on first use and then cached.
            if (m_effectsRef == null)
            {
                ApplicationController appController = Singleton<ApplicationController>.Instance;
                m_effectsRef = appController.getController<EffectsController>();
            }

            return m_effectsRef;
        }
    }

    public string buttonSoundKey = "UI ButtonPress";

    public void OnPointerDown(PointerEventData data)
    {
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (m_button.interactable)
        {
            m_effects.ButtonDown();

            // A null or empty key turns off the sound but keeps the effect.
            if (!string.IsNullOrEmpty(buttonSoundKey))
            {
                AudioController.Play(buttonSoundKey);
            }
        }
    }

    public void OnPointerExit(PointerEventData data)
    {

    }

    public void OnPointerEnter(PointerEventData data)
    {

    }
}

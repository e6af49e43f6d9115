/*
 * Relays a button click as a Pressed event carrying the configured id; initialize must be called
 * before any clicks are forwarded.
 */
using System;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EasyMobile;

public class IAPInfoButton : MonoBehaviour
{
    public string m_id;

    private Button m_button;

    public event Action<string> Pressed = delegate {};

    public void initialize()
    {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(OnPressed);
    }

    private void OnPressed()
    {
        Pressed(m_id);
    }
}

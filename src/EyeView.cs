/*
 * Animates a UI image. While floating, it bobs up and down on a sine wave around a recorded
 * origin. When told to dissipate, it drifts away from a given point while fading out, then disable
 * stops it and makes it fully transparent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EyeView : MonoBehaviour
{
    private Image               m_image;
    private Vector2             m_originPoint;
    private float               m_counter;
    public bool                 m_float;
    private bool                m_dissapate;
    private Vector2             m_dissaptePoint;

    ////////////////////////////////////////////////////////////////////////////
    private Image image
    {
        get
        {
            if (m_image == null) { m_image = GetComponent<Image>(); }
            return m_image;
        }
    }

    public void Start()
    {
        m_originPoint = image.rectTransform.anchoredPosition;
    }

    public void enable()
    {
        image.DOFade(1, 0.5f);
        // The origin is recaptured on each enable so the bob centres on wherever the image sits
        // now.
        m_originPoint = image.rectTransform.anchoredPosition;
        m_float = true;
        m_dissapate = false;
    }

    private void Update()
    {
        if (m_float)
        {
            m_counter += Time.deltaTime;
            // The bob amplitude is a quarter of the image height and sin(2t) repeats every pi
            // seconds; a 40-unit-tall image moves 10 units up and down.
            float offsetRange = image.rectTransform.sizeDelta.y * 0.25f;
            float offsetSpeed = 2;
            float offsetY = Mathf.Sin(m_counter * offsetSpeed) * offsetRange;
            image.rectTransform.anchoredPosition = m_originPoint + Vector2.up * offsetY;
        }

        if (m_dissapate)
        {
            // The direction runs from the given point to this object, so the image moves away from
            // it at 5 units per second while it fades.
            Vector2 dir = (Vector2)transform.position - m_dissaptePoint;
            image.rectTransform.Translate(dir.normalized * 5 * Time.deltaTime);
        }
    }

    public void disable()
    {
        m_float = false;
        m_dissapate = false;
        image.color = new Color(1, 1, 1, 0);
    }

    public void dissapate(Vector2 p_point)
    {
        m_float = false;
        m_dissapate = true;
        m_dissaptePoint = p_point;

        // After the one-second fade, disable clears both motion flags and sets alpha to 0.
        image.DOFade(0, 1).OnComplete(disable);
    }
}

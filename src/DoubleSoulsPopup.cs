/*
 * Popup that shows the souls collected this game beside twice that amount, fading its background
 * and scaling its content in on open and out on close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EasyMobile;

public class DoubleSoulsPopup : ViewComponent
{
    public CanvasGroup m_background;
    public RectTransform m_content;
    public Button m_exitButton;
    public TextMeshProUGUI m_soulsCollected;
    public TextMeshProUGUI m_soulsDoubled;

    public override void initialize()
    {
        base.initialize();

        m_soulsCollected.text = m_gameController.gameState.totalSoulsCollected.ToString("N0");
        // The product is a float, and N0 formats it as a whole number with group separators.
        m_soulsDoubled.text = (m_gameController.gameState.totalSoulsCollected * 2f).ToString("N0");
    }

    public void open()
    {
        gameObject.SetActive(true);

        m_background.alpha = 0;
        m_background.DOFade(1, 0.5f);

        m_content.localScale = Vector3.zero;
        // The exit listener is added only after the scale-in finishes, so the popup cannot be
        // closed mid-animation.
        m_content.DOScale(1, 1).SetEase(Ease.OutElastic).OnComplete(() =>
        {
            m_exitButton.onClick.AddListener(close);
        });
    }

    public void close()
    {
        // Removing the listener first stops a second tap during the close animation from calling
        // close again.
        m_exitButton.onClick.RemoveListener(close);

        m_background.DOFade(0, 0.5f);

        m_content.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}

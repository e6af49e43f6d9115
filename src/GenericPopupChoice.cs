/*
 * Two-button modal popup. setPopupInfo fills the title and body; open slides the container in from
 * below the screen while fading the background in; close reverses both before the base view
 * closes. Each button raises its event first and then asks the view controller to close the popup,
 * and the back button acts as close.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GenericPopupChoice : View {
    public const float ANIMATION_TIME = 1f;
    
    public TextMeshProUGUI m_title;
    public TextMeshProUGUI m_body;
    public Button m_closeButton;
    public Button m_continueButton;
    public RectTransform m_container;
    public CanvasGroup m_background;

    public event Action closeAction = delegate { };
    public event Action continueAction = delegate { };

    private Tweener m_containerMove;
    private Tweener m_backgroundFade;

    public override void initialize(ApplicationController p_controller) {
        base.initialize(p_controller);
        
        m_continueButton.onClick.AddListener(OnContinueButton);
        m_closeButton.onClick.AddListener(OnCloseButton);
    }

    public void setPopupInfo(string p_title, string p_body, bool p_fitText = false) {
        m_title.text = p_title;
        m_body.text = p_body;
        // With p_fitText true, the body text auto-sizes to fit instead of keeping its set size.
        m_body.enableAutoSizing = p_fitText;
    }

    public override void open() {
        // The current y is taken as the resting position before the container is moved off-screen.
        var originPos = m_container.anchoredPosition.y;
        m_container.anchoredPosition = new Vector2(m_container.anchoredPosition.x, getOutYPos());
        m_background.alpha = 0f;
        m_containerMove = m_container.DOAnchorPosY(originPos, ANIMATION_TIME).SetEase(Ease.OutBack);
        m_backgroundFade = m_background.DOFade(1f, ANIMATION_TIME);
    }

    public void Update() {
        if (backButtonPressed) {
            OnCloseButton();
        }
    }
    
    public override void close() {
        // Kill(true) finishes any open tweens still running, so the exit tweens start from the
        // resting state.
        if (m_containerMove != null && m_containerMove.IsActive()) {
            m_containerMove.Kill(true);
        }

        if (m_backgroundFade != null && m_backgroundFade.IsActive()) {
            m_backgroundFade.Kill(true);
        }

        m_container.DOAnchorPosY(getOutYPos(), ANIMATION_TIME).SetEase(Ease.InOutSine);
        // base.close runs only after the 1s fade, so the popup stays open until it has faded out.
        m_background.DOFade(0f, ANIMATION_TIME).OnComplete(base.close);
    }

    private float getOutYPos() {
        // A negative y of half the target screen height plus half the container height. Example: a
        // height of 1920 and a container of 600 give -960 - 300 = -1260.
        return -(m_viewController.targetScreenSize.y * 0.5f) - (m_container.sizeDelta.y * 0.5f);
    }

    private void OnCloseButton() {
        closeAction.Invoke();
        m_viewController.close(ViewDefinition.GENERIC_POPUP_CHOICE);
    }

    private void OnContinueButton() {
        continueAction.Invoke();
        m_viewController.close(ViewDefinition.GENERIC_POPUP_CHOICE);
    }
}

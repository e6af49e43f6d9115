/*
 * Shows a popup that slides a container up from below the screen while fading in its background,
 * and offers either a close button or a Facebook button. Pressing the Facebook button locks all
 * buttons and clears the data controller's loaded flag. Update then polls that flag each frame
 * and, once it turns true, raises loginComplete and asks the view controller to close this view.
 * Closing finishes any running open tweens, plays them in reverse, and calls the base close only
 * after the fade ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

// Shows the Facebook login popup.
public class FacebookLoginPopup : CnCView
{
    // Constants.
    public const float ANIMATION_TIME = 1.0f;

    // Gui elements.
    public TextMeshProUGUI m_title;
    public TextMeshProUGUI m_body;
    public TextMeshProUGUI m_bodySub;
    public Button m_closeButton;
    public Button m_closeButton2;
    public Button m_facebookButton;
    public RectTransform m_container;
    public CanvasGroup m_background;
    public TextMeshProUGUI m_console;


    // Tracking Variable.
    private bool m_waitingForFacebookLoginToFinish = false;
    /// <summary>
    /// Both events start with an empty delegate, so they can be invoked without a null check even
    /// when nothing has subscribed.
    /// </summary>
    public event Action closeAction = delegate () { };
    public event Action loginComplete = delegate () { };

    // Private Variables.
    private Tweener m_containerMove;
    private Tweener m_backgroundFade;

    // Initalize.
    override public void initialize(ApplicationController p_controller)
    {

        base.initialize(p_controller);
        m_facebookButton.onClick.AddListener(OnFacebookButton);
        m_closeButton.onClick.AddListener(OnCloseButton);
        m_closeButton2.onClick.AddListener(OnCloseButton);
    }

    // Sets the Title and body copy of current popup.
    public void setPopupInfo(string p_title, string p_body, string p_bodySub, bool p_useXButton, bool p_fitText = false)
    {
        m_title.text = p_title;
        m_body.text = p_body;
        m_bodySub.text = p_bodySub;
        m_body.enableAutoSizing = p_fitText;
        // Exactly one of the two close buttons is visible. Both buttons run the same handler.
        if(p_useXButton)
        {
            Utils.setActive(m_closeButton, true);
            Utils.setActive(m_closeButton2, false);
        } else {
            Utils.setActive(m_closeButton, false);
            Utils.setActive(m_closeButton2, true);
        }
    }

    // Call to open screen.
    override public void open()
    {
        // The laid-out y position is read before the container is moved off screen, so the tween
        // can return it to that spot.
        float containerPos = m_container.anchoredPosition.y;
        m_container.anchoredPosition = new Vector2(m_container.anchoredPosition.x, getOutYPos());
        m_background.alpha = 0;
        m_containerMove = m_container.DOAnchorPosY(containerPos, ANIMATION_TIME).SetEase(Ease.OutBack);
        m_backgroundFade = m_background.DOFade(1, ANIMATION_TIME);       
    }

    // Check if waiting for facebook login to finish.
    public void Update()
    {
        // While waiting for the login to finish, the back button is ignored.
        if (m_waitingForFacebookLoginToFinish)
        {
            if (m_dataController.m_dataLoaded)
            {
                m_waitingForFacebookLoginToFinish = false;
                m_facebookButton.interactable = false;
                m_closeButton2.interactable = false;
                m_closeButton.interactable = false;
                loginComplete();
                m_viewController.close(ViewDefinition.FACEBOOK_LOGIN);
            }
        }
        else if(backButtonPressed)
        {
            OnCloseButton();
        }
        // The console is refreshed from the data controller log on every frame, whatever the
        // state.
        m_console.text = m_dataController.m_log;
    }
    
    // Closes current popup.
    override public void close()
    {
        // Kill(true) completes the open tweens to their end values, so the closing tweens start
        // from the fully open layout.
        if (m_containerMove != null && m_containerMove.IsActive()) m_containerMove.Kill(true);
        if (m_backgroundFade != null && m_backgroundFade.IsActive()) m_backgroundFade.Kill(true);
        m_container.DOAnchorPosY(getOutYPos(), ANIMATION_TIME).SetEase(Ease.InBack);
        // The base close waits for the fade to finish, so the popup stays visible during its exit
        // animation.
        m_background.DOFade(0, ANIMATION_TIME).OnComplete(base.close);
    }

    private float getOutYPos()
    {
        // The result is half the screen height plus half the container height below zero. For
        // example, a 1920 screen and a 600 container give -960 - 300 = -1260.
        return -(m_viewController.targetScreenSize.y * 0.5f) - (m_container.sizeDelta.y * 0.5f);
    }

    // Action for close X button.
    private void OnCloseButton()
    {
        closeAction();
        m_viewController.close(ViewDefinition.FACEBOOK_LOGIN);
    }

    // Action for facebook button.
    private void OnFacebookButton()
    {
        m_waitingForFacebookLoginToFinish = true;
        m_facebookButton.interactable = false;
        m_closeButton2.interactable = false;
        m_closeButton.interactable = false;
        // Clearing the flag makes Update wait for a new load instead of reacting to one that had
        // already finished.
        m_dataController.m_dataLoaded = false;
    }
}

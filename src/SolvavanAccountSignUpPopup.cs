/*
 * Shows a popup that slides its container up from below the screen and fades its background in,
 * offering a close or a way to the account screen. Closing after login waits on two conditions:
 * m_shouldExit is set when the account screen exits, and Update then closes once DataController
 * reports m_dataLoaded. OnLogin clears m_dataLoaded first, so only a load that finishes afterwards
 * counts. close finishes any running open tweens, slides the container down and fades out before
 * the base close runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class SolvavanAccountSignUpPopup : CnCView
{
    public const float      ANIMATION_TIME      = 1f;

    public Button           m_exitButton;
    public Button           m_loginButton;

    public RectTransform    m_container;
    public CanvasGroup      m_background;

    private Tweener         m_containerMove;
    private Tweener         m_backgroundFade;

    private bool            m_shouldExit;

    public event Action Exit = delegate { }; 

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);

        m_exitButton.onClick.AddListener( OnClose );
        m_loginButton.onClick.AddListener( OnLogin );

        m_shouldExit    = false;
    }

    private void OnExit()
    {
        m_shouldExit = true;
    }

    /// <summary>
    /// Clears the flag first so Update won't call this again on the following frames while the
    /// close animation plays.
    /// </summary>
    private void OnClose()
    {
        m_shouldExit = false;
        m_viewController.close( ViewDefinition.VALROVEL_ACCOUNT_SIGN_UP );

        Exit.Invoke();
    }

    private void OnLogin()
    {
        m_dataController.m_dataLoaded = false;

        SolvavanAccountScreen screen = m_viewController.open < SolvavanAccountScreen >( ViewDefinition.VALROVEL_ACCOUNT_SCREEN );
        screen.Exit += OnExit;
        screen.showCreateAccountDialogue( false );
    }

    private void Update()
    {
        if( m_shouldExit && m_dataController.m_dataLoaded )
        {
            OnClose();
        }
    }

    public override void open()
    {
        // The position from the layout is the target: the container is moved off screen and
        // tweened back to it.
        float targetYPos            = m_container.anchoredPosition.y;

        m_container.anchoredPosition = new Vector2( m_container.anchoredPosition.x, getOutYPos() );
        m_background.alpha          = 0;

        m_containerMove             = m_container.DOAnchorPosY( targetYPos, ANIMATION_TIME ).SetEase( Ease.OutBack );
        m_backgroundFade            = m_background.DOFade( 1f, ANIMATION_TIME );
    }

    public override void close()
    {
        // Kill with complete set to true jumps unfinished open tweens to their end, so the close
        // tweens start from the resting position.
        if( m_containerMove != null && m_containerMove.IsActive() ) m_containerMove.Kill(complete:true);
        if( m_backgroundFade != null && m_backgroundFade.IsActive() ) m_backgroundFade.Kill(complete:true);

        m_container.DOAnchorPosY( getOutYPos(), ANIMATION_TIME ).SetEase( Ease.InBack );
        m_background.DOFade( 0f, ANIMATION_TIME ).OnComplete( base.close );
    }

    /// <summary>
    /// Half the target screen height plus half the container height, negated. Example: a height of
    /// 1920 and a container height of 800 give -960 - 400 = -1360.
    /// </summary>
    private float getOutYPos()
    {
        return -(m_viewController.targetScreenSize.y * 0.5f) - m_container.sizeDelta.y * 0.5f;
    }
}

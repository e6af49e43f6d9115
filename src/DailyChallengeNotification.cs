/*
 * Pops up a banner when a daily challenge completes during play. onChallengeComplete writes the
 * challenge description to the label and opens the banner. open slides the container up from one
 * container height below to its cached origin over 0.25 s, then turns on the game HUD's star
 * notification. While the banner is active, Update counts time and, after 3 s, slides it back down
 * and deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeNotification : ViewComponent {
    public RectTransform m_container;
    public TMPro.TextMeshProUGUI m_challengeLabel;
    public RectTransform m_starIcon;

    Vector2 m_originPos;
    DailyChallengeState m_state;
    GameHud m_gameHud;
    float m_timer;
    float m_timeUntilRemove;

    public override void initialize () {
        base.initialize ();
        m_originPos = m_container.anchoredPosition;
        m_gameHud = m_viewController.getView<GameHud> (ViewDefinition.GAME_HUD);
        m_timeUntilRemove = 3f;
        m_timer = 0f;

        m_challengeLabel.text = "???";

        gameObject.SetActive (false);
    }

    public void onChallengeComplete (DailyChallengeState p_state) {
        m_state = p_state;
        m_challengeLabel.text = m_state.getDescription ();

        open ();
    }

    public void open () {
        gameObject.SetActive (true);
        m_gameHud = m_viewController.getView<GameHud> (ViewDefinition.GAME_HUD);
        // The x is forced to 0 at the start; a container 120 high starts at (0, -120).
        m_container.anchoredPosition = new Vector2 (0f, -m_container.sizeDelta.y);
        m_container.DOAnchorPos (m_originPos, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
            m_gameHud.turnOnStarNotification ();
        });
    }

    public void close () {
        m_container.DOAnchorPos (new Vector2 (0f, -m_container.sizeDelta.y), 0.25f).SetEase (Ease.InBack).OnComplete (() => {
            gameObject.SetActive (false);
        });
    }

    void Update () {
        m_timer += Time.deltaTime;

        if (m_timer >= m_timeUntilRemove) {
            // Zeroing the timer here restarts the 3 s count for the next showing.
            m_timer = 0f;
            close ();
        }
    }
}

/*
 * Shows the level select menu and waits for play or back. Either button detaches both handlers and
 * the menu's own listeners before its transition, so only one transition starts. Each transition
 * animates a half-second close centered on the pressed button, then closes the menu and changes
 * state.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectState : CnCState
{
    private LevelSelectMenu m_levelSelectMenu;
    public override void enter()
    {
        m_levelSelectMenu = m_viewController.open<LevelSelectMenu>(ViewDefinition.LEVEL_SELECT);

        m_levelSelectMenu.playAction += OnPlayButton;
        m_levelSelectMenu.backAction += OnBackButton;
    }

    private void OnPlayButton()
    {
        m_levelSelectMenu.playAction -= OnPlayButton;
        m_levelSelectMenu.backAction -= OnBackButton;
        m_levelSelectMenu.removeListeners();
        // The coroutine runs on the menu, which stays open until the wait inside it has passed.
        m_levelSelectMenu.StartCoroutine(transitionToGame());
    }

    private void OnBackButton()
    {
        m_levelSelectMenu.playAction -= OnPlayButton;
        m_levelSelectMenu.backAction -= OnBackButton;
        m_levelSelectMenu.removeListeners();
        m_levelSelectMenu.StartCoroutine(transitionToFlashlightSelect());
    }

    private IEnumerator transitionToGame()
    {
        float transitionDuration = 0.5f;
        // The close animation is centered on the play button's position and lasts as long as the
        // wait below.
        m_transitionController.animateCloseOnUIElement(m_levelSelectMenu.m_playButton.transform.position, transitionDuration, 0f);
        yield return new WaitForSeconds(transitionDuration);
        m_viewController.close(ViewDefinition.LEVEL_SELECT);
        m_stateController.changeState(StateDefinition.GAME_START);
    }

    private IEnumerator transitionToFlashlightSelect()
    {
        float transitionDuration = 0.5f;
        m_transitionController.animateCloseOnUIElement(m_levelSelectMenu.m_backButton.transform.position, transitionDuration, 0f);
        yield return new WaitForSeconds(transitionDuration);
        m_viewController.close(ViewDefinition.LEVEL_SELECT);
        m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);
        // Unlike the play path, back reopens the transition right after the change to flashlight
        // select.
        m_transitionController.open(Vector2.zero, 0.5f);
    }
}

/*
 * Shows one room marker on a map in one of three looks, and can play a completion animation.
 * setState swaps the box and number sprites and toggles the number and check mark images. The
 * coroutine started by animateComplete calls setState over and over to blink between SELECTED and
 * NONE, then settles on COMPLETE, bounces the check mark and shakes the screen. The finished flag
 * is false while the animation runs and becomes true only when it ends, so callers can poll it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapRoomNotch : ViewComponent
{
    /// <summary>
    /// This is the number of 0.1 second blink steps. With 10, the notch shows SELECTED and NONE
    /// five times each over about one second. The same value is also passed as the vibrato of the
    /// check mark punch.
    /// </summary>
    public const int MAX_BLINK_TIMES = 10;

    public enum State
    {
        NONE,
        COMPLETE,
        SELECTED
    }

    public Image m_roomBox;
    public Image m_roomNumber;
    public Image m_checkMark;

    [Space]
    public Sprite m_roomBoxDefault;
    public Sprite m_roomBoxSelected;

    [Space]
    public Sprite m_roomNumberDefault;
    public Sprite m_roomNumberSelected;

    public bool finished
    {
        get { return m_finished; }
    }

    private bool m_finished;
    private State m_state;

    public override void initialize()
    {
        base.initialize();

        m_finished = false;
        setState(State.NONE);
    }

    public void setState(State p_state)
    {
        m_state = p_state;

        if (m_state == State.NONE)
        {
            m_roomBox.sprite = m_roomBoxDefault;

            m_roomNumber.gameObject.SetActive(true);
            m_roomNumber.sprite = m_roomNumberDefault;

            m_checkMark.gameObject.SetActive(false);
        }
        else if (m_state == State.COMPLETE)
        {
            m_roomBox.sprite = m_roomBoxDefault;

            m_roomNumber.gameObject.SetActive(false);
            m_roomNumber.sprite = m_roomNumberDefault;

            m_checkMark.gameObject.SetActive(true);
        }
        else
        {
            m_roomBox.sprite = m_roomBoxSelected;

            m_roomNumber.gameObject.SetActive(true);
            m_roomNumber.sprite = m_roomNumberSelected;

            m_checkMark.gameObject.SetActive(false);
        }
    }

    public virtual void animateComplete()
    {
        StartCoroutine(animateCompleteRoutine());
    }

    /// <summary>
    /// Even steps show SELECTED and odd steps show NONE, so the last blink step is NONE before
    /// COMPLETE is applied.
    /// </summary>
    IEnumerator animateCompleteRoutine()
    {
        m_finished = false;

        for (int i = 0; i < MAX_BLINK_TIMES; ++i)
        {
            if (i % 2 == 0)
            {
                setState(State.SELECTED);
            }
            else
            {
                setState(State.NONE);
            }

            yield return new WaitForSeconds(0.1f);
        }

        setState(State.COMPLETE);

        Utils.getRect(m_checkMark).DOPunchAnchorPos(Vector2.up * 10, 0.25f, MAX_BLINK_TIMES).SetEase(Ease.OutBounce);
        m_effectsController.ScreenShake(1);

        yield return new WaitForSeconds(0.25f);

        // Set only after waiting out the 0.25 second punch, so a polling caller sees the whole
        // animation finish.
        m_finished = true;
    }
}

/*
 * Swaps the room title texture shown on a wavy sprite, either at once through setRoomTitle or with
 * an animation. The coroutine starts the wave and fades the tint alpha to 0 over 2 seconds, then
 * swaps the texture. It then tweens alpha toward 1 while the wave force eases to 0 over another 2
 * seconds, and finally stops the wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RoomTitleBehaviour : ViewComponent
{
    public const float MAX_WAVE_SPEED = 5f;
    public const float MAX_WAVE_POWER = 0.5f;

    public WavySprite m_roomTitle;

    public List<Texture2D> m_roomTitles;

    public void setRoomTitle(int p_index)
    {
        m_roomTitle.texture = m_roomTitles[p_index];
        m_roomTitle.tint = Color.white;
        m_roomTitle.waveSpeed = 0;
        m_roomTitle.waveForce = 0;
    }

    public void animateRoomTitle(int p_nextIndex)
    {
        StartCoroutine(animateRoomTitleRoutine(p_nextIndex));
    }

    IEnumerator animateRoomTitleRoutine(int p_nextIndex)
    {
        m_roomTitle.waveSpeed = MAX_WAVE_SPEED;
        m_roomTitle.waveForce = MAX_WAVE_POWER;

        DOTween.To(() => m_roomTitle.tint.a, x => m_roomTitle.tint = new Color(1, 1, 1, x), 0, 2);
        yield return new WaitForSeconds(2);

        setRoomTitle(p_nextIndex);

        // The wave values are set again because setRoomTitle has just zeroed them.
        m_roomTitle.waveSpeed = MAX_WAVE_SPEED;
        m_roomTitle.waveForce = MAX_WAVE_POWER;

        DOTween.To(() => m_roomTitle.waveForce, x => m_roomTitle.waveForce = x, 0, 2);
        DOTween.To(() => m_roomTitle.tint.a, x => m_roomTitle.tint = new Color(1, 1, 1, x), 1, 2);

        yield return new WaitForSeconds(2);

        m_roomTitle.waveSpeed = 0;
        m_roomTitle.waveForce = 0;
    }
}

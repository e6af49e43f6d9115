/*
 * Plays a fixed fade sequence over two splash backgrounds and two logos and sets m_finished when
 * it ends, so other code can poll it. It indexes elements 0 and 1 of both arrays, so each array
 * needs at least two entries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;


using DG.Tweening;

public class SplashScreen : View
{
    public bool m_finished;

    public CanvasGroup[]    m_splashScreens;
    public CanvasGroup[]    m_logos;
    
    public override void open()
    {
        m_finished = false;
        Sequence sequence = DOTween.Sequence();

        for( int i = 0; i < m_logos.Length; i++ )
        {
            m_logos[i].alpha = 0;
        }

        m_splashScreens[0].alpha = 1;
        m_splashScreens[1].alpha = 0;
        m_logos[1].alpha = 1;

        // Timeline: logo 0 fades in over 1s and holds for 0.5s. It then fades out over 1s while
        // the backgrounds cross-fade, and logo 1 fades to full over 1s, so m_finished is set at
        // 3.5s.
        sequence.Append     ( m_logos[0].DOFade( 1f, 1f ) );
        sequence.AppendInterval( 0.5f );
        sequence.Append     ( m_logos[0].DOFade( 0, 1f ) );
        sequence.Join       ( m_splashScreens[0].DOFade( 0f, 1f ) );
        sequence.Join       ( m_splashScreens[1].DOFade( 1f, 1f ) );
        sequence.Append     ( m_logos[1].DOFade( 1f, 1f ) );
        sequence.AppendCallback( ()=>{ m_finished = true; });
    }

    public override void close()
    {
        // Only the second background fades out, over 0.5s, before the base close runs.
        m_splashScreens[1].DOFade( 0f, 0.5f ).OnComplete(   base.close );

    }
}

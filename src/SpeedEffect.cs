/*
 * Shows a speed effect. turnOn starts a blinking overlay and spawns one instance of each
 * speed-line particle prefab at the spawn point. turnOff stops the blink, fades the overlay out
 * and sets a flag; Update then fades the particles' start colors and destroys the instances once
 * they are transparent.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SpeedEffect : MonoBehaviour
{
    public CanvasGroup m_blinkImage;
    public ParticleSystem[] m_speedLinePrefabs;
    public Transform m_particleSpawnPoint;

    private Tweener m_blinkTween;
    private List<ParticleSystem> m_particleLines;
    private bool m_fadeParticles = false;

    void Start()
    {
        m_blinkImage.alpha = 0;

        m_particleLines = new List<ParticleSystem>();
    }

    public void turnOn()
    {
        m_fadeParticles = false;
        m_blinkImage.alpha = 0;

        // Fades to full in 0.1 seconds and back, looping until turnOff kills it.
        m_blinkTween = m_blinkImage.DOFade(1, 0.1f).SetLoops(-1, LoopType.Yoyo);
        
        for (int i = 0; i < m_speedLinePrefabs.Length; i++)
        {
            Transform line = Instantiate(m_speedLinePrefabs[i].transform);
            line.position = m_particleSpawnPoint.position;
            ParticleSystem ps = line.GetComponent<ParticleSystem>();
            m_particleLines.Add(ps);
        }
    }

    public void turnOff()
    {
        m_blinkTween.Kill(true);
        m_blinkImage.DOFade(0, 0.5f);
        m_fadeParticles = true;
    }

    void Update()
    {
        if (m_fadeParticles)
        {
            Color color = Color.white;
            for (int i = 0; i < m_particleLines.Count; i++)
            {
                // Each line's start alpha drops by deltaTime every frame, so lines starting fully
                // opaque are gone after about one second. Only the last line's alpha decides when
                // all of them are destroyed.
                color = m_particleLines[i].main.startColor.color;
                color.a -= Time.deltaTime;

                var ps = m_particleLines[i].main;
                ps.startColor = color;
            }

            if (color.a <= 0)
            {
                m_fadeParticles = false;
                for (int i = 0; i < m_particleLines.Count; i++)
                {
                    Destroy(m_particleLines[i].gameObject);
                }
                m_particleLines.Clear();
            }
        }
    }
}

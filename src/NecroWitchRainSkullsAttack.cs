/*
 * Rains rows of falling skull projectiles in three columns from just above the top of the screen.
 * Rows are spaced by the time a skull takes to fall its own size. Each row reads the next three
 * entries of a randomly chosen 0/1 pattern and spawns a skull in every column marked 1. When the
 * pattern runs out, a wave ends and the next wave picks a new pattern. After the last wave the
 * attack stays raining long enough for that row to cross the screen, then clears its flag. The
 * projectiles are kept in a list so pause can freeze their animations.
 */
using System.Collections.Generic;
using UnityEngine;

public class NecroWitchRainSkullsAttack : Entity
{
    public const float SKULL_SIZE = 1.3f;
    public const float MAX_X_OFFSET = 1.5f;
    public const int SKULL_COLUMNS = 3;

    public Bullet m_projectilePrefab;

    private bool m_raining;
    private int m_currentWave;
    private int m_waves;
    private float m_speed;
    private float m_delay;
    private float m_timer;

    private int m_currentWaveCount;
    private float m_waveLength;
    private List<RainSkullPattern> m_skullPatterns;
    private RainSkullPattern m_currentPattern;
    private List<Bullet> m_projectiles;

    public bool raining
    {
        get
        {
            return m_raining;
        }

        set
        {
            m_raining = value;
        }
    }

    public override void initialize()
    {
        base.initialize();

        m_projectiles = new List<Bullet>();
        m_skullPatterns = new List<RainSkullPattern>();

        createPatterns();
    }

    public void startRaining(int p_waves, float p_speed)
    {
        m_raining = true;
        m_waves = p_waves;
        m_speed = p_speed;
        // This is the time for a skull to fall the screen height plus its own size; a screen
        // height of 10 at speed 2 gives 5.65 seconds.
        m_waveLength = (1f / m_speed) * (m_viewController.screenHeight + NecroWitchRainSkullsAttack.SKULL_SIZE);
        // This is the time to fall one skull size, so rows leave no gap; at speed 2 it is 0.65
        // seconds.
        m_delay = (1f / m_speed) * NecroWitchRainSkullsAttack.SKULL_SIZE;

        m_currentWave = 0;
        m_currentWaveCount = 0;
        // A zero timer makes the first row spawn on the first update.
        m_timer = 0f;
    }

    public override void update(float p_deltaTime)
    {
        if (!m_raining)
        {
            return;
        }

        m_timer -= p_deltaTime;

        if (m_timer > 0f)
        {
            return;
        }

        // The wave count is checked before spawning, so p_waves of 0 ends the attack on its first
        // update without any skull.
        if (m_currentWave >= m_waves)
        {
            m_raining = false;
            return;
        }

        m_timer = m_delay;

        if (m_currentWaveCount == 0)
        {
            m_currentPattern = m_skullPatterns[Random.Range(0, m_skullPatterns.Count)];
        }

        // l_skullIndex counts 0, 1, 2 across the three entries, giving x of -1.5, 0 and 1.5; with
        // m_currentWaveCount at 3, entries 3, 4 and 5 are read.
        int l_skullIndex = -1;
        for (int i = m_currentWaveCount; i < m_currentWaveCount + NecroWitchRainSkullsAttack.SKULL_COLUMNS; i++)
        {
            l_skullIndex++;

            // Entries past the end of the pattern are treated like 0.
            if (i >= m_currentPattern.pattern.Length || m_currentPattern.pattern[i] == 0)
            {
                continue;
            }

            float l_ypos = (m_viewController.screenHeight * 0.5f) + SKULL_SIZE;
            float l_xpos = MAX_X_OFFSET * (l_skullIndex - 1);

            Bullet l_projectile = m_gameController.currentRoom.spawnProjectile<Bullet>(m_projectilePrefab.gameObject, false);
            l_projectile.position = new Vector2(l_xpos, l_ypos);
            // Each skull falls straight down at the attack's speed.
            l_projectile.shootDefault(m_speed, Vector2.down, false, false);
            m_projectiles.Add(l_projectile);
        }

        m_currentWaveCount += NecroWitchRainSkullsAttack.SKULL_COLUMNS;

        if (m_currentWaveCount >= m_currentPattern.pattern.Length)
        {
            m_currentWave++;
            m_currentWaveCount = 0;

            // After the last row of the last wave, the delay becomes the full wave length, so
            // raining stays true until that row has left the screen. When that delay runs out, the
            // check above stops the attack.
            if (m_currentWave >= m_waves)
            {
                m_timer = m_waveLength;
            }
        }
    }

    private bool canSpawnBullet(int formationValue)
    {
        if (formationValue == -1)
        {
            return false;
        }
        if (formationValue == 0 && m_currentWaveCount != 0)
        {
            return false;
        }
        if (formationValue == 1 && m_currentWaveCount != 2)
        {
            return false;
        }
        if (formationValue == 2 && m_currentWaveCount == 2)
        {
            return false;
        }

        return true;
    }

    public void OnPause()
    {
        // Only each projectile's animator is paused; movement is not touched here.
        for (int i = 0; i < m_projectiles.Count; i++)
        {
            m_projectiles[i].animator.m_paused = true;
        }
    }

    public void OnUnPause()
    {
        for (int i = 0; i < m_projectiles.Count; i++)
        {
            m_projectiles[i].animator.m_paused = false;
        }
    }

    private void createPatterns()
    {
        // Each pattern is read three entries per row, one entry per column, and 1 means a skull.
        RainSkullPattern l_pattern;

        l_pattern = new RainSkullPattern();
        l_pattern.pattern = new int[] { 0, 0, 1, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 1, 1, 0, 1, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0 };
        m_skullPatterns.Add(l_pattern);

        l_pattern = new RainSkullPattern();
        l_pattern.pattern = new int[] { 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 1, 0, 0, 0, 1, 0, 1, 1, 0, 1, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 1, 0, 0, 1 };
        m_skullPatterns.Add(l_pattern);

        l_pattern = new RainSkullPattern();
        l_pattern.pattern = new int[] { 1, 0, 1, 1, 0, 0, 0, 1, 0, 1, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 1 };
        m_skullPatterns.Add(l_pattern);

        l_pattern = new RainSkullPattern();
        l_pattern.pattern = new int[] { 1, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 1, 1, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 0, 1 };
        m_skullPatterns.Add(l_pattern);
    }
}

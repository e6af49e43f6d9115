/*
 * Adds a ghost companion to the regular flashlight that counts each hit reported to the lamp.
 * After a number of hits set by upgrade level, it plays a burst with a light explosion and, at
 * level 4, fires four diagonal bullets; other hits play a bite. The beam overlay copies the
 * ghost's current sprite on each update. The lamp's animations follow the HUD's pause and unpause
 * actions until destroy unsubscribes them.
 */
using UnityEngine;

public class GrogersLamp : RegularFlashlight
{
    private const int GHOSTS_UNTIL_BURST_0 = 8;
    private const int GHOSTS_UNTIL_BURST_1 = 6;
    private const int GHOSTS_UNTIL_BURST_2 = 5;
    private const int GHOSTS_UNTIL_BURST_3 = 5;

    public SpriteAnimation   m_gorgerGhost;
    public SpriteAnimation   m_explosion;
    public Bullet            m_bulletPrefab;

    private int              m_ghostsUntilBurst;
    private int              m_ghostsDefeatCount;
    private bool             m_isExploding;
    private bool             m_spawnBulletsOnExplode;

    /// <summary>
    /// Hits needed per burst by level: 1 needs 8, 2 needs 6, and 3 and 4 need 5; level 4 also fires
    /// bullets on each burst.
    /// </summary>
    public override void     applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel)
    {
        base.applyFlashlight(p_flashlightData, p_upgradeLevel);
        if (m_upgradeLevel == 1)
        {
            m_ghostsUntilBurst = GHOSTS_UNTIL_BURST_0;
        }
        if (m_upgradeLevel == 2)
        {
            m_ghostsUntilBurst = GHOSTS_UNTIL_BURST_1;
        }
        if (m_upgradeLevel == 3)
        {
            m_ghostsUntilBurst = GHOSTS_UNTIL_BURST_2;
        }
        if (m_upgradeLevel == 4)
        {
            m_ghostsUntilBurst = GHOSTS_UNTIL_BURST_3;
            m_spawnBulletsOnExplode = true;
        }

        m_animator.Play("idle");
        m_gorgerGhost.Play("disabled");
        m_explosion.gameObject.SetActive(false);

        // These subscriptions are removed in destroy; the handlers freeze and release the three
        // animations along with the HUD pause.
        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnPause;
    }

    public override void     update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        m_lightBeamOverlay.sprite = m_gorgerGhost.spriteRenderer.sprite;
    }

    public override void     OnEnterRoom()
    {
        base.OnEnterRoom();
        m_animator.Play("idle");
        // The ghost plays its spawn clip on entry and returns to idle through the callback.
        m_gorgerGhost.PlayWithCallBack("spawn", BackToIdle);
    }

    public override void     OnExitRoom()
    {
        m_animator.Play("despawn");
        base.OnExitRoom();
    }

    public override void applyFlashlightForPreview(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel, SpriteAnimation p_playerAnimator)
    {
        base.applyFlashlightForPreview(p_flashlightData, p_upgradeLevel, p_playerAnimator);
        m_animator.Play("idle");
        m_gorgerGhost.PlayWithCallBack("spawn", BackToIdle);
        m_explosion.gameObject.SetActive(false);
        // The overlay is made transparent here because the preview path does not run
        // RegularFlashlight.applyFlashlight, which normally clears it.
        m_lightBeamOverlay.color = Color.clear;
    }

    public override void     setSortingOrder(int p_order)
    {
        // Example with order 10: flashlight and explosion at 9, beam at 10, ghost at 12, and
        // overlay at 13, replacing the 11 set by the base.
        base.setSortingOrder(p_order);
        m_explosion.spriteRenderer.sortingOrder = p_order - 1;
        m_gorgerGhost.spriteRenderer.sortingOrder = p_order + 2;
        m_lightBeamOverlay.sortingOrder = p_order + 3;
    }

    public override void     setSortingLayer(string p_name)
    {
        base.setSortingLayer(p_name);
        m_explosion.spriteRenderer.sortingLayerName = p_name;
    }

    public override void     OnDidDamage(HitBox p_hitBox)
    {
        // Hits during a burst are ignored and not counted.
        if (m_isExploding)
        {
            return;
        }

        m_ghostsDefeatCount += 1;
        // Example at level 2: the sixth counted hit bursts and resets the count, so the next burst
        // needs six more hits after the explosion ends.
        if (m_ghostsDefeatCount >= m_ghostsUntilBurst)
        {
            m_isExploding = true;
        }
        else
        {
            m_isExploding = false;
        }

        if (m_isExploding)
        {
            AudioController.Play("Curse-Effect");
            m_ghostsDefeatCount = 0;
            m_explosion.gameObject.SetActive(true);
            // The explosion clip's callback clears m_isExploding and hides the explosion, which
            // ends the window in which hits are ignored.
            m_explosion.PlayWithCallBack("light-burst", OnFinishExplosion);
            m_gorgerGhost.PlayWithCallBack("burst", BackToIdle);

            if (m_spawnBulletsOnExplode)
            {
                spawnBullets();
            }
        }
        else
        {
            m_gorgerGhost.PlayWithCallBack("bite", BackToIdle);
        }
    }

    public void              BackToIdle()
    {
        m_gorgerGhost.Play("idle");
    }

    public void              OnFinishExplosion()
    {
        m_isExploding = false;
        m_explosion.gameObject.SetActive(false);
    }

    private void             spawnBullets()
    {
        // Four bullets leave the explosion point along the diagonals, each starting 0.25 of its
        // direction vector away from that point, e.g. offset (+0.25, +0.25) for up-right.
        float _speed = 1f;
        Vector2 _gunPosition = m_explosion.transform.position;

        Bullet _bul = m_gameController.currentRoom.spawnProjectile<Bullet>(m_bulletPrefab.gameObject, true);
        Vector2 _dir = new Vector2(1f, 1f);
        _bul.position = _gunPosition + (_dir * 0.25f);
        _bul.shootDefault(_speed, _dir, false);

        _bul = m_gameController.currentRoom.spawnProjectile<Bullet>(m_bulletPrefab.gameObject, true);
        _dir = new Vector2(-1f, 1f);
        _bul.position = _gunPosition + (_dir * 0.25f);
        _bul.shootDefault(_speed, _dir, false);

        _bul = m_gameController.currentRoom.spawnProjectile<Bullet>(m_bulletPrefab.gameObject, true);
        _dir = new Vector2(1f, -1f);
        _bul.position = _gunPosition + (_dir * 0.25f);
        _bul.shootDefault(_speed, _dir, false);

        _bul = m_gameController.currentRoom.spawnProjectile<Bullet>(m_bulletPrefab.gameObject, true);
        _dir = new Vector2(-1f, -1f);
        _bul.position = _gunPosition + (_dir * 0.25f);
        _bul.shootDefault(_speed, _dir, false);
    }

    private void             OnPause()
    {
        m_animator.m_paused = true;
        m_gorgerGhost.m_paused = true;
        m_explosion.m_paused = true;
    }

    private void             OnUnPause()
    {
        m_animator.m_paused = false;
        m_gorgerGhost.m_paused = false;
        m_explosion.m_paused = false;
    }

    public override void     OnPlayerDeath()
    {
        // Only the ghost despawns on player death; OnPlayerRevive leaves it as it is.
        m_gorgerGhost.Play("despawn");
    }

    public override void     OnPlayerRevive()
    {
    }

    public override void     destroy()
    {
        // The HUD reference is checked first; unsubscribing stops the HUD from holding handlers
        // that point into a destroyed lamp.
        if (m_gameHud)
        {
            m_gameHud.pauseAction -= OnPause;
            m_gameHud.unpauseAction -= OnUnPause;
        }
        base.destroy();
    }
}

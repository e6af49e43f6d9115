/*
 * Ghost boss built from several images. The image whose health is not invincible is the real
 * target, and its damage and death events drive this entity's handlers. The boss copies the real
 * image's health so the HUD bar mirrors it, and forwards pause and resume to every image.
 * initialize registers seven states, places and shuffles the images, then starts the intro. Death
 * unhooks the pause handlers and enters the destroyed state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostKing : BossEntity
{
    public enum State
    {
        INTRO_STATE,
        SHOW_GHOST_POSITIONS,
        ATTACK_WITH_GHOSTS,
        ATTACK_CIRCLE,
        ATTACK_SPAWN_GHOSTS,
        GHOST_KING_DAMAGED,
        GHOST_KING_DESTROYED
    }

    public bool damaged;
    public GhostKingImage m_fakeGhostPrefab;

    public List<GhostKingImage> ghostImages;
    protected GhostKingImage m_realImage;

    public GhostKingImage realGhost
    {
        get { return m_realImage; }
    }

    public List<GhostKingImage> fakeGhosts;

    /// <summary>
    /// These are local heights for floors 0 to 3; getFloorHeight indexes this array and throws
    /// outside that range.
    /// </summary>
    protected float[] m_floorPositions = new float[4] { -1.8f, -0.3f, 1.2f, 2.7f };

    public override void initialize()
    {
        base.initialize();
        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnPause;
        m_player.playerDeath += OnPause;
        m_player.playerRevive += OnUnPause;
        position = Vector2.zero;
        m_states.Add(State.INTRO_STATE, new GhostKingIntroState(this));
        m_states.Add(State.ATTACK_CIRCLE, new AttackCircleState(this));
        m_states.Add(State.SHOW_GHOST_POSITIONS, new ShowGhostPositionsState(this));
        m_states.Add(State.ATTACK_WITH_GHOSTS, new AttackWithGhostsState(this));
        m_states.Add(State.GHOST_KING_DAMAGED, new GhostKingDamagedState(this));
        m_states.Add(State.GHOST_KING_DESTROYED, new GhostKingDeathState(this));
        m_states.Add(State.ATTACK_SPAWN_GHOSTS, new GhostKingAttackSpawnGhostsState(this));

        // setupGhostImages must run first, because it picks m_realImage and gives it the health
        // already scaled by base.initialize.
        setupGhostImages();
        randomizeGhostImages();

        // The real image starts unable to deal damage.
        m_realImage.damager.active = false;

        // Copying the health back gives the HUD bar, which is set up next, the real image's
        // values.
        health.maxHealth = m_realImage.health.maxHealth;
        health.currentHealth = m_realImage.health.currentHealth;
        m_gameHud.m_bossHealthView.init(this);
        changeState(State.INTRO_STATE);
    }

    private void OnPause()
    {
        for (int i = 0; i < ghostImages.Count; ++i)
        {
            ghostImages[i].OnPause();
        }
    }

    private void OnUnPause()
    {
        for (int i = 0; i < ghostImages.Count; ++i)
        {
            ghostImages[i].OnUnPause();
        }
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        damaged = true;
        // This disables the boss's damager and the real image's hit box. Health is then synced
        // before base.OnDamaged, so the HUD refresh there shows the new value.
        m_damager.active = false;
        m_realImage.hitBox.active = false;
        health.currentHealth = m_realImage.health.currentHealth;
        AudioController.Play("GhostKing-Damage");
        base.OnDamaged(p_damageInfo, p_entity);
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        m_damager.active = false;
        // Health is synced before base.OnDeath for the same HUD refresh. The game-state change and
        // room notification inside base.OnDeath happen before the destroyed state is entered.
        health.currentHealth = m_realImage.health.currentHealth;
        base.OnDeath(p_damageInfo, p_entity);
        damaged = true;
        m_effectsController.ScreenFlash(3, new Color());
        m_effectsController.ScreenTremble(2, 1f);

        m_gameHud.pauseAction -= OnPause;
        m_gameHud.unpauseAction -= OnUnPause;
        m_player.playerDeath -= OnPause;
        m_player.playerRevive -= OnUnPause;

        changeState(State.GHOST_KING_DESTROYED);
    }


    /// <summary>
    /// Both shadow hooks are overridden to do nothing.
    /// </summary>
    protected override void createShadow()
    {
    }

    public override void updateShadow(float p_deltaTime)
    {
    }

    private void setupGhostImages()
    {
        Player player = m_gameController.player;
        int playerFloor = player.getFloor();

        int bossFloor = 2;
        fakeGhosts = new List<GhostKingImage>();

        // Every image starts invisible at floor index 2, a local height of 1.2. Images with
        // invincible health are collected as fakes.
        for (int i = 0; i < ghostImages.Count; ++i)
        {
            ghostImages[i].initialize();
            ghostImages[i].setImageAlpha(0.0f);

            ghostImages[i].localPosition = new Vector2(0.0f, m_floorPositions[bossFloor]);

            if(!ghostImages[i].health.invincible)
            {
                m_realImage = ghostImages[i];
                m_realImage.health.maxHealth = health.maxHealth;
                m_realImage.health.currentHealth = health.currentHealth;
                m_realImage.health.OnDamaged += OnDamaged;
                m_realImage.health.OnDeath += OnDeath;
            }
            else
            {
                fakeGhosts.Add(ghostImages[i]);
            }
        }
    }

    public void randomizeGhostImages()
    {
        // Each image is swapped with a random earlier index, since int Random.Range excludes its
        // max. For the first image both bounds are 0, so it swaps with itself. m_realImage holds a
        // reference, so reordering does not change which image is real.
        for (int i = 0; i < ghostImages.Count; ++i)
        {
            var temp = ghostImages[i];
            var randomIndex = Random.Range(0, i);
            ghostImages[i] = ghostImages[randomIndex];
            ghostImages[randomIndex] = temp;
        }
    }

    public float getFloorHeight(int p_level)
    {
        return m_floorPositions[p_level];
    }

    public override void playIntro()
    {

    }
}

using System;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;

/// <summary>
/// Base of everything that lives in a room: the player, enemies, bosses, familiars, projectiles,
/// pickups, doors and room pieces. Whoever spawns an entity calls initialize, which caches the
/// shared controllers and the entity's own parts and registers it with the EntityController; the
/// controller then calls update with the game's delta while the current state updates entities,
/// and removes the entity once destroy has marked it killed.
/// </summary>
public class Entity : MonoBehaviour
{
    #region CONSTS
    /// <summary>
    /// Tint of every shadow; its alpha comes from m_shadowAlpha.
    /// </summary>
    public const string SHADOW_COLOR = "#04001e";
    public const float FADE_OUT_TIME = 0.5f;
    #endregion

    #region PROPERTIES
    [SerializeField]
    protected SpriteAnimation m_animator;

    [Header("Shadow")]
    public float m_shadowAlpha = 0.5f;
    public int m_shadowPixelOffset = 1;
    public int m_shadowSortingOffset = 1;
    #endregion

    #region VARIABLES
    /// <summary>
    /// Set by initialize and cleared by destroy. Subclasses clear it on their own to stop updating
    /// while a death or explosion plays out.
    /// </summary>
    [HideInInspector]
    public bool m_active;
    [HideInInspector]
    public bool m_killed;

    protected SpriteRenderer m_renderer;
    protected Health m_health;
    protected Damager m_damager;
    protected HitBox m_hitBox;
    protected SortingGroup m_sortingGroup;
    protected Transform m_shadow;
    protected SpriteRenderer m_shadowRenderer;
    protected DamageInfo m_lastDamage;
    protected bool m_overrideUpdate;

    private Color m_rendererColor;
    private bool m_preDestroyed;
    private Tweener m_fadeTween;
    #endregion

    #region CACHE
    protected GameController m_gameController;
    protected DataController m_dataController;
    protected EffectsController m_effectsController;
    protected StateController m_stateController;
    protected ViewController m_viewController;
    protected DailyChallengeController m_dailyChallengeController;
    /// <summary>
    /// The same controller under both spellings the game's classes use.
    /// </summary>
    protected AchievementsController m_achievementsController;
    protected AchievementsController m_achievementController;
    protected GameHud m_gameHud;
    protected Player m_player;

    private EntityController m_entityController;
    #endregion

    #region DELEGATES
    /// <summary>
    /// Raised once per life, before the entity goes, so spawners and bosses can stop tracking it.
    /// </summary>
    public event Action<Entity> preDestroyed = delegate (Entity a) {};
    #endregion

    #region ACCESSORS
    public SpriteAnimation animator { get { return m_animator; } }
    public SpriteRenderer spriteRenderer { get { return m_renderer; } }
    public Health health { get { return m_health; } }
    public Damager damager { get { return m_damager; } }
    public HitBox hitBox { get { return m_hitBox; } }
    public GameHud gameHud { get { return m_gameHud; } }
    public Transform shadow { get { return m_shadow; } }
    public DamageInfo lastDamage { get { return m_lastDamage; } }
    public bool killed { get { return m_killed; } }

    /// <summary>
    /// While set, the entity updates itself from Unity's Update whenever the current state does not
    /// update entities (souls flying to the player during a boss death, for example).
    /// </summary>
    public bool overrideUpdate
    {
        get { return m_overrideUpdate; }
        set { m_overrideUpdate = value; }
    }

    public Vector2 position
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public Vector2 localPosition
    {
        get { return transform.localPosition; }
        set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
    }

    /// <summary>
    /// Degrees around the z axis, relative to the parent.
    /// </summary>
    public float rotation
    {
        get { return transform.localEulerAngles.z; }
        set { transform.localEulerAngles = new Vector3(0f, 0f, value); }
    }

    public float scaleX
    {
        get { return transform.localScale.x; }
        set { transform.localScale = new Vector3(value, transform.localScale.y, transform.localScale.z); }
    }

    public float scaleY
    {
        get { return transform.localScale.y; }
        set { transform.localScale = new Vector3(transform.localScale.x, value, transform.localScale.z); }
    }

    /// <summary>
    /// The x scale of the renderer alone, which flips the sprite without moving its children.
    /// </summary>
    public float rendererScaleX
    {
        get { return m_renderer.transform.localScale.x; }
        set
        {
            Vector3 scale = m_renderer.transform.localScale;
            m_renderer.transform.localScale = new Vector3(value, scale.y, scale.z);
        }
    }

    public int sortingOrder
    {
        get { return m_renderer.sortingOrder; }
        set { m_renderer.sortingOrder = value; }
    }

    public string sortingLayer
    {
        get { return m_renderer.sortingLayerName; }
        set { m_renderer.sortingLayerName = value; }
    }

    /// <summary>
    /// The sorting layers that what follows the player (familiars, the bubble shield) moves between.
    /// </summary>
    public void setToDefaultLayer()
    {
        sortingLayer = "Default";
    }

    public void setToForeground()
    {
        sortingLayer = "UI";
    }

    public void setToMidground()
    {
        sortingLayer = "Default-Midground";
    }

    public SpriteMaskInteraction maskInteraction
    {
        get { return m_renderer.maskInteraction; }
        set { m_renderer.maskInteraction = value; }
    }

    /// <summary>
    /// The side a talking character faces: 1 or -1, the entity's x scale unless overridden.
    /// </summary>
    public virtual float dialogueFaceDir
    {
        get { return scaleX; }
    }

    public virtual bool isProjectile
    {
        get { return false; }
    }
    #endregion

    #region INITIALIZE
    /// <summary>
    /// Called by whoever spawns the entity, and again each time a pooled instance is reused, so it
    /// resets everything a previous life may have changed. Subclasses call this base first.
    /// </summary>
    public virtual void initialize()
    {
        ApplicationController appController = Singleton<ApplicationController>.Instance;
        m_gameController = appController.getController<GameController>();
        m_dataController = appController.getController<DataController>();
        m_effectsController = appController.getController<EffectsController>();
        m_stateController = appController.getController<StateController>();
        m_viewController = appController.getController<ViewController>();
        m_dailyChallengeController = appController.getController<DailyChallengeController>();
        m_achievementsController = appController.getController<AchievementsController>();
        m_achievementController = m_achievementsController;
        m_entityController = appController.getController<EntityController>();

        m_player = m_gameController != null ? m_gameController.player : null;
        m_gameHud = m_viewController != null ? m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD) : null;

        findParts();

        m_active = true;
        m_killed = false;
        m_preDestroyed = false;
        m_overrideUpdate = false;
        m_lastDamage = null;

        killFade();
        if (m_renderer != null)
        {
            m_renderer.color = m_rendererColor;
        }

        if (m_health != null)
        {
            m_health.initialize(this);
            // Removed first so a reused instance is not subscribed twice.
            m_health.OnDamaged -= OnDamaged;
            m_health.OnDamaged += OnDamaged;
            m_health.OnDeath -= OnDeath;
            m_health.OnDeath += OnDeath;

            // A reused instance comes back with the health it died with.
            if (m_health.maxHealth > 0)
            {
                m_health.currentHealth = m_health.maxHealth;
            }
        }

        if (m_damager != null)
        {
            m_damager.initialize(this);
        }

        if (m_hitBox != null)
        {
            m_hitBox.initialize(this);
        }

        if (m_shadow == null)
        {
            createShadow();
        }

        if (m_entityController != null)
        {
            m_entityController.addEntity(this);
        }
    }

    /// <summary>
    /// Finds the parts the first time: the animator's renderer (or the entity's own), and the
    /// health, damager and hit box that belong to this entity rather than to an entity below it.
    /// </summary>
    private void findParts()
    {
        if (m_animator == null)
        {
            m_animator = getOwnComponent<SpriteAnimation>();
        }

        if (m_renderer == null)
        {
            m_renderer = m_animator != null && m_animator.spriteRenderer != null ? m_animator.spriteRenderer : getOwnComponent<SpriteRenderer>();
            if (m_renderer != null)
            {
                m_rendererColor = m_renderer.color;
            }
        }

        if (m_health == null)
        {
            m_health = GetComponent<Health>();
        }

        if (m_damager == null)
        {
            m_damager = getOwnComponent<Damager>();
        }

        if (m_hitBox == null)
        {
            m_hitBox = getOwnComponent<HitBox>();
        }

        if (m_sortingGroup == null)
        {
            m_sortingGroup = GetComponent<SortingGroup>();
        }
    }

    private T getOwnComponent<T>() where T : Component
    {
        foreach (T component in GetComponentsInChildren<T>(true))
        {
            if (component.GetComponentInParent<Entity>() == this)
            {
                return component;
            }
        }

        return null;
    }
    #endregion

    #region LIFETIME
    /// <summary>
    /// Keeps the shadow under the sprite every frame, and runs the entity's own update while it
    /// overrides a state that does not update entities.
    /// </summary>
    protected virtual void Update()
    {
        if (m_shadow != null)
        {
            updateShadow(Time.deltaTime);
        }

        if (m_overrideUpdate && m_active && !m_killed && !stateUpdatesEntities())
        {
            update(GameTime.delta);
        }
    }

    private bool stateUpdatesEntities()
    {
        CnCState state = m_stateController != null ? m_stateController.getState() as CnCState : null;
        return state != null && state.updateEntities;
    }

    /// <summary>
    /// The entity's logic for one step of the game loop, with the game's own delta. The base
    /// entity has no logic of its own.
    /// </summary>
    public virtual void update(float p_deltaTime)
    {
    }

    /// <summary>
    /// Tells the preDestroyed listeners the entity is going. It runs once per life, however many
    /// of the death paths call it.
    /// </summary>
    public void preDestroy()
    {
        if (m_preDestroyed)
        {
            return;
        }

        m_preDestroyed = true;
        preDestroyed(this);
    }

    /// <summary>
    /// Stops the entity and marks it killed; the EntityController returns it to its pool or
    /// destroys it on its next update.
    /// </summary>
    public virtual void destroy()
    {
        if (m_killed)
        {
            return;
        }

        m_active = false;
        m_killed = true;
        killFade();

        // Nothing else would ever remove an entity that no controller tracks.
        if (m_entityController == null)
        {
            Destroy(gameObject);
        }
    }

    public virtual void revive()
    {
        m_active = true;
        m_killed = false;
        m_preDestroyed = false;

        if (m_health != null)
        {
            m_health.currentHealth = m_health.maxHealth;
        }
    }
    #endregion

    #region DAMAGE
    /// <summary>
    /// Asked by Health before every hit; a stopped entity takes no more damage.
    /// </summary>
    public virtual bool canBeDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        return m_active;
    }

    /// <summary>
    /// Health calls this for a hit that leaves the entity alive.
    /// </summary>
    public virtual void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        m_lastDamage = p_damageInfo;
    }

    /// <summary>
    /// Health calls this for the killing hit; rooms and bosses call it with no damage to clear an
    /// entity. The damage is kept as lastDamage for the listeners of preDestroyed.
    /// </summary>
    public virtual void OnDeath(DamageInfo p_damageInfo, Entity p_entity = null)
    {
        m_lastDamage = p_damageInfo;
        preDestroy();
        destroy();
    }

    /// <summary>
    /// Called by this entity's damager after it hurt a hit box.
    /// </summary>
    public virtual void OnDidDamage(HitBox p_hitBox)
    {
    }

    private void OnTriggerEnter2D(Collider2D p_other)
    {
        triggerEnter(p_other);
    }

    public virtual void triggerEnter(Collider2D p_other)
    {
    }
    #endregion

    #region SHADOW
    /// <summary>
    /// Makes a flat copy of the sprite, tinted dark, that sits under the entity.
    /// </summary>
    protected virtual void createShadow()
    {
        if (m_renderer == null)
        {
            return;
        }

        GameObject shadowObject = new GameObject("Shadow");
        m_shadow = shadowObject.transform;
        m_shadow.SetParent(transform, false);
        m_shadowRenderer = shadowObject.AddComponent<SpriteRenderer>();

        Color color = ColorUtils.ToColor(SHADOW_COLOR);
        color.a = m_shadowAlpha;
        m_shadowRenderer.color = color;

        updateShadow(0f);
    }

    /// <summary>
    /// Follows the sprite: same frame and flip, m_shadowPixelOffset pixels lower and
    /// m_shadowSortingOffset orders behind it.
    /// </summary>
    public virtual void updateShadow(float p_deltaTime)
    {
        if (m_shadowRenderer == null || m_renderer == null)
        {
            return;
        }

        m_shadowRenderer.sprite = m_renderer.sprite;
        m_shadowRenderer.flipX = m_renderer.flipX;
        m_shadowRenderer.flipY = m_renderer.flipY;
        m_shadowRenderer.sortingLayerName = m_renderer.sortingLayerName;
        m_shadowRenderer.sortingOrder = m_renderer.sortingOrder - m_shadowSortingOffset;

        float pixelsPerUnit = m_renderer.sprite != null ? m_renderer.sprite.pixelsPerUnit : 100f;
        m_shadow.position = m_renderer.transform.position + Vector3.down * (m_shadowPixelOffset / pixelsPerUnit);
        m_shadow.localScale = m_renderer.transform.localScale;
    }
    #endregion

    #region FADING
    public void fadeIn(float p_duration)
    {
        fade(1f, p_duration);
    }

    public void fadeOut(float p_duration)
    {
        fade(0f, p_duration);
    }

    /// <summary>
    /// Stops the entity from acting and hurting, fades it out, then lets it go as a death would.
    /// </summary>
    public virtual void fadeOutAndDestroy()
    {
        m_active = false;
        if (m_damager != null)
        {
            m_damager.active = false;
        }

        if (m_renderer == null)
        {
            preDestroy();
            destroy();
            return;
        }

        fade(0f, FADE_OUT_TIME);
        m_fadeTween.OnComplete(() =>
        {
            preDestroy();
            destroy();
        });
    }

    private void fade(float p_alpha, float p_duration)
    {
        killFade();
        if (m_renderer == null)
        {
            return;
        }

        m_fadeTween = m_renderer.DOFade(p_alpha, p_duration);

        if (m_shadowRenderer != null)
        {
            m_shadowRenderer.DOFade(p_alpha * m_shadowAlpha, p_duration);
        }
    }

    private void killFade()
    {
        if (m_fadeTween != null && m_fadeTween.IsActive())
        {
            m_fadeTween.Kill();
        }

        m_fadeTween = null;
    }
    #endregion

    #region HELPERS
    /// <summary>
    /// The floor (0 to 3) the entity stands on or above.
    /// </summary>
    public virtual int getFloor()
    {
        if (m_gameController == null || m_gameController.currentRoom == null)
        {
            return 0;
        }

        return m_gameController.currentRoom.getCurrentFloor(position.y);
    }

    /// <summary>
    /// Turns the sprite toward the player. The art faces left at scale 1, so a player on the right
    /// gives -1; p_inverted turns it away instead.
    /// </summary>
    public void flipToFacePlayer(bool p_inverted)
    {
        if (m_player == null)
        {
            return;
        }

        float facing = m_player.position.x > position.x ? -1f : 1f;
        scaleX = p_inverted ? -facing : facing;
    }

    /// <summary>
    /// Drops one pickup where the entity is, pushed away from the player.
    /// </summary>
    public void spawnPickup()
    {
        if (m_entityController == null)
        {
            return;
        }

        Vector2 direction = m_player != null ? position - m_player.position : Vector2.up;
        if (direction.sqrMagnitude < 0.0001f)
        {
            direction = Vector2.up;
        }

        m_entityController.spawnPickup(direction.normalized, position);
    }
    #endregion
}

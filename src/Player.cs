/*
 * Controls the playable character on top of a PlatformerPro Character. initialize sets health,
 * speed, the flashlight child and stat modifiers from the game state, and it must run before the
 * first update because it creates m_flashlight and the familiar and follower lists. Each game tick
 * moves followers, maps the character's animation state to sprite animations, blinks the sprite
 * while invincible and advances step sounds. Landing, damage, death, revive and door walking set
 * m_forceAnimation and m_playingAnimationFromOutside so updateAnimations leaves their one-off
 * animation alone until a callback clears the flags. Room hooks spawn and despawn familiars, and
 * damage passes through canBeDamaged, where an active bubble-gum shield can absorb it, before
 * OnDamaged or OnDeath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameDataEditor;
using PlatformerPro;
using UnityEngine;
using UnityEngine.EventSystems;
using QuickPool;
using AnimationState = PlatformerPro.AnimationState;

public class Player : Entity
{
    public const float FLAME_SPEED = 0.5f;
    /// <summary>
    /// Base movement speed. initialize and applyModifications scale it by
    /// gameState.speedMultiplier, so a multiplier of 1.5 gives 4.5. The door walk uses it unscaled.
    /// </summary>
    public const float SPEED = 3f;
    /// <summary>
    /// Order that the character returns to when the damaged animation ends. OnDamaged raises it to
    /// 108 while that animation plays.
    /// </summary>
    public const int ORIGINAL_SORTING_ORDER = 5;

    /// <summary>
    /// Renderer whose sorting layer and order are changed by the setTo*Layer methods and
    /// setSortingOrder. The halo in Update copies m_renderer's layer instead.
    /// </summary>
    [SerializeField] private SpriteRenderer m_characterRenderer;
    public Transform m_pivot;
    /// <summary>
    /// Smoothing time passed to Vector2.SmoothDamp when followers are pulled toward m_followTarget.
    /// </summary>
    public float m_followDuration;
    public Transform m_followTarget;
    public SpriteRenderer m_item;
    public Transform m_deathPosition;
    public SpriteAnimation m_criticalSweat;
    public SpriteAnimation m_sugarBombExplosionEffect;
    public SpriteAnimation m_candyPulseExplosionEffect;
    public Transform m_treasureSpawnPoint;
    public Transform m_treasureJumpTarget;
    public Transform m_floorEffectParticlePrefab;
    public SpriteAnimation m_halo;
    public Goober m_gooberPrefab;
    public Boobat m_boobatPrefab;
    public Reaper m_reaperPrefab;
    public FireflyFamiliar m_fireflyPrefab;
    public OllyFamiliar m_ollyPrefab;
    public BubbleGumShield m_bubbleGumShieldPrefab;
    public SpriteAnimation m_bigSoulPrefab;
    public Bullet m_molliShockwave;
    public FlambeauFlame m_molliFlamePrefab;
    public StepSounds m_stepSounds;

    /// <summary>
    /// Holds at most one instance per familiar type. Each spawn method destroys the previous
    /// instance before it assigns a new one.
    /// </summary>
    protected Reaper m_reaper;
    protected Boobat m_boobat;
    protected Goober m_goober;
    protected OllyFamiliar m_olly;
    protected FireflyFamiliar m_firefly;
    protected BubbleGumShield m_bubbleGumShield;
    /// <summary>
    /// Followers stay in this list until hasFollowObjectiveBeenReached returns true, and then
    /// updateFollowers removes them.
    /// </summary>
    protected List<IFollower> m_followers;
    
    /// <summary>
    /// Both events start with an empty handler, so they can be invoked without a null check even
    /// when nothing has subscribed.
    /// </summary>
    public event Action playerDeath = () => { };
    public event Action playerRevive = () => { };
    protected PlatformerPro.Character m_character;
    /// <summary>
    /// Last animation state acted on. updateAnimations compares it with character.AnimationState so
    /// that only a change of state starts a new animation.
    /// </summary>
    private AnimationState m_animState;
    /// <summary>
    /// While true, updateAnimations leaves the current animation alone. land, OnDamaged, OnDeath
    /// and the door walk set it. Animation callbacks, revive and setupForRoomEntrance clear it.
    /// </summary>
    private bool m_forceAnimation;
    private float m_invincibilityTime;
    /// <summary>
    /// Counts up while invincible. OnDamaged, revive and cancelInvincibility reset it to zero.
    /// </summary>
    private float m_invincibilityTimer;
    private GroundMovement_Digital m_groundMovement;
    private GroundMovement_Physics m_physicsMovement;
    private AirMovement_Digital m_airMovement;
    private AutoMoveInputController m_input;
    private GameState m_gameState;
    private PlayerData m_playerData;
    private FlashlightEntity m_flashlight;
    private Pool m_floorEffectPool;
    private bool m_playingAnimationFromOutside;
    /// <summary>
    /// Null or inactive entries are pruned with RemoveAll before every loop over this list.
    /// </summary>
    private List<Familiar> m_familiars;
    /// <summary>
    /// Set only by OnEnterRoom when the equipped flashlight carries the chain-defense charm.
    /// m_chainDefenceToggle marks whether the next qualifying hit is absorbed without breaking the
    /// chain.
    /// </summary>
    private bool m_chainDefended;
    private bool m_chainDefenceToggle;

    public GameController gameController
    {
        get { return m_gameController; }
    }

    public bool playingAnimationFromOutside
    {
        get { return m_playingAnimationFromOutside; }
        set { m_playingAnimationFromOutside = value; }
    }

    public bool forceAnimation
    {
        get { return m_forceAnimation; }
        set { m_forceAnimation = value; }
    }

    public PlatformerPro.Character character
    {
        get { return m_character; }
    }

    /// <summary>
    /// The getter reads the character's last faced direction. The setter pushes the value to input,
    /// to both ground movements and to the renderer's X scale, so it expects 1 or -1: a value of -1
    /// mirrors the sprite.
    /// </summary>
    public int facingDireciton
    {
        get { return m_character.LastFacedDirection; }
        set
        {
            input.horizontalDirection = value;
            groundMovement.resetFacingDirection(value);
            physicsMovement.resetFacingDirection(value);
            m_renderer.transform.localScale = new Vector3(value, 1, 1);
        }
    }

    /// <summary>
    /// Reads from the physics movement when the state is slippery and from the digital movement
    /// otherwise. Writing the value sets all three movement speeds so that switching between them
    /// keeps the speed.
    /// </summary>
    public float speed
    {
        get { return m_gameController.gameState.slippery ? physicsMovement.maxSpeed : groundMovement.speed; }
        set
        {
            groundMovement.speed = value;
            physicsMovement.maxSpeed = value;
            airMovement.airSpeed = value;
        }
    }

    /// <summary>
    /// Each movement and input accessor looks up its component in the children the first time and
    /// caches it.
    /// </summary>
    public GroundMovement_Digital groundMovement
    {
        get
        {
            if (m_groundMovement == null)
            {
                m_groundMovement = GetComponentInChildren<GroundMovement_Digital>();
            }

            return m_groundMovement;
        }
    }

    public GroundMovement_Physics physicsMovement
    {
        get
        {
            if (m_physicsMovement == null)
            {
                m_physicsMovement = GetComponentInChildren<GroundMovement_Physics>();
            }

            return m_physicsMovement;
        }
    }

    public AirMovement_Digital airMovement
    {
        get
        {
            if (m_airMovement == null)
            {
                m_airMovement = GetComponentInChildren<AirMovement_Digital>();
            }

            return m_airMovement;
        }
    }

    public AutoMoveInputController input
    {
        get
        {
            if (m_input == null)
            {
                m_input = GetComponentInChildren<AutoMoveInputController>();
            }

            return m_input;
        }
    }

    /// <summary>
    /// Unlike the accessors above, this one is not cached and searches the children on every
    /// access.
    /// </summary>
    public UnitySpriteDirectionFacer dirFacer => GetComponentInChildren<UnitySpriteDirectionFacer>();

    /// <summary>
    /// Calls the base initialize first, because the code below uses m_health, m_gameController and
    /// m_dataController.
    /// </summary>
    public override void initialize()
    {
        base.initialize();
        
        m_character = GetComponent<PlatformerPro.Character>();
        m_familiars = new List<Familiar>();
        m_followers = new List<IFollower>();
        
        m_animator.Play("idle");
        m_invincibilityTime = 1;
        m_shadowPixelOffset = 3;
        m_shadowSortingOffset = 2;
        m_gameState = m_gameController.gameState;
        // Before the gameplay tutorial is finished, the health is a fixed 6 with no armor. After
        // it, three starting hearts give a maxHealth of 12, and one starting soul heart gives an
        // armor of 4.
        if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished)
        {
            m_health.maxHealth = 6;
            m_health.currentHealth = m_health.maxHealth;
            m_health.currentArmor = 0;
        }
        else
        {
            m_health.maxHealth = m_gameState.startingHearts * 4;
            m_health.currentHealth = m_health.maxHealth;
            m_health.currentArmor = m_gameState.startingSoulHearts * 4;
        }
        m_playerData = m_dataController.playerData;
        m_gameHud.m_heartContainer.setHealth(m_health);
        speed = SPEED * m_gameState.speedMultiplier;
        m_stepSounds.inititalize(this);
        // The pool is looked up by the prefab's name, so a pool with that name must already be
        // registered in PoolsManager.
        m_floorEffectPool = PoolsManager.Instance[m_floorEffectParticlePrefab.name];
        // The sweat starts hidden. Update turns it on or off only after the tutorial is finished.
        setCriticalSweatActive(false);
        // Builds the flashlight before applyModifications and before any update, because the
        // animation and invincibility code reads m_flashlight.
        changeFlashlight(m_gameState.equipedFlashlight);
        applyModifications();
    }

    public void updateHealthAnimated()
    {
        if (m_gameHud)
        {
            m_gameHud.m_heartContainer.updateHealthAnimated();
        }
    }

    /// <summary>
    /// Clears any leftover animation lock and tint on entry to a room. The shadow is recolored from
    /// SHADOW_COLOR using the stored shadow alpha.
    /// </summary>
    public void setupForRoomEntrance()
    {
        m_forceAnimation = false;
        m_animator.Play("idle");
        m_renderer.color = Color.white;
        if (m_shadow != null)
        {
            var shadowRenderer = m_shadow.GetComponent<SpriteRenderer>();
            Color shadowColor = ColorUtils.ToColor(SHADOW_COLOR);
            shadowColor.a = m_shadowAlpha;
            shadowRenderer.color = shadowColor;
        }
    }

    public void hideFlashlight()
    {
        m_flashlight.setActive(false);
    }

    public void showFlashlight()
    {
        m_flashlight.setActive(true);
    }

    /// <summary>
    /// Game-loop tick with the caller's delta, separate from Unity's Update further down. Followers
    /// move first, then animations, the invincibility blink and step sounds.
    /// </summary>
    public override void update(float p_deltaTime)
    {
        updateFollowers(p_deltaTime);
        updateAnimations();
        updateInvincibility(p_deltaTime);
        updateSteps(p_deltaTime);
    }

    public void updateAnimations()
    {
        // Acts only when the character's state has changed and no one-off animation holds the
        // sprite.
        if (m_animState != character.AnimationState && !m_forceAnimation && !m_playingAnimationFromOutside)
        {
            // A change from AIRBORNE or FALL to WALK or to IDLE_ALT0 counts as a landing. land
            // then plays the landing animation and hands over to the run animation or to
            // "idle-wall". A change from those states to IDLE gets no landing and goes straight to
            // the switch below.
            if (m_animState == AnimationState.AIRBORNE && character.AnimationState == AnimationState.WALK)
            {
                land(m_flashlight.runAnimation);
            }
            if (m_animState == AnimationState.AIRBORNE && character.AnimationState == AnimationState.IDLE_ALT0)
            {
                land("idle-wall");
            }
            
            
            if (m_animState == AnimationState.FALL && character.AnimationState == AnimationState.WALK)
            {
                land(m_flashlight.runAnimation);
            }
            if (m_animState == AnimationState.FALL && character.AnimationState == AnimationState.IDLE_ALT0)
            {
                land("idle-wall");
            }

            // The new state is stored even when land has just locked the animation, so the same
            // transition is not detected again on the next frame.
            m_animState = character.AnimationState;
            // Checked again because land may have set m_forceAnimation a moment ago, and in that
            // case the switch must not override the landing animation.
            if (!m_forceAnimation && !m_playingAnimationFromOutside)
            {
                switch (m_animState)
                {
                    case AnimationState.IDLE:
                        m_animator.Play(m_flashlight.idleAnimation);
                        break;
                    case AnimationState.IDLE_ALT0:
                        m_animator.Play("idle-wall");
                        break;
                    case AnimationState.WALK:
                        m_animator.Play(m_flashlight.runAnimation);
                        break;
                    case AnimationState.JUMP:
                        AudioController.Play("Jump");
                        // The launch dust comes from the pool and goes back to it from its own
                        // animation-end callback.
                        var floorEffect = m_floorEffectPool.Spawn(position, Quaternion.identity);
                        floorEffect.transform.position = position;
                        var spriteAnimation = floorEffect.GetComponentInChildren<SpriteAnimation>();
                        spriteAnimation.PlayWithCallBack("jump-launch", () => 
                        { 
                            m_floorEffectPool.Despawn(floorEffect);
                        });
                        // The rising animation follows the launch only if the character is still
                        // in JUMP and nothing has forced another animation in the meantime.
                        m_animator.PlayWithCallBack("jump-launch", () =>
                        {
                            if (m_animState == AnimationState.JUMP && !m_forceAnimation)
                            {
                                m_animator.Play(m_flashlight.risingAnimation);
                            }
                        });
                        break;
                    case AnimationState.AIRBORNE:
                        m_animator.Play(m_flashlight.risingAnimation);
                        break;
                    case AnimationState.FALL:
                        m_animator.Play(m_flashlight.fallAnimation);
                        break;
                    case AnimationState.SLIDE:
                        m_animator.Play("slide");
                        break;
                    case AnimationState.SLIDE_DIR_CHANGE:
                        m_animator.Play("slide");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Locks the animation, plays pooled landing dust and a sound, and then plays the flashlight's
    /// landing animation, whose callback switches to nextAnim.
    /// </summary>
    private void land(string nextAnim)
    {
        m_forceAnimation = true;
        var floorEffect = m_floorEffectPool.Spawn(position, Quaternion.identity);
        floorEffect.transform.position = position;
        var spriteAnimation = floorEffect.GetComponentInChildren<SpriteAnimation>();
        spriteAnimation.PlayWithCallBack("jump-land", () => 
        { 
            m_floorEffectPool.Despawn(floorEffect);
        });
        AudioController.Play("Land");
        // m_animState still holds the state before landing here, because updateAnimations assigns
        // it after calling land. Shockwaves therefore fire only when landing from FALL, not from
        // AIRBORNE.
        if (m_gameController.gameState.hasShockwaveCharm && m_animState == AnimationState.FALL)
        {
            spawnShockWaves();
        }

        m_animator.PlayWithCallBack(m_flashlight.landAnimation, () =>
            {
                // If another animation such as damage replaced the landing animation, this
                // callback does nothing and leaves the lock to that animation.
                if (!m_animator.currentAnimationName.Equals(m_flashlight.landAnimation))
                {
                    return;
                }
                m_forceAnimation = false;
                // When m_player has no health and no armor left, the lock is released but no
                // follow-up animation is started.
                if (m_player.health.currentHealth <= 0 && m_player.health.currentArmor <= 0)
                {
                    return;
                }

                if (!m_playingAnimationFromOutside)
                {
                    m_animator.Play(nextAnim);
                }
            });
    }


    /// <summary>
    /// While the death animation plays, the sprite stays visible and blinking is skipped.
    /// </summary>
    public void updateInvincibility(float p_delta)
    {
        if (m_animator.currentAnimationName.Equals("death"))
        {
            m_renderer.enabled = true;
            return;
        }
        if (m_health.invincible)
        {
            // Hides the sprite, shadow and flashlight on three of every four frames. Frames 4 and
            // 8 show them, and frames 5 to 7 hide them.
            if (GameTime.frameCount % 4 > 0)
            {
                m_renderer.enabled = false;
                m_shadow.gameObject.SetActive(false);
				m_flashlight.setActive(false);
			}
            else
            {
                m_renderer.enabled = true;
                m_shadow.gameObject.SetActive(true);
				m_flashlight.setActive(true);
            }

            m_invincibilityTimer += p_delta;

            GameState state = m_gameController.gameState;
            // Invincibility ends once the timer reaches gameState.invincibilityTimeMultiplier,
            // counted in the same units as p_delta. The timer is not reset here but at the start
            // of the next invincibility.
            if (m_invincibilityTimer >= state.invincibilityTimeMultiplier)
            {
                m_renderer.enabled = true;
                m_health.invincible = false;
                m_shadow.gameObject.SetActive(true);
				m_flashlight.setActive(true);
            }
        }
    }

    /// <summary>
    /// Ends invincibility at once and restores everything the blink may have hidden.
    /// </summary>
    public void cancelInvincibility()
    {
        m_invincibilityTimer = 0;
        m_renderer.enabled = true;
        m_health.invincible = false;
        m_shadow.gameObject.SetActive(true);
        m_flashlight.setActive(true);
    }

    /// <summary>
    /// Stops only horizontal motion. Vertical velocity is kept.
    /// </summary>
    public void stopImmediate()
    {
        character.SetVelocityX(0);
    }

    public void setCriticalSweatActive(bool p_active)
    {
        // Acts only on a real change, so the per-frame call from Update does not restart the
        // "sweat" animation.
        if (m_criticalSweat.gameObject.activeSelf != p_active)
        {
            m_criticalSweat.gameObject.SetActive(p_active);

            if (p_active)
            {
                m_criticalSweat.Play("sweat");
            }
        }
    }

    public void setToForeground()
    {
        m_characterRenderer.sortingLayerName = "UI";
        m_flashlight.setSortingLayer("UI");
        // Prunes dead familiars before moving each one to the UI layer together with the character
        // and flashlight.
        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].setToForeground();
        }

        if (m_bubbleGumShield)
        {
            m_bubbleGumShield.setToForeground();
        }
    }

    public void setToMidGround()
    {
        m_characterRenderer.sortingLayerName = "Default-Midground";
        m_flashlight.setSortingLayer("Default-Midground");
        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].setToMidground();
        }

        if (m_bubbleGumShield)
        {
            m_bubbleGumShield.setToMidground();
        }
    }

    public void setToDefaultLayer()
    {
        m_characterRenderer.sortingLayerName = "Default";
        m_flashlight.setSortingLayer("Default");
        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].setToDefaultLayer();
        }

        if (m_bubbleGumShield)
        {
            m_bubbleGumShield.setToDefaultLayer();
        }
    }

    /// <summary>
    /// Places everything behind other Default-layer sprites. The character and familiars go to
    /// order -1, the flashlight to -2 behind them, and the shield to 0.
    /// </summary>
    public void setToBackLayer()
    {
        m_characterRenderer.sortingLayerName = "Default";
        m_characterRenderer.sortingOrder = -1;
        m_flashlight.setSortingLayer("Default");
        m_flashlight.setSortingOrder(-2);
        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].setToDefaultLayer();
            m_familiars[i].sortingOrder = -1;
        }

        if (m_bubbleGumShield)
        {
            m_bubbleGumShield.setToDefaultLayer();
            m_bubbleGumShield.sortingOrder = 0;
        }
    }

    /// <summary>
    /// Keeps the flashlight one below the character and the shield one above. An order of 5 gives 4
    /// for the flashlight and 6 for the shield. Familiars are changed only when p_setFamiliars is
    /// true.
    /// </summary>
    public void setSortingOrder(int p_order, bool p_setFamiliars)
    {
        m_characterRenderer.sortingOrder = p_order;
        m_flashlight.setSortingOrder(p_order - 1);
        if (m_bubbleGumShield)
        {
            m_bubbleGumShield.sortingOrder = p_order + 1;
        }

        if (p_setFamiliars)
        {
            m_familiars.RemoveAll(x => x == null || !x.m_active);
            for (int i = 0; i < m_familiars.Count; i++)
            {
                m_familiars[i].sortingOrder = p_order;
            }
        }
    }

    /// <summary>
    /// Unity's per-frame callback, which runs next to the game-loop update above.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (m_health != null && m_dataController.playerData.tutorialData.tutorialGameplayFinished)
        {
            // The sweat shows when health plus armor is between 1 and 4. For example, 3 + 1 = 4
            // shows it, while 0 hides it.
            setCriticalSweatActive(m_health.currentHealth + m_health.currentArmor <= 4 &&
                                   m_health.currentHealth + m_health.currentArmor > 0);
        }

        if (m_halo)
        {
            // The halo copies the character renderer's layer and sits one order above it, so it
            // follows layer changes.
            m_halo.spriteRenderer.sortingLayerName = m_renderer.sortingLayerName;
            m_halo.spriteRenderer.sortingOrder = m_renderer.sortingOrder + 1;
        }

        if (m_gameController.currentRoom != null)
        {
            // Clamps the position so the character never goes below the height the room reports
            // for floor 0.
            if (position.y < m_gameController.currentRoom.getFloorYPos(0))
            {
                position = new Vector2(position.x, m_gameController.currentRoom.getFloorYPos(0));
            }
        }
    }

    public void updateSteps(float p_gameTime)
    {
        m_stepSounds.update(p_gameTime);
    }

    /// <summary>
    /// Raycasts the current mouse position through the active EventSystem. It returns true if any
    /// UI object is hit.
    /// </summary>
    private bool isPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition =
            new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public override void revive()
    {
        // Clears any keyframe action left over from the death animation before the revive
        // animation registers its own.
        m_animator.cacheKeyFrameAction = null;
        // With a maxHealth of 0, refilling health would give 0, so the revive grants 12 armor
        // instead.
        if (m_health.maxHealth == 0)
        {
            m_health.currentArmor = 12;
        }

        m_health.currentHealth = m_health.maxHealth;
        if (gameHud != null)
        {
            gameHud.animateHealthRevive();
        }

        // The flashlight stays hidden until the revive animation reaches frame 60, where
        // OnEnterRoom turns it back on. Invincibility starts at once, so nothing can hit the
        // character during the animation.
        m_flashlight.setActive(false);
        m_animState = AnimationState.IDLE;
        m_forceAnimation = false;
        m_invincibilityTimer = 0;
        m_health.invincible = true;
        m_flashlight.setDamager(true);
        m_flashlight.OnPlayerRevive();
        DOVirtual.DelayedCall(0.9f, () => { AudioController.Play("ContinueRevive"); });
        m_animator.PlayWithOnKeyFrameEvent("revive", (frame) =>
        {
            // Ignores keyframes once another animation has replaced "revive".
            if (!m_animator.currentAnimationName.Equals("revive"))
            {
                return;
            }

            // Frames 24 to 35 each trigger an instant screen flash, and frame 36 stops the
            // flashes.
            if (frame == 24)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#b34ceb"));
            }

            if (frame == 25)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#ffffff"));
            }

            if (frame == 26)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fd87b8"));
            }

            if (frame == 27)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#b34ceb"));
            }

            if (frame == 28)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#ffffff"));
            }

            if (frame == 29)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fd87b8"));
            }

            if (frame == 30)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#b34ceb"));
            }

            if (frame == 31)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#ffffff"));
            }

            if (frame == 32)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fd87b8"));
            }

            if (frame == 33)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fd87b8"));
            }

            if (frame == 34)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#ffffff"));
            }

            if (frame == 35)
            {
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fd87b8"));
            }

            if (frame == 36)
            {
                m_effectsController.StopScreenFlash();
            }

            // At frame 60 the room's spawned entities are cleared and subscribers are told about
            // the revive. OnEnterRoom then restores the flashlight, meter, halo and familiars.
            if (frame == 60)
            {
                m_effectsController.ScreenShake(1);
                NormalRoom room = m_gameController.currentRoom as NormalRoom;
                if (room)
                {
                    room.destroyAllSpawnedEntities();
                }

                playerRevive();
                OnEnterRoom();
                if (m_gameController.gameState.ollySpawn)
                {
                    spawnOlly();
                }

                // Removes all callbacks so this keyframe handler cannot run again.
                m_animator.removeAllCallBacks();
            }
        });
    }

    public void addFollower(IFollower p_follower)
    {
        // Does not check for duplicates, so the same follower can be added twice.
        m_followers.Add(p_follower);
    }

    public bool containsFollower(IFollower p_follower)
    {
        return m_followers.Contains(p_follower);
    }

    public bool containsFollower(Type p_type)
    {
        // Compares the exact runtime type of each follower's reference, so subclasses of p_type do
        // not match.
        return m_followers.Any(x => x.reference.GetType() == p_type);
    }

    public bool containsFollower(string p_id)
    {
        return m_followers.Any(x => x.id == p_id);
    }

    public IFollower getFollower(string p_id)
    {
        // Returns the first follower with that id, or null when none matches.
        return m_followers.Find(x => x.id == p_id);
    }

    public void updateFollowers(float p_delta)
    {
        // Iterates backwards so that RemoveAt does not shift elements that have not been visited
        // yet.
        for (int i = m_followers.Count - 1; i > -1; i--)
        {
            IFollower follower = m_followers[i];
            if (follower.hasFollowObjectiveBeenReached())
            {
                follower.followObjectiveReached();
                m_followers.RemoveAt(i);
            }
            else
            {
                Vector2 targetPosition = m_followTarget.position;
                // The velocity starts at zero on every call, so no velocity carries over from one
                // frame to the next.
                Vector2 currentVelocity = Vector2.zero;

                follower.pos = Vector2.SmoothDamp(follower.pos, targetPosition, ref currentVelocity, m_followDuration,
                    Mathf.Infinity, p_delta);
            }
        }
    }

    public void OnEnterRoom()
    {
        m_flashlight.setActive(true);
        m_flashlight.OnEnterRoom();
        FlashlightState flashlightState =
            m_dataController.playerData.getFlashlightState(m_gameController.gameState.equipedFlashlight);
        // Only sets chain defense and never clears it here. Once the charm has been seen, the
        // flags stay set until something else changes them.
        if (flashlightState.charms.Contains(GDEItemKeys.Charm_chainDefenseCharm))
        {
            m_chainDefended = true;
            m_chainDefenceToggle = true;
        }

        // Meter priority: ectoplasm, then soul, then soul-heart when maxHealth is 0 or less, and
        // otherwise hearts. applyModifications repeats the same order.
        if (m_gameController.gameState.ectoMeter)
        {
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.ECTOPLASM);
        }
        else if (m_gameController.gameState.soulMeter)
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.SOUL);
        else if (m_player.health.maxHealth <= 0)
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.SOUL_HEART);
        else
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.HEART);

        // Shows the halo only while reviveOnDeath is set.
        if (m_gameController.gameState.reviveOnDeath)
        {
            m_halo.gameObject.SetActive(true);
            m_halo.Play("idle");
        }
        else
        {
            m_halo.gameObject.SetActive(false);
        }

        // Each spawn method destroys an existing instance first, so entering a room never leaves
        // two of the same familiar.
        if (m_gameController.gameState.gooberSpawn)
        {
            spawnGoober();
        }

        if (m_gameController.gameState.boobatSpawn)
        {
            spawnBoobat();
        }

        if (m_gameController.gameState.reaperSpawn)
        {
            spawnReaper();
        }

        if (m_gameController.gameState.fireflySpawn)
        {
            spawnFirefly();
        }

        if (m_gameController.gameState.bubbleGumShield)
        {
            createBubbleGumShield();
        }
    }

    public void OnGameStart()
    {
        // Enables input, then resets the character and familiars to the Default sorting layer.
        input.active = true;
        setToDefaultLayer();
        m_flashlight.OnGameStart();
        
    }

    /// <summary>
    /// Despawns all live familiars.
    /// </summary>
    public void OnBossDefeated()
    {
        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].despawn();
        }
    }

    /// <summary>
    /// Despawns every live familiar on leaving a room. OnEnterRoom spawns them again.
    /// </summary>
    public void OnExitRoom()
    {
        m_flashlight.OnExitRoom();
        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].despawn();
        }
    }

    public override bool canBeDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Outside the GAME_UPDATE state the player cannot be damaged.
        if (m_stateController.currentState != StateDefinition.GAME_UPDATE)
        {
            return false;
        }

        if (m_gameController.gameState.floorHazardImmunity && p_damageInfo.floorHazard == true)
        {
            return false;
        }

        // An active shield absorbs the hit, and the method reports no damage. This call itself
        // consumes shield defense, so calling it more than once per hit takes extra defense. The
        // shield pops when its defense reaches 0 or less.
        if (m_bubbleGumShield != null && m_bubbleGumShield.m_defense > 0)
        {
            m_bubbleGumShield.doDamage();
            if (m_bubbleGumShield.m_defense <= 0)
            {
                m_bubbleGumShield.pop();
            }

            return false;
        }

        return true;
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);
        // Locks the animation for the "damaged" clip and starts invincibility, with the timer
        // reset to zero.
        m_playingAnimationFromOutside = true;
        m_forceAnimation = true;
        m_invincibilityTimer = 0f;
        m_health.invincible = true;
        setSortingOrder(108, false);
        m_effectsController.ScreenFlashHitEffect();
        AudioController.Play("Damage");
        // With chain defense, a hit while the combo is above 10 only disarms the toggle and keeps
        // the chain. For example, at combo 15 the first hit keeps the chain, and the next hit
        // breaks it and rearms the toggle. With a combo of 10 or less, the chain breaks and the
        // toggle stays as m_chainDefended.
        if (m_chainDefended && m_chainDefenceToggle && m_gameHud.m_chainGauge.currentCombo > 10)
        {
            m_chainDefenceToggle = false;
        }
        else
        {
            m_chainDefenceToggle = m_chainDefended;
            m_gameHud.m_chainGauge.chainBreak();
        }
        // When "damaged" ends, this callback releases both locks, stops the hit flash, restores
        // the sorting order and sets IDLE, so the next updateAnimations call treats the current
        // state as a change.
        m_animator.PlayWithCallBack("damaged", () =>
        {
            m_playingAnimationFromOutside = false;
            m_effectsController.StopScreenFlashHitEffect();
            setSortingOrder(ORIGINAL_SORTING_ORDER, false);
            m_forceAnimation = false;
            m_animState = AnimationState.IDLE;
        });
        // With poisonBody, the attacker takes 1 physical damage back, but only if it exists and
        // has health.
        if (m_gameController.gameState.poisonBody && p_entity && p_entity.health)
        {
            p_entity.health.damage(new DamageInfo()
            {
                id = "flashlight",
                amount = 1,
                type = DamageType.PHYSICAL,
                floorHazard = false
            }, this);
        }
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Returns early if the death animation is already playing, so repeated lethal hits do not
        // restart the sequence.
        if (m_animator.currentAnimationName.Equals("death"))
        {
            return;
        }

        playerDeath();
        setToMidGround();

        m_familiars.RemoveAll(x => x == null || !x.m_active);
        for (int i = 0; i < m_familiars.Count; i++)
        {
            m_familiars[i].despawn();
        }

        m_halo.gameObject.SetActive(false);
        // Forces the sprite and shadow visible, because the invincibility blink may have hidden
        // them.
        m_renderer.enabled = true;
        m_shadow.gameObject.SetActive(true);
        m_effectsController.ScreenShake(2f);
        m_flashlight.OnPlayerDeath();
        m_forceAnimation = true;
        m_health.invincible = true;
        m_flashlight.setDamager(false);
        // Counts the death in the bestiary entry matching the damage id, but only when the killer
        // is an EnemyEntity and that entry exists.
        if (p_entity && p_damageInfo != null && p_entity is EnemyEntity)
        {
            BeastiaryState beastiaryState = m_dataController.playerData.beastiaryData.getBeastiaryState(p_damageInfo.id);
            if (beastiaryState != null)
            {
                beastiaryState.timesKilledMolli++;
            }
        }

        AudioController.PauseMusic(0.5f);
        AudioController.Play("DeathHit");
        AudioController.Play("DeathMusic", 1, 0.622f, 0);
        // Keyframes drive the death sequence: flashes and a blend fade on frames 1 to 3, sounds on
        // frames 12, 15 and 20, the flashlight hidden at 12 and a shake at 20.
        m_animator.PlayWithOnKeyFrameEvent("death", (frame) =>
        {
            if (frame == 1)
            {
                m_effectsController.ScreenFlashInstant(Color.white);
            }

            if (frame == 2)
            {
                m_renderer.enabled = true;
                m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fc1d73"));
            }

            if (frame == 3)
            {
                m_renderer.enabled = true;
                m_effectsController.StopScreenFlash();
                m_effectsController.BlendModeFade(ColorUtils.ToColor("#3c2f88"), BlendModes.BlendMode.Exclusion, 0f,
                    1f, 1);
            }

            if (frame == 12)
            {
                m_effectsController.StopScreenFlash();
                m_renderer.enabled = true;
                AudioController.Play("DeathSeq1");
                m_flashlight.setActive(false);
            }

            if (frame == 15)
            {
                m_effectsController.StopScreenFlash();
                m_renderer.enabled = true;
                AudioController.Play("DeathSeq2");
            }

            if (frame == 20)
            {
                m_effectsController.StopScreenFlash();
                m_renderer.enabled = true;
                AudioController.Play("DeathSeq3");
                m_effectsController.ScreenShake(1f);
            }

        });
    }


    public void applyModifications()
    {
        // Reads the game state again, so this method can be called whenever modifiers change, not
        // only from initialize.
        m_gameState = m_gameController.gameState;
        m_health.damageMultipliers[DamageType.FIRE] = m_gameState.fireDamageMultiplier;
        m_health.damageMultipliers[DamageType.POISON] = m_gameState.poisonDamageMultiplier;
        m_health.damageMultipliers[DamageType.PHYSICAL] = m_gameState.physicalDamageMultipler;

        m_gameHud.heartContainer.updateHealthAnimated();
        if (m_gameController.gameState.ectoMeter)
        {
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.ECTOPLASM);
        }
        else if (m_gameController.gameState.soulMeter)
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.SOUL);
        else if (m_player.health.maxHealth <= 0)
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.SOUL_HEART);
        else
            m_gameHud.m_chainGauge.setMeterType(ChainGauge.MeterType.HEART);

        speed = SPEED * m_gameState.speedMultiplier;
        // Slippery switches the default ground movement to the physics movement, and the normal
        // state switches it back. The index changes only when the current default is the other
        // movement.
        if (m_gameState.slippery)
        {
            if (m_character && m_character.Movements != null && m_character.DefaultGroundMovement == groundMovement)
                m_character.DefaultGroundMovementIndex =
                    m_character.Movements.ToList().IndexOf(physicsMovement);
        }
        else if (m_character && m_character.Movements != null && m_character.DefaultGroundMovement == physicsMovement)
            m_character.DefaultGroundMovementIndex =
                m_character.Movements.ToList().IndexOf(groundMovement);

        //HANDLE FAMILIARS
        if (m_gameState.reaperSpawn && m_reaper == null)
        {
            spawnReaper();
        }

        if (m_gameState.fireflySpawn && m_firefly == null)
        {
            spawnFirefly();
        }

        if (m_gameState.bubbleGumShield)
        {
            createBubbleGumShield();
        }
    }

    /// <summary>
    /// Coroutine that plays "run" and moves toward the door at the unscaled SPEED each frame. Once
    /// it is within 0.1, it snaps onto the door position. It leaves m_forceAnimation set, and
    /// setupForRoomEntrance clears it.
    /// </summary>
    public IEnumerator playWalkThroughDoorAnimation(Vector2 m_doorPosition)
    {
        m_forceAnimation = true;
        m_animator.Play("run");
        float dist = Mathf.Infinity;
        while (dist > 0.1f)
        {
            position = Vector2.MoveTowards(position, m_doorPosition, SPEED * UnityEngine.Time.deltaTime);
            dist = Vector2.Distance(position, m_doorPosition);
            yield return null;
        }

        position = m_doorPosition;
    }

    public void playSugarBombExplosion()
    {
        // Shows the explosion effect until its "explode" clip ends, then spawns a bomb at floor
        // height under the character.
        Utils.setActive(m_sugarBombExplosionEffect, true);

        m_sugarBombExplosionEffect.PlayWithCallBack("explode", () => { Utils.setActive(m_sugarBombExplosionEffect, false); });
        Bomb bomb = m_gameController.currentRoom.spawnUsingPrefabName<Bomb>("SugarBomb", true);
        bomb.position = new Vector2(position.x, m_gameController.currentRoom.getFloorYPos(getFloor()));
    }

    public void playCandyBurstExplosion()
    {
        Utils.setActive(m_candyPulseExplosionEffect, true);
        m_candyPulseExplosionEffect.PlayWithCallBack("explode", () =>
        {
            Utils.setActive(m_candyPulseExplosionEffect, false);
        });
        // Fires four projectiles from the pivot at speed 2, going up, right, down and left.
        Bullet bullet = m_gameController.currentRoom.spawnUsingPrefabName<Bullet>("CandyBurstProjectile", true);
        bullet.position = m_pivot.position;
        bullet.shootDefault(2f, Vector2.up, false, false);
        bullet = m_gameController.currentRoom.spawnUsingPrefabName<Bullet>("CandyBurstProjectile", true);
        bullet.position = m_pivot.position;
        bullet.shootDefault(2f, Vector2.right, false, false);
        bullet = m_gameController.currentRoom.spawnUsingPrefabName<Bullet>("CandyBurstProjectile", true);
        bullet.position = m_pivot.position;
        bullet.shootDefault(2f, Vector2.down, false, false);
        bullet = m_gameController.currentRoom.spawnUsingPrefabName<Bullet>("CandyBurstProjectile", true);
        bullet.position = m_pivot.position;
        bullet.shootDefault(2f, Vector2.left, false, false);
    }

    public void changeFlashlight(string p_flashlightId)
    {
        // Destroys the current flashlight before instantiating the prefab for p_flashlightId as a
        // child at zero local offset and unit scale.
        if (m_flashlight != null)
        {
            m_flashlight.destroy();
        }

        GDEFlashlightData data = new GDEFlashlightData(p_flashlightId);
        GameObject instance = GameObject.Instantiate(data.prefab);
        var instanceTransform = instance.transform;
        instanceTransform.SetParent(transform);
        instanceTransform.localPosition = Vector2.zero;
        instanceTransform.localScale = Vector3.one;
        m_flashlight = instance.GetComponent<FlashlightEntity>();
        m_flashlight.initialize();
        m_flashlight.applyFlashlight(data);
        // Gives the new flashlight the player's current sorting order.
        m_flashlight.setSortingOrder(sortingOrder);
    }

    public void upgradeFlashlight()
    {
        GDEFlashlightData data = m_flashlight.flashlightData;
        FlashlightState state = m_flashlight.flashlightState;
        int upgradeState = m_flashlight.upgradeLevel;
        // Upgrades by one level only while below the state's upgrade count. With 2 upgrades, level
        // 1 becomes 2, and at level 2 the method returns without changes.
        if (upgradeState < state.upgrades)
        {
            upgradeState++;
        }
        else
        {
            return;
        }

        if (m_flashlight != null)
        {
            m_flashlight.destroy();
        }

        GameObject instance = GameObject.Instantiate(data.prefab);
        var instanceTransform = instance.transform;
        instanceTransform.SetParent(transform);
        instanceTransform.localPosition = Vector2.zero;
        // Copies the renderer's scale so the rebuilt flashlight keeps the current facing.
        instanceTransform.localScale = m_renderer.transform.localScale;
        m_flashlight = instance.GetComponent<FlashlightEntity>();
        m_flashlight.initialize();
        m_flashlight.applyFlashlight(data, upgradeState);
    }

    public IEnumerator playAnimationsBeforeRoomStarts()
    {
        // Spawns Olly and waits one second. Without ollySpawn, the coroutine ends at once.
        if (m_gameController.gameState.ollySpawn)
        {
            spawnOlly();
            yield return new WaitForSeconds(1f);
        }
    }

    public void spawnShockWaves()
    {
        Bullet bullet = m_gameController.currentRoom.spawnProjectile<Bullet>(m_molliShockwave.gameObject, true);
        // Two shockwaves start 0.25 to each side at floor height and travel left and right at
        // speed 4.
        bullet.position = new Vector2(position.x + .25f, m_gameController.currentRoom.getFloorYPos(getFloor()));
        bullet.shootDefault(4f, Vector2.right, true, false);
        bullet = m_gameController.currentRoom.spawnProjectile<Bullet>(m_molliShockwave.gameObject, true);
        bullet.position = new Vector2(position.x - .25f, m_gameController.currentRoom.getFloorYPos(getFloor()));
        bullet.shootDefault(4f, Vector2.left, true, false);
    }

    public void spawnFlame()
    {
        FlambeauFlame flame = m_gameController.currentRoom.spawnProjectile<FlambeauFlame>(m_molliFlamePrefab.gameObject, true);
        // Spawns half a unit behind the facing direction and half a unit up. For a facing of 1,
        // the flame starts at x - 0.5 and moves toward -1.
        flame.position = new Vector2(position.x - facingDireciton * .5f, position.y+0.5f);
        flame.shoot(0.5f, Vector2.down, -facingDireciton);
    }

    public void spawnOlly()
    {
        if (m_olly)
        {
            m_olly.destroy();
        }

        m_olly = m_gameController.currentRoom.spawnEntity<OllyFamiliar>(m_ollyPrefab, false);
        m_olly.position = position;
        m_olly.spawn();
        m_familiars.Add(m_olly);
    }

    public void spawnGoober()
    {
        if (m_goober != null)
        {
            m_goober.destroy();
        }

        m_goober = m_gameController.currentRoom.spawnEntity<Goober>(m_gooberPrefab, false);
        // Places Goober half a unit behind the facing direction, on the floor.
        m_goober.position = new Vector2(position.x - .5f * facingDireciton, m_gameController.currentRoom.getFloorYPos(getFloor()));
        m_goober.spawn();
        m_familiars.Add(m_goober);
    }

    public void spawnBoobat()
    {
        if (m_boobat != null)
        {
            m_boobat.destroy();
        }

        m_boobat = m_gameController.currentRoom.spawnEntity<Boobat>(m_boobatPrefab, false);
        m_boobat.position = m_boobat.getPositionNextToMolli();
        // Faces the familiar toward the player: scale 1 when the player is to its right, otherwise
        // -1.
        m_boobat.scaleX = position.x > m_boobat.position.x ? 1 : -1;
        m_boobat.spawn();
        m_familiars.Add(m_boobat);
    }

    public void spawnReaper()
    {
        if (m_reaper != null)
        {
            m_reaper.destroy();
        }

        m_reaper = m_gameController.currentRoom.spawnEntity<Reaper>(m_reaperPrefab, false);
        m_reaper.position = m_reaper.getPlayerOffsetPoint();
        m_reaper.scaleX = position.x > m_reaper.position.x ? 1 : -1;
        m_reaper.spawn();
        m_familiars.Add(m_reaper);
    }

    public void spawnFirefly()
    {
        if (m_firefly != null)
        {
            m_firefly.destroy();
        }

        m_firefly = m_gameController.currentRoom.spawnEntity<FireflyFamiliar>(m_fireflyPrefab, false);
        // Only in a TreasureRoom does the firefly start next to the player. Elsewhere it starts at
        // the origin.
        if (m_gameController.currentRoom is TreasureRoom)
        {
            m_firefly.position = m_firefly.getPositionNextToMolli();
        }
        else
        {
            m_firefly.position = Vector2.zero;
        }

        m_firefly.spawn();
        m_familiars.Add(m_firefly);
    }

    public void createBubbleGumShield()
    {
        if (m_bubbleGumShield != null)
        {
            m_bubbleGumShield.destroy();
        }

        m_bubbleGumShield =
            m_gameController.currentRoom.spawnEntity<BubbleGumShield>(m_bubbleGumShieldPrefab, false);
        // Parented to the renderer's transform so that it follows the renderer's moves and facing
        // flips. It is not added to m_familiars, so the layer methods handle it separately.
        m_bubbleGumShield.transform.SetParent(m_renderer.transform);
        m_bubbleGumShield.position = m_renderer.transform.position;
        m_bubbleGumShield.scaleX = 1;
        m_bubbleGumShield.m_defense = m_gameController.gameState.bubbleGumShieldHealth;
    }
}

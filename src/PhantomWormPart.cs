/*
 * Controls one segment of a worm enemy. The owning worm passes in its health through
 * initializePart, then steers the segment by handing it waypoint paths, which play as speed-based
 * tweens on its transform. Each frame, move compares the current position with the previous one to
 * pick the facing, flip and rotation and to set four direction flags; shoot reads those flags to
 * fire at right angles to the direction of travel. Waypoint changes are passed on through
 * wayPointChangeAction. A hit marks the part dead and turns off its hitbox and damager; doDeath
 * later plays the death animation and hides the sprite.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class PhantomWormPart : EnemyEntity {

    public bool dead { get { return m_dead; } }
    /// <summary>
    /// True when no path was ever set or the tween is paused or done, so killPath makes this report
    /// finished.
    /// </summary>
    public bool pathFinished { get { return m_pathTween == null? true : !m_pathTween.IsPlaying(); }}
    /// <summary>
    /// Reads and writes the tween directly, so setPath must have run first.
    /// </summary>
    public float pathSpeedMultiplier { get { return m_pathTween.timeScale; } set { m_pathTween.timeScale = value; }}
    public bool isMovingRight { get { return m_isMovingRight; } }
    public bool isMovingLeft { get { return m_isMovingLeft; } }
    public bool isMovingUp { get { return m_isMovingUp; } }
    public bool isMovingDown { get { return m_isMovingDown; } }
    public bool shooting { get { return m_shooting; } }

    public bool m_shoots;
    public Transform m_shootPoint;
    public Projectile m_bullet;
	public SpriteAnimation m_auraEffect;
    public GameObject m_outline;
    public GameObject m_outlineInvincible;
    public float m_offset;

    protected PhantomWorm m_worm;
    protected PhantomWormPart m_lead;
    protected Tween m_pathTween;
    protected Vector2 m_lastPos;
    protected bool m_shooting;
    protected bool m_dead;
    protected bool m_isMovingRight;
    protected bool m_isMovingLeft;
    protected bool m_isMovingUp;
    protected bool m_isMovingDown;
    protected float m_currentSpeedMultiplier;
    protected Sequence m_punchSequence;
    /// <summary>
    /// Starts with an empty delegate, so OnWayPointChange can invoke it when nothing has
    /// subscribed.
    /// </summary>
    public event Action<int> wayPointChangeAction = delegate {};

	public virtual void initializePart(PhantomWorm p_worm) {
        m_dead = false;
        m_worm = p_worm;
        // Health is taken from the owning worm before initialize runs; initialize is called here
        // rather than by the caller.
        m_health = m_worm.health;
        initialize();
        m_deathSound = "GhostWorm-BodyDeath";
        // Subscribed here and removed in OnHit, so a part reacts to at most one hit per
        // initializePart.
        m_hitBox.hitEvent += OnHit;

        m_animator.Play("idle");
        setBeastiaryData(GameDataEditor.GDEItemKeys.Bestiary_phantomWorm, new GameDataEditor.GDEBestiaryData(GameDataEditor.GDEItemKeys.Bestiary_phantomWorm));
    }

    public virtual void setInvincible(bool p_invincible) {
        // A dead part keeps its hidden outlines and its disabled hitbox.
        if(m_dead) { return; }
        // Invincibility disables the hitbox and swaps the normal outline for the invincible one.
        // The aura plays only when the part becomes invincible.
        m_hitBox.active = !p_invincible;
        m_outline.SetActive(!p_invincible);
        m_outlineInvincible.SetActive(p_invincible);
        if(p_invincible) {
            playAuraEffect();
        }
    }

    public virtual void playAuraEffect() {
        AudioController.Play("GhostWorm-AuraSpawn");
        m_auraEffect.gameObject.SetActive(true);
        m_auraEffect.PlayWithCallBack("aura-spawn", () => {
            m_auraEffect.gameObject.SetActive(false);
        });
    }

    public virtual void killPath() {
        if(m_pathTween != null) {
            // Pauses rather than kills, so the tween object survives and pathSpeedMultiplier stays
            // usable.
            m_pathTween.Pause();
        }
    }

    public virtual void killPunch() {
        if(m_punchSequence != null && m_punchSequence.IsActive()) {
            // Kill(true) completes the sequence first, which snaps the sprite back to its resting
            // height before a new punch reads its position.
            m_punchSequence.Kill(true);
        }
    }

    public virtual void setPath(PhantomWormPathData p_pathData) {
        if(m_pathTween != null && m_pathTween.IsActive()) {
            // The old path is killed without completing, so the part is not snapped to the old
            // path's end.
            m_pathTween.Kill(false);
        }

        // SetSpeedBased makes p_pathData.speed a rate in units per second, so longer paths take
        // longer to run.
        m_pathTween = transform.DOPath(p_pathData.wayPoints.ToArray(), p_pathData.speed, PathType.Linear, PathMode.Full3D)
            .SetSpeedBased(true).SetEase(Ease.Linear)
            .OnWaypointChange(OnWayPointChange);
    }

    protected virtual void OnWayPointChange(int p_index) {
        wayPointChangeAction(p_index);
    }

    protected override void Update() {
        base.Update();
        move(Time.deltaTime);
    }

    public void punch () {
        killPunch();
        m_punchSequence = DOTween.Sequence();
        // Only the renderer moves: it rises 0.0625 over 0.12 s, holds for 0.12 s, then drops back
        // over 0.24 s with an overshooting ease.
        float start = m_renderer.transform.localPosition.y;
        float end = m_renderer.transform.localPosition.y + 0.0625f;
        m_punchSequence.Append(m_renderer.transform.DOLocalMoveY(end, 0.12f).SetEase(Ease.Linear))
            .AppendInterval(0.12f)
            .Append(m_renderer.transform.DOLocalMoveY(start, 0.12f * 2).SetEase(Ease.OutBack));
    }

    public virtual void move(float p_delta) {
        // With no movement since the last call, the flags and facing stay as they were.
        if(m_lastPos.Equals(position)) { return; }

        m_isMovingRight = false;
        m_isMovingLeft = false;
        m_isMovingUp = false;
        m_isMovingDown = false;

        float xVelocity = position.x - m_lastPos.x;
        float yVelocity = position.y - m_lastPos.y;
        // When moving sideways, the sprite is flipped vertically if the player is below it.
        bool isPlayerLower = m_player.position.y < position.y;

        // Horizontal movement wins, so a diagonal step sets only the right or left flag.
        if(xVelocity > 0) {
            scaleX = -1;
            scaleY = isPlayerLower ? -1 : 1;
            rotation = 0;
            m_isMovingRight = true;
        }
        else if(xVelocity < 0) {
            scaleX = 1;
            scaleY = isPlayerLower ? -1 : 1;
            rotation = 0;
            m_isMovingLeft = true;
        }
        else if(yVelocity > 0) {
            // The rotation depends on which side of x = 0 the part is on, and up and down differ
            // only in scaleX. For example, moving up at x = 2 gives scaleX -1 and rotation 90,
            // while moving down at the same x gives scaleX 1.
            scaleX = position.x > 0 ? -1 : 1;
            scaleY = 1;
            rotation = position.x > 0 ? 90 : 270;
            m_isMovingUp = true;
        }
        else if(yVelocity < 0) {
            scaleX = position.x > 0 ? 1 : -1;
            scaleY = 1;
            rotation = position.x > 0 ? 90 : 270;
            m_isMovingDown = true;
        }

        m_lastPos = position;
    }

    public void OnHit(Entity p_attacker) {
        if(m_dead) { return; }
        // Unsubscribing plus the m_dead check make later hits do nothing. The part stays in the
        // scene until doDeath is called.
        m_hitBox.hitEvent -= OnHit;

        m_dead = true;
        m_animator.Play("damaged");
        AudioController.Play(m_deathSound);
        m_damager.active = false;
        m_hitBox.active = false;
        // Uses Unity's object truth test before hiding both outlines.
        if(m_outline) {
            m_outline.SetActive(false);
            m_outlineInvincible.SetActive(false);
        }
    }

    public void doDeath() {
        m_animator.PlayWithCallBack("death", () => {
            // Only the renderer is switched off; the GameObject stays active.
            m_renderer.enabled = false;
        });
    }

    public virtual void shoot() {
        if(m_shoots && !m_dead) {
            m_shooting = true;
            m_animator.PlayWithOnKeyFrameEvent("shoot", delegate(int frame) {
                // Frame 10 fires and frame 12 ends the shot and returns to idle; both steps are
                // skipped once the part is dead.
                if(!m_dead && frame == 10) {
                    AudioController.Play("GhostWorm-Shoot");

                    Vector2 dir = Vector2.zero;
                    // Fires at right angles to the travel direction: toward the player's side when
                    // moving vertically, and toward the player's height otherwise, including when
                    // no direction flag is set.
                    if(m_isMovingUp || isMovingDown) {
                        dir = m_player.position.x > position.x ? Vector2.right : Vector2.left; 
                    } else {
                        dir = m_player.position.y > position.y ? Vector2.up : Vector2.down;
                    }

                    Room room = m_gameController.currentRoom;
                    Projectile projectile = room.spawnProjectile<Projectile>(m_bullet.gameObject, true);
                    projectile.position = m_shootPoint.position;
                    projectile.shootDefault(1.5f, dir, false, false);
                } else if(!m_dead && frame == 12) {
                    m_shooting = false;
                    m_animator.Play("idle");
                }
            });
        }
    }

    /// <summary>
    /// Overridden to do nothing, so segments get no shadow.
    /// </summary>
    protected override void createShadow() {}
}

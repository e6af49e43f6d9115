/*
 * Runs a bomb that plays a spawn animation and then either explodes at once or counts down,
 * speeding up its animation as time runs out. It explodes early if the player comes within 0.5
 * units. The explosion hides the bomb sprite and shows a separate explosion animation that deals
 * damage only until keyframe 4, and the bomb is destroyed at keyframe 9.
 */
using UnityEngine;

public class PumpkinBomb : EnemyEntity
{
    public const float TIME_UNTIL_EXPLOSION = 5f;

    public SpriteAnimation m_explosion;
    public bool m_explodeAfterSpawn;
    public float m_explosionTime;

    private float m_explosionTimer;
    private bool m_countDown;
    private bool m_exploded;

    public override void initialize()
    {
        base.initialize();

        m_exploded = false;
        m_countDown = false;
        // initialize resets the fuse to 5 and clears m_explodeAfterSpawn, so values set before
        // initialize do not survive it.
        m_explosionTime = TIME_UNTIL_EXPLOSION;
        m_explosionTimer = 0f;
        m_explodeAfterSpawn = false;
        m_damager.active = false;

        m_explosion.gameObject.SetActive(false);
        m_renderer.gameObject.SetActive(true);

        m_animator.PlayWithCallBack("spawn", onSpawned);
    }

    public override void applyMeta(string p_meta)
    {
        base.applyMeta(p_meta);

        float l_tempMeta;

        // A meta string that parses as a float replaces the fuse length; anything else keeps the
        // current value.
        if (!string.IsNullOrEmpty(m_meta) && float.TryParse(m_meta, out l_tempMeta))
        {
            m_explosionTime = l_tempMeta;
        }
    }

    private void onSpawned()
    {
        if (m_explodeAfterSpawn)
        {
            explode();
            return;
        }

        m_countDown = true;
        m_explosionTimer = 0f;
        m_animator.Play("idle");
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        if (m_countDown)
        {
            if (Vector2.Distance(m_player.position, position) <= 0.5f)
            {
                explode();
                return;
            }

            m_explosionTimer += p_deltaTime;

            // With a 5 second fuse, the animation runs at double speed from 2.5 s and at four
            // times speed from 3.75 s, and the bomb explodes at 5 s.
            if (m_explosionTimer >= m_explosionTime * 0.5f)
            {
                m_animator.speedRatio = 2f;
            }

            if (m_explosionTimer >= m_explosionTime * 0.75f)
            {
                m_animator.speedRatio = 4f;
            }

            if (m_explosionTimer >= m_explosionTime)
            {
                explode();
            }
        }
    }

    public void explode()
    {
        m_exploded = true;
        // Clearing m_countDown keeps update from calling explode again while the explosion
        // animation plays.
        m_countDown = false;
        m_animator.PlayWithCallBack("explosion", onExplode);
    }

    private void onExplode()
    {
        AudioController.Play("PumpkinBomb");

        m_renderer.gameObject.SetActive(false);

        m_damager.active = true;
        m_explosion.gameObject.SetActive(true);

        m_effectsController.ScreenShake(2f);

        m_explosion.PlayWithOnKeyFrameEvent("explode", (int frame) =>
        {
            // Frame 4 ends the damage window, and frame 9 removes the bomb.
            if (frame == 4)
            {
                m_damager.active = false;
            }

            if (frame == 9)
            {
                preDestroy();
                destroy();
            }
        });
    }
}

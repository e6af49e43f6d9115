/*
 * Boxes in an area with a horizontal vine and a vertical vine, moves Jack to a bomb formation on
 * his current side and spawns pumpkin bombs along it. Control runs through callbacks: the head's
 * "damaged" animation ends in onDespawn, which places Jack at the formation's first child and
 * plays spawn. onSpawn then plays "summon-bombs", where key frame 3 starts bomb spawning and key
 * frame 38 retracts the vines and removes invincibility. update spawns bombs on a timer, waits 5
 * s, explodes them and returns to the vine attack. OnPause and OnUnPause freeze and resume the
 * vine animators and move tweens.
 */
using DG.Tweening;
using UnityEngine;

public class JackOMageMoveToCornerAndSpawnBombsState : JackOMageBossState
{
    public JackOMageMoveToCornerAndSpawnBombsState(BossEntity p_boss) : base(p_boss)
    {
    }

    const float PUMPKIN_SPAWN_DELAY = 0.06f;
    const float MIN_DISTANCE_MOLLI_FOR_BOXING = 1.25f;
    private Vine m_horzVine;
    private Vine m_vertVine;
    private float m_horzExitX;
    /// <summary>
    /// Child 0 gives Jack's position; bombs spawn at children 1 to childCount - 1.
    /// </summary>
    private Transform m_bombFormation;
    private bool m_summonBombs;
    private float m_currentBombSpawnTimer;
    private int m_bombSummonCount;
    private int m_currentBombCount;
    /// <summary>
    /// Becomes true once every bomb has spawned, and starts the 5-second countdown.
    /// </summary>
    private bool m_tickCounter;
    private float m_waitTime;
    private float m_waitTimer;
    /// <summary>
    /// Each tween field holds only the most recently started move of its vine, the entry move or
    /// the exit move, so pausing affects whichever one is current.
    /// </summary>
    private Tweener m_horzVineMove;
    private Tweener m_vertVineMove;

    public override void enter()
    {
        m_summonBombs = false;
        // pick a bomb formation on the side the boss is on
        m_bombFormation = m_jack.position.x > 0 ? m_jack.m_pumpkinBombFormations.getRandomRight() : m_jack.m_pumpkinBombFormations.getRandomLeft();

        m_jack.m_headHitBox.active = false;
        m_jack.m_head.PlayWithCallBack("damaged", onDespawn);

        m_tickCounter = false;
        m_waitTime = 5f;
        m_waitTimer = 0f;

        m_jack.setInvincible(true);

        boxMolli();
    }

    public override void update(float p_delta)
    {
        if (m_tickCounter)
        {
            m_waitTimer += p_delta;
            if (m_waitTimer >= m_waitTime)
            {
                m_jack.setInvincible(true);
                m_jack.explodeBombs();
                m_jack.changeState(JackOMage.State.VINE_ATTACK);
            }
        }

        if (m_summonBombs)
        {
            m_currentBombSpawnTimer += p_delta;
            if (m_currentBombSpawnTimer >= PUMPKIN_SPAWN_DELAY)
            {
                m_currentBombSpawnTimer = 0f;
                // The timer resets after each spawn, so at most one bomb appears per frame; at 60
                // fps, about 0.0167 s per frame, a bomb appears roughly every 4 frames.
                m_jack.spawnPumpkinBomb(m_bombFormation.GetChild(m_currentBombCount).position);
                m_currentBombCount++;
            }

            // Checked in the same frame as the spawn; with a formation of only one child,
            // summonBombs sets the count to 1 and the target to 1, so no bomb spawns and the
            // countdown begins at once.
            if (m_currentBombCount >= m_bombSummonCount)
            {
                m_tickCounter = true;
                m_summonBombs = false;
            }
        }
    }

    private void onDespawn()
    {
        m_jack.m_head.gameObject.SetActive(false);
        m_jack.animator.gameObject.SetActive(true);
        
        m_jack.position = m_bombFormation.GetChild(0).position;
        // Faces by side: scaleX 1 when he stands right of centre, -1 otherwise.
        m_jack.scaleX = m_jack.position.x > 0 ? 1 : -1;

        m_jack.animator.PlayWithCallBack("spawn", onSpawn);
    }

    private void onSpawn() 
    {
        m_jack.animator.PlayWithOnKeyFrameEvent("summon-bombs", delegate (int frame)
        {
            if (frame == 3)
            {
                summonBombs();
            }

            if (frame == 38)
            {
                AudioController.Play("Jack-SpecialLaugh");
                m_jack.animator.Play("laugh-loop");
                retractVines();
            }
        });
    }

    void summonBombs() 
    {
        m_summonBombs = true;
        m_currentBombCount = 1;
        // The timer starts at the delay so the first bomb, at child 1, spawns on the very next
        // update.
        m_currentBombSpawnTimer = PUMPKIN_SPAWN_DELAY;
        m_bombSummonCount = m_bombFormation.childCount;
    }

    private void retractVines()
    {
        m_jack.setInvincible(false);

        // Unity's object test, which is false when the vine is null or destroyed.
        if (m_horzVine)
        {
            // The last two children of the horizontal vine, hidden when it spawned, are shown
            // again as it exits.
            m_horzVine.transform.GetChild(m_horzVine.transform.childCount-1).gameObject.SetActive(true);
            m_horzVine.transform.GetChild(m_horzVine.transform.childCount-2).gameObject.SetActive(true);
            m_horzVineMove = m_horzVine.transform.DOMove(new Vector2(m_horzExitX, m_horzVine.position.y), 0.25f);
            m_horzVine.playExitEffect(new Vector2(m_horzExitX, m_horzVine.position.y), -m_horzVine.scaleX);
        }
        if (m_vertVine)
        {
            m_vertVineMove = m_vertVine.transform.DOMove(new Vector2(0, -4.5f), 0.25f);
            m_vertVine.playExitEffect(new Vector2(0, -4.5f), 1);
        }
    }

    void boxMolli() {
        spawnHorizontalVine();
        spawnVerticalVine();
    }

    void spawnHorizontalVine() {
        m_horzVine = m_gameController.currentRoom.spawnEntity<Vine>(m_jack.m_vineHorzPrefab, false);

        Room gameRoom = m_gameController.currentRoom;
        // The horizontal vine sits at the floor above Jack's current floor.
        int yPosFromFloorIndex = m_jack.getFloor() + 1;

        // The vine enters from Jack's side and crosses the room: with Jack at x > 0 it starts at
        // 2.5 and moves to -2.5 in 0.25 s, then retracts back to 2.5.
        float sideTargetX = m_jack.position.x > 0 ? -2.5f : 2.5f;
        m_horzExitX = m_jack.position.x > 0 ? 2.5f : -2.5f;
        float yPosition = gameRoom.getFloorYPos(yPosFromFloorIndex);

        m_horzVine.scaleX = m_horzExitX > 0 ? 1 : -1;

        m_horzVine.position = new Vector2(m_horzExitX, yPosition);
        m_horzVine.spawnParticles();
        // Sorting orders 8 and 9 draw the vertical vine above the horizontal one.
        m_horzVine.spriteRenderer.sortingOrder = 8;

        m_horzVine.transform.GetChild(m_horzVine.transform.childCount-1).gameObject.SetActive(false);
        m_horzVine.transform.GetChild(m_horzVine.transform.childCount-2).gameObject.SetActive(false);

        m_horzVineMove = m_horzVine.transform.DOMove(new Vector2(sideTargetX, yPosition), 0.25f).SetEase(Ease.OutBack);
    }

    void spawnVerticalVine() {
        m_vertVine = m_gameController.currentRoom.spawnEntity<Vine>(m_jack.m_vineVertPrefab, true);
        m_vertVine.initialize();
        
        float vineTargetY = 3.5f;
        float vineX = 0f;
        // The vertical vine rises at x = 0 from y = -4.5 to 3.5, and retractVines sends it back to
        // -4.5.
        float vineInitialY = -4.5f;

        m_vertVine.position = new Vector2(vineX, vineInitialY);
        m_vertVine.spawnParticles();
        m_vertVine.spriteRenderer.sortingOrder = 9;

        m_vertVineMove = m_vertVine.transform.DOMove(new Vector2(vineX, vineTargetY), 0.25f);
    }

    public override void OnPause()
    {
        if (m_horzVine)
        {
            m_horzVine.animator.m_paused = true;
        }
        if (m_horzVineMove != null && m_horzVineMove.IsActive())
        {
            // A time scale of 0 freezes the tween where it is, and OnUnPause restores it to 1;
            // finished tweens are skipped through IsActive.
            m_horzVineMove.timeScale = 0;
        }
        if (m_vertVine)
        {
            m_vertVine.animator.m_paused = true;
        }
        if (m_vertVineMove != null && m_vertVineMove.IsActive())
        {
            m_vertVineMove.timeScale = 0;
        }
    }

    public override void OnUnPause()
    {
        if (m_horzVine)
        {
            m_horzVine.animator.m_paused = false;
        }
        if (m_horzVineMove != null && m_horzVineMove.IsActive())
        {
            m_horzVineMove.timeScale = 1;
        }
        if (m_vertVine)
        {
            m_vertVine.animator.m_paused = false;
        }
        if (m_vertVineMove != null && m_vertVineMove.IsActive())
        {
            m_vertVineMove.timeScale = 1;
        }
    }
}

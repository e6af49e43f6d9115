/// <summary>
/// The boss is dying: the room's clock stops and entities keep updating, so the boss's death state
/// can drop its key and hand play back with GAME_UPDATE. The Phantom King is the last boss: its
/// death state only removes it, and this state then shows the ending and completes the game.
/// </summary>
public class GameBossDeathState : CnCState
{
    private BossEntity m_boss;
    private bool m_lastBoss;
    private EndingCutscene m_endingCutscene;

    /// <summary>
    /// The boss's death state runs in its update, which entities only get when this is true. The
    /// room stops once the ending is showing.
    /// </summary>
    public override bool updateEntities
    {
        get { return m_endingCutscene == null; }
    }

    /// <summary>
    /// Entered from BossEntity.OnDeath, before the boss changes to its own death state.
    /// </summary>
    public override void enter()
    {
        m_boss = ((NormalRoom)m_gameController.currentRoom).boss;
        m_lastBoss = m_boss is PhantomKing;
        m_endingCutscene = null;

        // Only the rooms with a leaderboard are timed; the others have nothing to report.
        if (PlayerLeaderboardData.getLeaderboardByRoom(m_gameController.gameState.currentRoom) != null)
        {
            m_timeController.OnRoomFinished();
        }
    }

    public override void update(float p_delta)
    {
        if (!m_lastBoss)
        {
            return;
        }

        if (m_endingCutscene == null)
        {
            // The ending waits until the death state has removed the boss.
            if (m_boss == null || !m_boss.m_active)
            {
                m_endingCutscene = m_viewController.open<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE);
            }
        }
        else if (m_endingCutscene.finished)
        {
            m_viewController.close(ViewDefinition.ENDING_CUTSCENE);
            m_stateController.changeState(StateDefinition.GAME_COMPLETE);
        }
    }

    public override void exit()
    {
        m_boss = null;
        m_endingCutscene = null;
    }
}

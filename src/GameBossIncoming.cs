/// <summary>
/// The boss has been spawned and plays its intro while the rest of the room waits: entities do not
/// update, and the HUD swaps the ghost chain for the boss's health. Play resumes once the boss says
/// its intro is finished.
/// </summary>
public class GameBossIncoming : CnCState
{
    private BossEntity m_boss;

    public override void enter()
    {
        // NormalRoom.spawnBoss sets its boss before it changes to this state.
        m_boss = ((NormalRoom)m_gameController.currentRoom).boss;
    }

    public override void update(float p_delta)
    {
        // Every boss's intro sets finishedIntro as its last step, just before its first attack.
        if (m_boss.finishedIntro)
        {
            m_stateController.changeState(StateDefinition.GAME_UPDATE);
        }
    }

    public override void exit()
    {
        m_boss = null;
    }
}

/// <summary>
/// Runs the boss's death sequence. enter hides the head, shuts off hitbox, damager, shadow and heat
/// effect, detonates bombs and plays the death animation, whose callback spawns the key. update
/// does nothing until that callback sets m_startKeyUpdate. It then counts down m_duration before
/// launching the key jump and opening the door. After m_keyJumpDuration it ends the boss and
/// returns the game to GAME_UPDATE.
/// </summary>
public class JackOMageDeathState : JackOMageBossState {
  private Key m_key;
  private float m_duration;
  private float m_timer;
  private float m_keyJumpDuration;
  private float m_keyJumpTimer;
  private bool m_keyIsJumping;

  private bool m_startKeyUpdate;

  public JackOMageDeathState(BossEntity p_boss) : base(p_boss) {

  }

  public override void enter() {
    if (Utils.isActive(m_jack.m_head)) {
      m_jack.m_head.gameObject.SetActive(false);
    }
    // The death animation plays on the animator's object, so it is switched back on if it was
    // hidden.
    if (!Utils.isActive(m_jack.animator)) {
      m_jack.animator.gameObject.SetActive(true);
    }

    m_duration = 1.0f;
    m_keyJumpDuration = 4.0f;
    m_keyJumpTimer = 0.0f;
    m_keyIsJumping = false;

    m_timer = m_duration;
    m_startKeyUpdate = false;
    m_effectsController.ScreenFlash();
    m_effectsController.ScreenTremble();
    m_effectsController.heat.enabled = false;
    m_jack.hitBox.active = false;
    m_jack.damager.active = false;
    m_jack.shadow.gameObject.SetActive(false);
    m_jack.explodeBombs();
    AudioController.Play("JackDeath");
    m_jack.animator.PlayWithCallBack("death", () => {
      m_key = m_gameController.currentRoom.spawnEntity<Key>(m_jack.keyPrefab, false);
      m_key.initialize();
      m_key.position = m_jack.keySpawnPosition;
      m_startKeyUpdate = true;
      AudioController.Play("Key_Spawn");
    });
  }

  public override void update(float p_delta) {
    if (m_startKeyUpdate) {
      m_timer -= p_delta;
      if (m_timer <= 0.0f && !m_keyIsJumping) {
        m_keyIsJumping = true;
        m_keyJumpTimer = m_keyJumpDuration;
        m_key.jumpToPosition(m_keyJumpDuration);
        m_gameController.makeDoorAvailable();
      }
      if (m_keyIsJumping) {
        m_keyJumpTimer -= p_delta;
        if (m_keyJumpTimer <= 0.0f) {
          m_jack.OnDeathEnd();
          m_stateController.changeState(StateDefinition.GAME_UPDATE);
          m_jack.destroy();

        }
      }
    }
  }
}

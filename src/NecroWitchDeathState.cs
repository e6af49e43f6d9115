/// <summary>
/// Runs the witch's death. enter disables hitbox, damager, shadow and heat effect, plays the death
/// animation whose callback spawns the key, and kills each still-active conjured entity. Once the
/// key exists, update waits m_duration, then launches the key jump and opens the door. After
/// m_keyJumpDuration it ends the boss, returns to GAME_UPDATE and destroys the witch.
/// </summary>
public class NecroWitchDeathState : NecroWitchState {
  private Key m_key;
  private float m_duration;
  private float m_timer;
  private float m_keyJumpDuration;
  private float m_keyJumpTimer;
  private bool m_keyIsJumping;
  private bool m_startKeyUpdate;

  public NecroWitchDeathState(BossEntity p_boss) : base(p_boss) {

  }

  public override void enter() {
    m_duration = 1.0f;
    m_keyJumpDuration = 4.0f;
    m_keyJumpTimer = 0.0f;
    m_keyIsJumping = false;
    m_timer = m_duration;
    m_startKeyUpdate = false;
    m_effectsController.ScreenFlash();
    m_effectsController.ScreenTremble();
    m_effectsController.heat.enabled = false;
    m_witch.hitBox.active = false;
    m_witch.damager.active = false;
    m_witch.shadow.gameObject.SetActive(false);
    AudioController.Play("NecroWitch-Death");
    m_witch.animator.PlayWithCallBack("death", () => {
      m_key = m_gameController.currentRoom.spawnEntity<Key>(m_witch.keyPrefab, false);
      m_key.initialize();
      m_key.position = m_witch.keySpawnPosition;
      m_startKeyUpdate = true;
      AudioController.Play("Key_Spawn");
    });
    // Entities already inactive are skipped; the rest are killed through OnDeath(null) right after
    // the death animation starts, before the key callback.
    for (int i = 0; i < m_witch.m_conjuredEntities.Count; i++) {
      if (m_witch.m_conjuredEntities[i].m_active) {
        m_witch.m_conjuredEntities[i].OnDeath(null);
      }
    }
  }

  public override void update(float p_delta) {
    if (m_startKeyUpdate) {
      m_timer -= p_delta;
      // !m_keyIsJumping makes the jump and door opening happen once, since m_timer keeps falling
      // below zero.
      if (m_timer <= 0.0f && !m_keyIsJumping) {
        m_keyIsJumping = true;
        m_keyJumpTimer = m_keyJumpDuration;
        m_key.jumpToPosition(m_keyJumpDuration);
        m_gameController.makeDoorAvailable();
      }
      if (m_keyIsJumping) {
        m_keyJumpTimer -= p_delta;
        if (m_keyJumpTimer <= 0.0f) {
          m_witch.OnDeathEnd();
          m_stateController.changeState(StateDefinition.GAME_UPDATE);
          m_witch.destroy();
        }
      }
    }
  }
}

/*
 * Conjures a wave of necro wisps, each aimed at a different floor segment, then moves to
 * CONTROLLING_UNDEAD. enter sets the wisp count and speed by health band and resets the witch's
 * conjured-entity list. It also gathers every floor segment of the room into a shuffled list.
 * update spawns one wisp every CONJURE_DELAY seconds at a random conjure spawn point, and leaves
 * DELAY_TO_NEXT_STATE seconds after the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class NecroWitchConjuringUndeadSpiritsState : NecroWitchState {
  public const float CONJURE_DELAY = 0.5f;
  public const float DELAY_TO_NEXT_STATE = 2.0f;
  private float m_timer;
  private int m_curr;
  private int m_totalWispsToConjure;
  private float m_necroWispSpeed;
  private List<FloorSegmentEntity> m_floorSegments;

  public int[] m_conjureCounts = { 6, 10, 14 };
  public float[] m_necroWispSpeeds = { 3, 4, 6 };

  public NecroWitchConjuringUndeadSpiritsState(BossEntity p_boss) : base(p_boss) {

  }

  public override void enter() {
    base.enter();
    m_witch.damager.active = false;
    m_curr = 0;
    m_witch.m_conjuredEntities = new List<Entity>();
    // Under 25% health gives 14 wisps at speed 6, under 50% gives 10 at speed 4, otherwise 6 at
    // speed 3.
    if (m_witch.health.currentHealth < m_witch.health.maxHealth * 0.25f) {
      m_totalWispsToConjure = m_conjureCounts[2];
      m_necroWispSpeed = m_necroWispSpeeds[2];
    } else if (m_witch.health.currentHealth < m_witch.health.maxHealth * 0.50f) {
      m_totalWispsToConjure = m_conjureCounts[1];
      m_necroWispSpeed = m_necroWispSpeeds[1];
    } else {
      m_totalWispsToConjure = m_conjureCounts[0];
      m_necroWispSpeed = m_necroWispSpeeds[0];
    }
    m_timer = 0.0f;

    m_floorSegments = new List<FloorSegmentEntity>();
    for (int i = 0; i < m_gameController.currentRoom.m_floors.Count; i++) {
      for (int j = 0; j < m_gameController.currentRoom.m_floors[i].floors.Length; j++) {
        m_floorSegments.Add(m_gameController.currentRoom.m_floors[i].floors[j]);
      }
    }
    Utils.Shuffle(m_floorSegments);

    m_witch.animator.Play("conjuring");
  }

  public override void update(float p_delta) {
    base.update(p_delta);
    m_timer += p_delta;

    if (m_timer >= CONJURE_DELAY && m_curr < m_totalWispsToConjure) {
      m_timer = 0.0f;

      // m_curr indexes the shuffled list, so each wisp gets a different segment; the room needs at
      // least m_totalWispsToConjure segments.
      FloorSegmentEntity floorSegment = m_floorSegments[m_curr];

      NecroWisp necroWisp = m_gameController.currentRoom.spawnEntity<NecroWisp>(m_witch.m_necroWispKey, false);
      necroWisp.position = m_witch.m_conjureSpawnPoints[UnityEngine.Random.Range(0, m_witch.m_conjureSpawnPoints.Count)].position;
      necroWisp.setTarget(m_necroWispSpeed, floorSegment);
      necroWisp.setNecroWitch(m_witch);
      m_curr++;
    }

    // m_timer is zeroed at each spawn, so this waits 2 s after the final wisp: 6 wisps spawn at
    // 0.5 to 3.0 s, and the state leaves at about 5 s.
    if (m_curr >= m_totalWispsToConjure && m_timer >= DELAY_TO_NEXT_STATE) {
      m_witch.changeState(NecroWitch.State.CONTROLLING_UNDEAD);
    }
  }
}

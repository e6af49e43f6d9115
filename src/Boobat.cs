/*
 * Drives a familiar whose strength depends on the player's wing charm level. initialize reads that
 * level to set its move and attack speeds, then registers one state object per State value; spawn
 * and despawn switch into the first and last of them. At any level other than 1 or 2 it also
 * pre-spawns a hidden grid of flame pillars, four floor rows of nine each. An attack calls
 * attackStart once and then updateFirePillars every frame, which reveals pillars one at a time
 * along a floor in the attack direction. despawn releases that grid before the despawn state runs.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Boobat : Familiar {

    public const float MOLLI_OFFSET_X = 0.5f;
    public const float MOLLI_OFFSET_Y = 0.25f;
    /// <summary>
    /// Pillars per floor row; with 0.5 spacing from x = -2 they span x = -2 to x = 2.
    /// </summary>
    public const int FIRE_PILLAR_ROW_COUNT = 9;

    public enum State {
        SPAWN,
        FOLLOW_MOLLI,
        MOVE_TO_FLOOR,
        ATTACK,
        DESPAWN
    }

    public int level { get { return m_level; } }
    public float moveToAttackPositionSpeed { get { return m_moveToAttackPositionSpeed; } }
    public float attackSpeed { get { return m_attackSpeed; } }
    /// <summary>
    /// Treated as a sign and a step: updateFirePillars walks right for positive values, left
    /// otherwise, and adds this value to the pillar index each step.
    /// </summary>
    public int currAttackSide { get { return m_currAttackSide; } set { m_currAttackSide = value; } }
    public bool layFirePillars { get { return m_layFirePillars; } }

    public Transform m_hitEffect;
    
    private int m_level;
    private float m_moveToAttackPositionSpeed;
    private float m_attackSpeed;
    private int m_currAttackSide;
    private bool m_layFirePillars;
    private float m_firePillarActivationDelay;
    private float m_firePillarTimer;
    private int m_currentFirePillar;
    /// <summary>
    /// Indexed [floor][column]. It stays null at levels 1 and 2, and despawn relies on that null.
    /// </summary>
    private List<List<FlamePillar>> m_flamePillars;

    public override void initialize() {
        base.initialize();
        m_active = true;
        // The damager starts off, so the familiar deals no damage until it is enabled elsewhere.
        m_damager.active = false;

        m_animator.mode = SpriteAnimationTimeMode.TIMESCALEINDEPENDENT;

        // Level settings are read once here, so a later change to the charm level is not seen
        // until the next initialize.
        configureLevelProperties();

        m_states.Add(State.SPAWN, new BoobatSpawnState(this));
        m_states.Add(State.FOLLOW_MOLLI, new BoobatFollowMolliState(this));
        m_states.Add(State.MOVE_TO_FLOOR, new BoobatMoveToFloorState(this));
        m_states.Add(State.ATTACK, new BoobatAttackState(this));
        m_states.Add(State.DESPAWN, new BoobatDespawnState(this));
    }

    protected void configureLevelProperties() {
        CharmState state = m_dataController.playerData.charmData.getCharmState(GameDataEditor.GDEItemKeys.Charm_wingCharm);
        m_level = state.level;
        // Levels 1 and 2 get fixed values; any other level, including 0 or anything above 3, takes
        // the else branch with pillars enabled.
        if (state.level == 1) {
            m_moveToAttackPositionSpeed = MOLLI_OFFSET_Y;
            m_attackSpeed = 3;
            m_layFirePillars = false;
        } else if (state.level == 2) {
            m_moveToAttackPositionSpeed = 0.5f;
            m_attackSpeed = 5;
            m_layFirePillars = false;
        } else {
            m_moveToAttackPositionSpeed = 1f;
            m_attackSpeed = 5;
            // 1 / 5 * 0.5 gives 0.1 seconds between pillars.
            m_firePillarActivationDelay = 1f / m_attackSpeed * 0.5f;
            m_firePillarTimer = 0;
            m_currentFirePillar = 0;
            m_layFirePillars = true;
            createFlamePillars();
        }
    }

    private void createFlamePillars() {
        m_flamePillars = new List<List<FlamePillar>>();

        float initX = -2;
        float platformYPos = 0;
        float offsetX = 0.5f;
        for (int i = 0; i < 4; i++) {
            platformYPos = m_gameController.currentRoom.getFloorYPos(i);
            List<FlamePillar> row = new List<FlamePillar>();
            for (int j = 0; j < FIRE_PILLAR_ROW_COUNT; j++) {
                // All 36 pillars are spawned up front and hidden, so an attack only switches on
                // existing objects.
                FlamePillar flamePillar = m_gameController.currentRoom.spawnUsingPrefabName<FlamePillar>("MolliFlamePillar", false);
                flamePillar.position = new Vector2(initX + offsetX * j, platformYPos);
                flamePillar.gameObject.SetActive(false);
                row.Add(flamePillar);
            }
            m_flamePillars.Add(row);
        }
    }

    public void attackStart() {
        // Starting the timer at the full delay makes the first pillar appear on the first
        // updateFirePillars call rather than one delay later.
        m_firePillarTimer = m_firePillarActivationDelay;
        m_currentFirePillar = m_currAttackSide > 0 ? 1 : 8;
    }

    public void updateFirePillars(float p_delta) {
        m_firePillarTimer += p_delta;
        if (m_firePillarTimer >= m_firePillarActivationDelay) {
            // With side +1 the walk starts at 1 and stops once the index reaches 8, laying columns
            // 1 to 7. With side -1 it starts at 8 and stops at 0, laying columns 8 down to 1.
            bool lay = m_currAttackSide > 0 ? m_currentFirePillar < 8 : m_currentFirePillar > 0;
            if (lay) {
                // The timer resets only when a pillar is laid. Past the end of the row it keeps
                // growing and nothing happens until attackStart runs again.
                m_firePillarTimer = 0;
                // getFloor is read on every step, so the row can change partway through an attack.
                FlamePillar flamePillar = m_flamePillars[getFloor()][m_currentFirePillar];
                Utils.setActive(flamePillar, true);
                flamePillar.activate();
                m_currentFirePillar += m_currAttackSide;
            }
        }
    }

    public Vector2 getPositionNextToMolli() {
        // The point sits half a unit behind the player and a quarter unit above: facing 1 at x = 4
        // gives x = 3.5.
        float xPos = m_player.position.x - MOLLI_OFFSET_X * m_player.facingDireciton;
        float yPos = m_player.position.y + MOLLI_OFFSET_Y;
        return new Vector2(xPos, yPos);
    }

    public override void OnDidDamage(HitBox p_hitBox) {
        // The hit effect is spawned at the struck hitbox's position with no rotation.
        Object.Instantiate(m_hitEffect, p_hitBox.transform.position, Quaternion.identity);
    }

    public override void spawn() {
        changeState(State.SPAWN);
    }

    public override void despawn() {
        if (m_flamePillars != null) {
            for (int i = 0; i < m_flamePillars.Count; i++) {
                for (int j = 0; j < m_flamePillars[i].Count; j++) {
                    // Pillars already burning are flagged to die after the despawn instead of
                    // being cut off. Unlit pillars that are still active are destroyed now.
                    if (m_flamePillars[i][j].activated) {
                        m_flamePillars[i][j].m_deathAfterDespawn = true;
                    } else {
                        if (m_flamePillars[i][j].m_active) {
                            m_flamePillars[i][j].destroy();
                        }
                    }

                }
            }
            // Clearing the grid makes a second despawn skip this loop.
            m_flamePillars = null;
        }

        changeState(State.DESPAWN);
    }
}

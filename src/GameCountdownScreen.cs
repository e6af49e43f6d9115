/*
 * Shows 3, 2, 1 on the label, one number per second of accumulated update deltas, with a punch on
 * each number, then switches the state to GAME_UPDATE.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class GameCountdownScreen : View {
    public TextMeshProUGUI m_textMeshPro;

    private int m_time;
    private float m_countdownTimer;

    public override void open() {
        m_time = 3;
        m_countdownTimer = 1f;
        punchText();
    }

    public override void update(float p_delta) {
        m_countdownTimer -= p_delta;

        if (m_countdownTimer <= 0f) {
            m_time--;
            m_countdownTimer = 1f;

            // Example: the third elapsed second takes m_time from 1 to 0 and changes state, so 0
            // is never shown.
            if (m_time <= 0) {
                m_stateController.changeState(StateDefinition.GAME_UPDATE);
            } else {
                punchText();
            }
        }
    }

    private void punchText() {
        m_textMeshPro.text = m_time.ToString();
        m_textMeshPro.rectTransform.DOPunchScale(Vector3.up, 0.25f, 2, 1f);
    }
}

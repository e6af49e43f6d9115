/*
 * Drives a boss health bar. init binds a BossEntity, sets the slider range to 0..maxHealth and
 * starts it empty, so a later animateFill tweens the bar up to the boss's current health at a
 * fixed speed while a fill sound plays. setInvincibility swaps the name label, bar and container
 * between a normal and an invincible look, and shows or hides a lock icon that punches in scale
 * when invincibility starts. init must run before animateFill, which returns early without a boss
 * or health.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class BossHealthView : ViewComponent
{
    [SerializeField]
    private Slider m_bossHealthSlider;
    [SerializeField]
    public TextMeshProUGUI m_bossNameLabel;
    public TextMeshProUGUI m_bossNameLabelInvincible;
    public RectTransform m_lock;

    [Space]
    public Image m_bossHealthContainer;
    public Sprite m_bossHealthContainerNormal;
    public Sprite m_bossHealthContainerInvincible;

    [Space]
    public Image m_bossHealthBar;
    public Sprite m_bossHealthBarNormal;
    public Sprite m_bosshealthBarInvincible;

    private Tweener m_bossHealthTween;

    private Tweener m_lockPunch;

    private BossEntity m_boss;

    public void init(BossEntity p_boss)
    {
        m_boss = p_boss;
        // The slider works in raw health units, and starting at 0 makes the first animateFill fill
        // the bar from empty.
        m_bossHealthSlider.maxValue = m_boss.health.maxHealth;
        m_bossHealthSlider.minValue = 0;
        m_bossHealthSlider.value = 0;

		m_bossNameLabel.text = m_boss.bossName.ToUpper();
        m_bossNameLabelInvincible.text = m_boss.bossName.ToUpper();

		setInvincibility(false);
    }

    public void animateFill()
    {
        // Kill(true) completes the running tween first, so the slider snaps to the old target and
        // its OnComplete stops the fill sound before a new tween starts.
        if (m_bossHealthTween != null && m_bossHealthTween.IsActive())
        {
            m_bossHealthTween.Kill(true);
        }

        if (m_boss == null || m_boss.health == null)
        {
            return;
        }

        // The fill sound only starts when the bar will rise; a drop still tweens, but silently.
        if (m_boss.health.currentHealth > m_bossHealthSlider.value)
        {
            AudioController.Play("BossBar_Fill", 0.25f, 0f, 0f);
        }

        // With SetSpeedBased, 5.0 is health units per second rather than a duration: filling from
        // 0 to 100 health takes 20 seconds.
        m_bossHealthTween = m_bossHealthSlider.
            DOValue(m_boss.health.currentHealth, 5.0f).
            SetSpeedBased().
            OnComplete(() =>
            {
                AudioController.Stop("BossBar_Fill");
            });
    }

    public void setInvincibility(bool p_invincible)
    {
        if (p_invincible)
        {
            m_bossNameLabel.color = ColorUtils.ToColor("#c91d59");
            m_bossHealthBar.sprite = m_bosshealthBarInvincible;
            m_bossHealthContainer.sprite = m_bossHealthContainerInvincible;
            m_lock.gameObject.SetActive(true);
            m_lock.localScale = Vector3.one;
            m_bossNameLabel.gameObject.SetActive(false);
            m_bossNameLabelInvincible.gameObject.SetActive(true);

            // Completing any running punch first puts the lock back at its base scale, so repeated
            // calls don't stack punches.
            if (m_lockPunch != null && m_lockPunch.IsActive())
            {
                m_lockPunch.Kill(true);
            }

            // Punches the lock by half its size over one second with two vibrations, settling back
            // at Vector3.one.
            m_lockPunch = m_lock.DOPunchScale(Vector3.one * 0.5f, 1, 2, 1f);
        }
        else
        {
            m_bossNameLabel.color = Color.white;
            m_bossHealthBar.sprite = m_bossHealthBarNormal;
            m_bossHealthContainer.sprite = m_bossHealthContainerNormal;
            m_bossNameLabel.gameObject.SetActive(true);
            m_bossNameLabelInvincible.gameObject.SetActive(false);

            if (m_lockPunch != null && m_lockPunch.IsActive())
            {
                m_lockPunch.Kill(true);
            }

            m_lock.gameObject.SetActive(false);
        }
    }
}

/*
 * Drives the in-room combo HUD: a slider that empties as the current kill streak runs out, a
 * number label, and a second slider meter that fills while the combo stays high and pays out a
 * reward when full. ReportDestroyedEntity is the input; it adds one to the combo and refills the
 * streak timer. Update drains that timer each frame, resets the combo when it reaches zero, and
 * moves the meter. OnEnterRoom must run first because it sets the drain rate, the meter range and
 * the gauge type. setGaugeType and refreshComboUI pick the active GaugeProperties, and Update
 * reads that choice to decide whether the meter runs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
#pragma warning disable 219
#pragma warning disable 168

/// <summary>
/// Inspector bundle for one gauge look: bar sprite, label text and number font. meterActive decides
/// whether Update runs the meter while this gauge is current.
/// </summary>
[System.Serializable]
public class GaugeProperties
{
    public string gaugeName;
    public Sprite gaugeBar;
    public UISpriteFont numberLabel;
    public TextMeshProUGUI gaugeLabel;

    public bool meterActive;
}

/// <summary>
/// Fill sprite and icon object for one meter type; the soul and ectoplasm icons also give the start
/// rect of their reward flow.
/// </summary>
[System.Serializable]
public class MeterProperties
{
    public Sprite meterSprite;
    public GameObject meterIcon;
}

//+++++++++++++
public class ChainGauge : ViewComponent
{
    public enum GaugeType
    {
        CHAIN = 0,
        BOMB = 1,
        PULSE = 2
    }

    public enum MeterType
    {
        HEART = 0,
        SOUL_HEART = 1,
        SOUL = 2,
        ECTOPLASM = 3
    }

    /// <summary>
    /// Combo thresholds. The first gates meter filling and the second switches the chain gauge to
    /// its golden look at 25. All four gate achievement reports, which need a longest combo
    /// strictly above the value, so a combo of exactly 10 reports nothing.
    /// </summary>
    public const int COMBO_ACHIEVEMENT_1 = 10;
    public const int COMBO_ACHIEVEMENT_2 = 25;
    public const int COMBO_ACHIEVEMENT_3 = 50;
    public const int COMBO_ACHIEVEMENT_4 = 100;

    private GaugeType m_gaugeType;
    private MeterType m_meterType;

    [Space(20)]
    public GaugeProperties m_normalChainGauge;
    public GaugeProperties m_goldenChainGauge;
    public GaugeProperties m_sugarbombGauge;
    public GaugeProperties m_candyPulseGauge;

    [Space(20)]
    public MeterProperties m_heartMeter;
    public MeterProperties m_soulHeartMeter;
    public MeterProperties m_soulMeter;
    public MeterProperties m_ectoplasmMeter;

    [Header("Gauge Components")]
    [Space(20)]
    public Slider m_gauge;
    public UISpriteText m_comboLabel;
    public Animator m_burstVFX;

    [Space(20)]
    [Header("Meter Components")]
    public Slider m_meter;

    /// <summary>
    /// Full length of a streak in GameTime.delta units; OnEnterRoom overwrites the inspector value
    /// with 1.3.
    /// </summary>
    public float m_timeUntilComboEnds = 2f;

    private GaugeProperties m_currentGauge;

    private float m_heartMeterIncreaseSpeed;
    /// <summary>
    /// Factor on the streak drain, chosen from the flashlight type; smaller values make each streak
    /// last longer.
    /// </summary>
    private float m_chainMeterSpeedPercent;

    private int m_currentComboCount;
    /// <summary>
    /// Time left in the current streak, from m_timeUntilComboEnds right after a kill down to 0,
    /// when the combo resets.
    /// </summary>
    private float m_currentStreakTime;

    //+++++++++++++
    public int currentCombo
    {
        get { return m_currentComboCount; }
    }

    //+++++++++++++
    public void OnEnterRoom()
    {
        // Resets streak, combo and meter so nothing carries over between rooms.
        gameObject.SetActive(true);

        m_gauge.value = 0f;
        m_currentStreakTime = 0f;
        m_currentComboCount = 0;
        m_timeUntilComboEnds = 1.3f;
        m_heartMeterIncreaseSpeed = 4f;

        m_meter.maxValue = 40f;
        m_meter.value = 0f;

        GameDataEditor.GDEFlashlightData fcData = new GameDataEditor.GDEFlashlightData(m_gameController.gameState.equipedFlashlight);

        // Example: with the streak at 1.3 and chainDrainMultiplier 1, BLADE empties it in 1.3
        // units of delta, LANTERN in 1.3 / 0.8 = 1.625, and any other type in about 1.44.
        switch(fcData.flashlightType)
        {
            case "BLADE":
                m_chainMeterSpeedPercent = 1f;
                break;
            case "LANTERN":
                m_chainMeterSpeedPercent = 0.8f;
                break;
            default:
                m_chainMeterSpeedPercent = 0.9f;
                break;
        }

        // Sugar bomb is checked first, so if both flags are set the bomb gauge wins.
        if(m_gameController.gameState.sugarBombGauge)
        {
            setGaugeType(GaugeType.BOMB);
        }
        else if(m_gameController.gameState.candyBurstGauge)
        {
            setGaugeType(GaugeType.PULSE);
        }
        else
        {
            setGaugeType(GaugeType.CHAIN);
        }


    }

    //+++++++++++++
    public void disable()
    {
        gameObject.SetActive(false);
    }

    //+++++++++++++
    void Update()
    {
        // Unity's overloaded bool check; returns until the controller reference exists, since
        // every step below reads its game state.
        if (!m_gameController)
        {
            return;
        }

        // Fraction of streak time left: 0.65 of 1.3 gives 0.5. It is set before the drain, so the
        // bar shows the previous frame's timer.
        m_gauge.value = m_currentStreakTime / m_timeUntilComboEnds;

        if (m_currentStreakTime > 0f)
        {
            m_currentStreakTime -= GameTime.delta * m_chainMeterSpeedPercent * m_gameController.gameState.chainDrainMultiplier;

            // Clamping at 0 keeps the timer from going negative and stops draining until the next
            // kill refills it.
            if (m_currentStreakTime <= 0f)
            {
                m_currentStreakTime = 0f;
                m_currentComboCount = 0;
                m_gauge.value = 0f;
                refreshComboUI();
            }

            // For bomb and pulse gauges the combo counts toward enemyDestroyCount; once the combo
            // reaches or passes it, the chain breaks and the matching explosion plays. Example:
            // enemyDestroyCount 20 and combo 20 give 0, which triggers.
            if(m_gaugeType == GaugeType.BOMB || m_gaugeType == GaugeType.PULSE)
            {
                if(m_gameController.gameState.enemyDestroyCount - m_currentComboCount <= 0)
                {
                    chainBreak();
                    m_burstVFX.Play("burst");
                    if(m_gaugeType == GaugeType.BOMB)
                    {
                        m_gameController.player.playSugarBombExplosion();
                    }
                    else
                    {
                        m_gameController.player.playCandyBurstExplosion();
                    }
                }
            }
        }

        // m_currentGauge is null until setGaugeType or refreshComboUI runs, and the meter only
        // moves for gauges flagged meterActive.
        if(m_currentGauge != null && m_currentGauge.meterActive)
        {
            // Below a combo of 10 the meter drains; at 10 or more it fills. A meter already at 0
            // with a low combo takes the fill branch for one frame and drains back the next.
            // Example: with fill multiplier 1 the 40 range fills in 40 / 4 = 10 units of delta.
            if (m_currentComboCount < COMBO_ACHIEVEMENT_1 && m_meter.value > 0f)
            {
                m_meter.value -= GameTime.delta * m_gameController.gameState.heartDrainMultiplier;
            }
            else
            {
                m_meter.value += GameTime.delta * m_heartMeterIncreaseSpeed * m_gameController.gameState.heartFillMultiplier;
            }

            // Resetting to 0 before paying out means one full meter gives exactly one reward.
            if (m_meter.value >= m_meter.maxValue)
            {
                m_meter.value = 0f;
                m_burstVFX.Play("burst");
                
                if(m_meterType == MeterType.HEART)
                {
                    m_gameController.spawnHeartFromHud();
                }
                else if(m_meterType == MeterType.SOUL)
                {
                    // The counter view is looked up at each payout; if none is found, the totals
                    // stay unchanged.
                    SoulCounterView soulCounterView = GameObject.FindObjectOfType<SoulCounterView>();
                    if(soulCounterView)
                    {
                        // The total is raised before the flow starts, so the flow receives the new
                        // total.
                        m_gameController.gameState.totalSoulsCollected += m_gameController.gameState.soulNumber;
                        soulCounterView.createRewardFlow(m_gameController.gameState.soulNumber, m_gameController.gameState.totalSoulsCollected, Utils.getRect(m_soulMeter.meterIcon), true);
                    }
                    else
                    {
                        Debug.LogWarning("Couldn't find Soul Counter");
                    }
                }
                else if(m_meterType == MeterType.SOUL_HEART)
                {
                    m_gameController.spawnHeartFromHud();
                }
                else if(m_meterType == MeterType.ECTOPLASM)
                {
                    // Same payout as the soul meter, using the ectoplasm counter, amount and icon.
                    EctoplasmCounterView ectoplasmCounterView = GameObject.FindObjectOfType<EctoplasmCounterView>();
                    if(ectoplasmCounterView)
                    {
                        m_gameController.gameState.totalEctoplasmCollected += m_gameController.gameState.ectoplasmNumber;
                        ectoplasmCounterView.createRewardFlow(m_gameController.gameState.ectoplasmNumber, m_gameController.gameState.totalEctoplasmCollected, Utils.getRect(m_ectoplasmMeter.meterIcon), true);
                    }
                    else
                    {
                        Debug.LogWarning("Couldn't find Ectoplasm Counter");
                    }
                }
                else
                {
                    Debug.LogWarningFormat("Meter Type: {0} has no defined behaviour", m_meterType);
                }
            }
        }
    }

    //+++++++++++++
    public void chainBreak()
    {
        // Called by the bomb and pulse trigger in Update and from outside. For the CHAIN gauge,
        // refreshComboUI then brings back the normal look because the combo is now 0.
        m_gauge.value = 0f;
        m_currentStreakTime = 0f;
        m_currentComboCount = 0;
            
        refreshComboUI();
    }

    //+++++++++++++
    public void ReportDestroyedEntity(Entity p_entity)
    {
        // Kills of the player, and any kill reported before a player exists, are ignored, so only
        // other entities extend the combo.
        if (m_gameController.player != null && p_entity != m_gameController.player)
        {
            m_currentComboCount++;
            // Each kill refills the streak to full rather than adding time.
            m_currentStreakTime = m_timeUntilComboEnds;

            GameState gameState = m_gameController.gameState;
            gameState.currentCombo = m_currentComboCount;

            // The profile and achievements are touched only when this run's best streak rises, not
            // on every kill. playerData is changed here but not saved.
            if (gameState.highestStreak < m_currentComboCount)
            {
                gameState.highestStreak = m_currentComboCount;
                DataController dataController = ApplicationController.Instance.getController<DataController>();
                PlayerData playerData = dataController.playerData;

                if (playerData.longestCombo < gameState.highestStreak)
                {
                    playerData.longestCombo = gameState.highestStreak;
                }

                // Achievements report only on mobile with game services initialized. Each reports
                // 100 percent, and the lower thresholds are reported again every time the best
                // rises.
                if (EasyMobile.GameServices.IsInitialized() && Application.isMobilePlatform)
                {
                    if (playerData.longestCombo > COMBO_ACHIEVEMENT_1)
                    {
                        EasyMobile.GameServices.ReportAchievementProgress("Combo Kid", 100d, null);
                    }
                    if (playerData.longestCombo > COMBO_ACHIEVEMENT_2)
                    {
                        EasyMobile.GameServices.ReportAchievementProgress("Combo Seeker", 100d, null);
                    }
                    if (playerData.longestCombo > COMBO_ACHIEVEMENT_3)
                    {
                        EasyMobile.GameServices.ReportAchievementProgress("Combo Pro", 100d, null);
                    }
                    if (playerData.longestCombo > COMBO_ACHIEVEMENT_4)
                    {
                        EasyMobile.GameServices.ReportAchievementProgress("Combo Master", 100d, null);
                    }
                }
            }

            refreshComboUI();
        }
    }

    //+++++++++++++
    private void refreshComboUI()
    {
        // Only the chain gauge changes look with the count. The golden look holds from 25 until a
        // reset drops the combo below it; for example, going from 24 to 25 swaps the bar sprite,
        // label and font.
        if(m_gaugeType == GaugeType.CHAIN)
        {
            if (m_currentComboCount >= COMBO_ACHIEVEMENT_2)
            {
                m_gauge.fillRect.GetComponent<Image>().sprite = m_goldenChainGauge.gaugeBar;
                Utils.setActive(m_goldenChainGauge.gaugeLabel, true);
                Utils.setActive(m_normalChainGauge.gaugeLabel, false);
                m_goldenChainGauge.gaugeLabel.text = m_goldenChainGauge.gaugeName;
                m_comboLabel.setFont(m_goldenChainGauge.numberLabel);

                m_currentGauge = m_goldenChainGauge;
            }
            else
            {
                m_gauge.fillRect.GetComponent<Image>().sprite = m_normalChainGauge.gaugeBar;
                Utils.setActive(m_goldenChainGauge.gaugeLabel, false);
                Utils.setActive(m_normalChainGauge.gaugeLabel, true);
                m_normalChainGauge.gaugeLabel.text = m_normalChainGauge.gaugeName;
                m_comboLabel.setFont(m_normalChainGauge.numberLabel);

                m_currentGauge = m_normalChainGauge;
            }

            m_comboLabel.text = m_currentComboCount.ToString();
        }
        else if( m_gaugeType == GaugeType.BOMB || m_gaugeType == GaugeType.PULSE)
        {
            // Bomb and pulse show the kills still needed: enemyDestroyCount 20 with combo 7 shows
            // 13.
            m_comboLabel.text = (m_gameController.gameState.enemyDestroyCount - m_currentComboCount).ToString();
        }
    }

    //+++++++++++++
    public void setGaugeType(GaugeType p_gaugeType)
    {
        // All four labels are hidden before the chosen one is shown, so only one label is visible
        // after this call.
        m_gaugeType = p_gaugeType;

        Utils.setActive(m_normalChainGauge.gaugeLabel, false);
        Utils.setActive(m_goldenChainGauge.gaugeLabel, false);
        Utils.setActive(m_sugarbombGauge.gaugeLabel, false);
        Utils.setActive(m_candyPulseGauge.gaugeLabel, false);

        if (m_gaugeType == GaugeType.CHAIN)
        {
            // Repeats refreshComboUI's golden rule, so switching back to CHAIN mid-streak keeps
            // the right look.
            if (m_currentComboCount >= COMBO_ACHIEVEMENT_2)
            {
                m_gauge.fillRect.GetComponent<Image>().sprite = m_goldenChainGauge.gaugeBar;
                Utils.setActive(m_goldenChainGauge.gaugeLabel, true);
                m_goldenChainGauge.gaugeLabel.text = m_goldenChainGauge.gaugeName;
                m_comboLabel.setFont(m_goldenChainGauge.numberLabel);

                m_currentGauge = m_goldenChainGauge;
            }
            else
            {
                m_gauge.fillRect.GetComponent<Image>().sprite = m_normalChainGauge.gaugeBar;
                Utils.setActive(m_normalChainGauge.gaugeLabel, true);
                m_normalChainGauge.gaugeLabel.text = m_normalChainGauge.gaugeName;
                m_comboLabel.setFont(m_normalChainGauge.numberLabel);

                m_currentGauge = m_normalChainGauge;
            }

            m_comboLabel.text = m_currentComboCount.ToString();
        }
        else if (m_gaugeType == GaugeType.BOMB)
        {
            m_gauge.fillRect.GetComponent<Image>().sprite = m_sugarbombGauge.gaugeBar;
            Utils.setActive(m_sugarbombGauge.gaugeLabel, true);
            m_sugarbombGauge.gaugeLabel.text = m_sugarbombGauge.gaugeName;
            m_comboLabel.setFont(m_sugarbombGauge.numberLabel);

            m_comboLabel.text = (m_gameController.gameState.enemyDestroyCount - m_currentComboCount).ToString();
            m_currentGauge = m_sugarbombGauge;

            // Bomb and pulse hide every meter icon, and setMeterType will not show them again
            // while this gauge type is set.
            m_heartMeter.meterIcon.SetActive(false);
            m_soulHeartMeter.meterIcon.SetActive(false);
            m_ectoplasmMeter.meterIcon.SetActive(false);
            m_soulMeter.meterIcon.SetActive(false);
        }
        else if(m_gaugeType == GaugeType.PULSE)
        {
            m_gauge.fillRect.GetComponent<Image>().sprite = m_candyPulseGauge.gaugeBar;
            Utils.setActive(m_candyPulseGauge.gaugeLabel, true);
            m_candyPulseGauge.gaugeLabel.text = m_candyPulseGauge.gaugeName;
            m_comboLabel.setFont(m_candyPulseGauge.numberLabel);

            m_comboLabel.text = (m_gameController.gameState.enemyDestroyCount - m_currentComboCount).ToString();
            m_currentGauge = m_candyPulseGauge;

            m_heartMeter.meterIcon.SetActive(false);
            m_soulHeartMeter.meterIcon.SetActive(false);
            m_ectoplasmMeter.meterIcon.SetActive(false);
            m_soulMeter.meterIcon.SetActive(false);
        }
    }

    //+++++++++++++
    public void setMeterType(ChainGauge.MeterType p_type)
    {
        // All icons are hidden first, so only the chosen one remains visible.
        m_meterType = p_type;
        m_heartMeter.meterIcon.SetActive(false);
        m_soulHeartMeter.meterIcon.SetActive(false);
        m_ectoplasmMeter.meterIcon.SetActive(false);
        m_soulMeter.meterIcon.SetActive(false);

        // Reads m_gaugeType, so setGaugeType must run before this for the early return to apply;
        // the meter type is still stored either way.
        if(m_gaugeType == GaugeType.BOMB || m_gaugeType == GaugeType.PULSE)
        {
            return;
        }

        if(m_meterType == MeterType.HEART)
        {
            m_heartMeter.meterIcon.SetActive(true);
            m_meter.fillRect.GetComponent<Image>().sprite = m_heartMeter.meterSprite;
        }
        else if(m_meterType == MeterType.SOUL_HEART)
        {
            m_soulHeartMeter.meterIcon.SetActive(true);
            m_meter.fillRect.GetComponent<Image>().sprite = m_soulHeartMeter.meterSprite;
        }
        else if(m_meterType == MeterType.SOUL)
        {
            m_soulMeter.meterIcon.SetActive(true);
            m_meter.fillRect.GetComponent<Image>().sprite = m_soulMeter.meterSprite;
        }
        else if(m_meterType == MeterType.ECTOPLASM)
        {
            m_ectoplasmMeter.meterIcon.SetActive(true);
            m_meter.fillRect.GetComponent<Image>().sprite = m_ectoplasmMeter.meterSprite;
        }
    }
}

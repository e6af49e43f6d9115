/*
 * Times a speed run with one stopwatch that runs only while the game is in an allowed state, and
 * measures each room as elapsed time minus a mark taken when the room starts. initialize must run
 * first because it creates the stopwatch and the state lists. OnRunStart zeroes the run,
 * OnRoomStart marks the room and caches the HUD label, and OnRoomFinished stops the watch and
 * reports the room time to mobile game services and to PlayFab. A successful PlayFab report then
 * also reports the full clear time when the finished room is the last one. Update starts or stops
 * the watch and rewrites the HUD text every frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using Stopwatch = System.Diagnostics.Stopwatch;
using GameDataEditor;
using TMPro;
using System.Linq;
using EasyMobile;
using PlayFab;
using PlayFab.ClientModels;

public class TimeController : CnCController {

    private TextMeshProUGUI m_timerLabel;

    private TimeSpan m_roomStartTime;
    private Stopwatch m_speedRunWatch;
    private TimeSpan m_clearTime;

    private List<StateDefinition> m_allowedStates;

    private List<StateDefinition> m_invisibleStates;

    private List<StateDefinition> m_showRoomTimeStates;

    private bool m_showRoomTime;
    private float m_displaySwitchDelay;
    private float m_displaySwitchTimer;

    public TimeSpan clearTime {
        get { return m_clearTime; }
    }

    public long clearTimeAsLong {
        get {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // iOS scores are in hundredths of a second, so 12.345 s becomes 1234; other
                // platforms send whole milliseconds, so the same time becomes 12345.
                return (long)(clearTime.TotalSeconds * 100.0);
            }
            if (Application.platform == RuntimePlatform.Android) {
                return (long)(clearTime.TotalMilliseconds);
            }
            return (long)(clearTime.TotalMilliseconds);
        }
    }

    public long roomTimeAsLong {
        get {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // Same units as clearTimeAsLong, measured from the current room's start mark.
                return (long)((m_speedRunWatch.Elapsed - m_roomStartTime).TotalSeconds * 100.0);
            }
            if (Application.platform == RuntimePlatform.Android) {
                return (long)(m_speedRunWatch.Elapsed - m_roomStartTime).TotalMilliseconds;
            }
            return (long)(m_speedRunWatch.Elapsed - m_roomStartTime).TotalMilliseconds;
        }
    }

    public bool isLastRoom {
        // The run counts as finished only in one of these two rooms.
        get { return m_gameController.gameState.currentRoom.Equals(GDEItemKeys.Room_EvilRoom) || m_gameController.gameState.currentRoom.Equals(GDEItemKeys.Room_ShudderShadeStudyCC); }
    }

    public override void initialize() {
        base.initialize();
        m_displaySwitchDelay = 2.0f;
        m_displaySwitchTimer = 0f;
        m_showRoomTime = false;

        m_speedRunWatch = new Stopwatch();

        m_allowedStates = new List<StateDefinition>();
        m_allowedStates.Add(StateDefinition.GAME_UPDATE);
        // GAME_TREASURE_THINK is also in m_invisibleStates, so time keeps running there while the
        // label is blank.
        m_allowedStates.Add(StateDefinition.GAME_TREASURE_THINK);

        m_showRoomTimeStates = new List<StateDefinition>();
        // In this state Update alternates the label between room time and total time.
        m_showRoomTimeStates.Add(StateDefinition.GAME_BOSS_DEAD);

        m_invisibleStates = new List<StateDefinition>();
        m_invisibleStates.Add(StateDefinition.GAME_TREASURE_THINK);
    }

    public void OnRunStart() {
        m_displaySwitchDelay = 2.0f;
        m_displaySwitchTimer = 0f;
        m_clearTime = TimeSpan.Zero;
        m_showRoomTime = false;
        // Reset stops and zeroes the watch; Update starts it again once an allowed state is
        // current.
        m_speedRunWatch.Reset();
    }

    public void OnRoomStart() {
        // Room time is Elapsed minus this mark, so time from earlier rooms is excluded.
        m_roomStartTime = m_speedRunWatch.Elapsed;

        GameHud hud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
        // Cached so Update can write to it; until this runs the label is null and Update skips all
        // text.
        m_timerLabel = hud.m_timerLabel;
        m_timerLabel.text = string.Empty;
    }

    public void OnRoomFinished() {
        // Stopping first freezes Elapsed, so the value reported below and the clear time come from
        // the same moment.
        m_speedRunWatch.Stop();
        LeaderboardData leaderboardData = PlayerLeaderboardData.getLeaderboardByRoom(m_gameController.gameState.currentRoom);
        UpdateLeaderboardMobile(leaderboardData.name, roomTimeAsLong);
        // PlayFab statistics take an int, so the millisecond value is truncated by the cast.
        UpdateLeaderboardDataPF(leaderboardData.name, (int)(m_speedRunWatch.Elapsed - m_roomStartTime).TotalMilliseconds);
        if (isLastRoom) {
            // m_clearTime stays zero in earlier rooms, which keeps OnPlayerUpdatedLeaderboard from
            // sending a clear time.
            m_clearTime = m_speedRunWatch.Elapsed;
        }
    }

    public void Update() {
        // Frames spent in any state not on this list are left out of the run time.
        if (m_allowedStates.Contains(m_stateController.currentState)) {
            if (!(m_speedRunWatch.IsRunning)) {
                m_speedRunWatch.Start();
            }
        } else if ((m_speedRunWatch.IsRunning)) {
            m_speedRunWatch.Stop();
        }

        if (m_showRoomTimeStates.Contains(m_stateController.currentState)) {
            if (m_dataController.playerData.settings.displayTimer && m_timerLabel != null) {
                m_displaySwitchTimer += Time.deltaTime;
                // With the 2 s delay the timer reaches 2.0, resets to zero and flips the view, so
                // each view shows for about two seconds.
                if (m_displaySwitchTimer >= m_displaySwitchDelay) {
                    m_displaySwitchTimer = 0f;
                    m_showRoomTime = !m_showRoomTime;
                }

                if (m_showRoomTime) {
                    TimeSpan roomTimeSpan = (m_speedRunWatch.Elapsed - m_roomStartTime);

                    // Format is hours:minutes:seconds:milliseconds; 65.042 s shows as
                    // 00:01:05:042.
                    m_timerLabel.text = string.Format("Room Time:\n{0:D2}:{1:D2}:{2:D2}:{3:D3}", roomTimeSpan.Hours, roomTimeSpan.Minutes, roomTimeSpan.Seconds, roomTimeSpan.Milliseconds);
                } else {
                    m_timerLabel.text = string.Format("Time:\n{0:D2}:{1:D2}:{2:D2}:{3:D3}", m_speedRunWatch.Elapsed.Hours, m_speedRunWatch.Elapsed.Minutes, m_speedRunWatch.Elapsed.Seconds, m_speedRunWatch.Elapsed.Milliseconds);
                }
            }
        } else if (m_dataController.playerData.settings.displayTimer && (m_timerLabel != null) && !m_invisibleStates.Contains(m_stateController.currentState)) {
            m_timerLabel.text = string.Format("Time:\n{0:D2}:{1:D2}:{2:D2}:{3:D3}", m_speedRunWatch.Elapsed.Hours, m_speedRunWatch.Elapsed.Minutes, m_speedRunWatch.Elapsed.Seconds, m_speedRunWatch.Elapsed.Milliseconds);
        } else if (m_timerLabel != null) {
            m_timerLabel.text = string.Empty;
        }
    }

    public void UpdateLeaderboardMobile(string leaderboard, long time) {
        if (Application.isMobilePlatform) {
            GameServices.ReportScore(time, leaderboard, null);
        }
    }

    public void UpdateLeaderboardDataPF(string leaderboard, int time, bool sendCompleteMessage = true) {
        if (PlayFabClientAPI.IsClientLoggedIn()) {
            var request = new UpdatePlayerStatisticsRequest();
            // The statistic is written with Version 0.
            request.Statistics = new List<StatisticUpdate>() { new StatisticUpdate() { StatisticName = leaderboard, Value = time, Version = 0 } };

            if (sendCompleteMessage) {
                // Only a report with sendCompleteMessage set gets the success callback; the
                // clear-time report passes false, so it does not send itself again.
                PlayFabClientAPI.UpdatePlayerStatistics(request, OnPlayerUpdatedLeaderboard, OnPlayerFailedToUpdateLeaderboard);
            } else {
                PlayFabClientAPI.UpdatePlayerStatistics(request, null, OnPlayerFailedToUpdateLeaderboard);
            }
        }
    }

    private void OnPlayerUpdatedLeaderboard(UpdatePlayerStatisticsResult p_result) {
        Debug.LogWarning("COMPLETED SENDING LEADERBOARD UPDATE");
        // m_clearTime is zero after OnRunStart and stays zero until the last room finishes.
        if (m_clearTime.TotalMinutes > 0 && isLastRoom) {
            UpdateLeaderboardMobile("Normal Mode: Fastest Clear Time", clearTimeAsLong);
            UpdateLeaderboardDataPF("Normal Mode: Fastest Clear Time", (int)m_speedRunWatch.Elapsed.TotalMilliseconds, false);
        }
    }

    private void OnPlayerFailedToUpdateLeaderboard(PlayFabError p_error) {
        Debug.LogError(p_error.GenerateErrorReport());
    }
}

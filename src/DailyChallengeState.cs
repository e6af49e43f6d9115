using System;
using GameDataEditor;
using UnityEngine;

[Serializable]
public class DailyChallengeState {

    /// <summary>
    /// Index of the daily challenge of the given type
    /// </summary>
    public string id;

    /// <summary>
    /// Amount of completed tasks for a given challenge
    /// </summary>
    public int count;

    /// <summary>
    /// Required amount of tasks for a given challenge
    /// </summary>
    public int maxCount;

    /// <summary>
    /// States whether the challenge has been completed
    /// </summary>
    public bool complete;

    /// <summary>
    /// States whether the player has claimed this challenges rewards
    /// </summary>
    public bool claimed;

    /// <summary>
    /// The amount of times the player has rerolled this daily challenge
    /// </summary>
    public int rerollTimes;

    /// <summary>
    /// States whether the player has been notified that they completed all challenges
    /// </summary>
    public bool notified;

    public bool candyChallenge;

    public bool curseChallenge;

    public bool purchaseFlashlightChallenge;

    public bool upgradeFlashlightChallenge;

    public bool purchaseCharmChallenge;

    public bool upgradeCharmChallenge;

    public bool purchaseAnyChallenge;

    public bool upgradeAnyChallenge;

    /// <summary>
    /// Id of the ghost required to defeat
    /// </summary>
    public string ghostId;

    public string charmRequirement;

    public string flashlightRequirement;

    /// <summary>
    /// Constructor
    /// </summary>
    public DailyChallengeState() {
        count = 0;
        maxCount = 0;
        rerollTimes = 0;
        claimed = false;
        notified = false;
        complete = false;
        ghostId = string.Empty;
        charmRequirement = string.Empty;
        flashlightRequirement = string.Empty;
    }

    /// <summary>
    /// Checks whether this daily challenge state has been filled with valid data
    /// </summary>
    /// <returns>True if invalid</returns>
    public bool invalid() {
        // maxCount 0, as set by the constructor, marks a state that was never filled.
        return maxCount <= 0;
    }

    /// <summary>
    /// Calculates the cost to reroll this challenge
    /// </summary>
    /// <returns>Reroll price</returns>
    public int getRerollCost() {
        // Writes the clamp back into rerollTimes. 2^20 * 1000 is past 999999, so from 10 rerolls
        // on the cost is capped: 2^3 gives 8000.
        rerollTimes = Mathf.Clamp(rerollTimes, 0, 20);
        int cost = Mathf.FloorToInt(Mathf.Pow(2f, rerollTimes) * 1000f);
        return Mathf.Clamp(cost, 1000, 999999);
    }

    /// <summary>
    /// Gets the soul reward for this daily challenge
    /// </summary>
    /// <returns>Reward amount</returns>
    public int getSoulReward() {
        int reward = 0;

        // Ghost challenges pay more: a single-kill one pays 500, 30 kills pay 200 + 150 = 350, and
        // a 30-candy challenge pays 100 + 150 = 250.
        if (!string.IsNullOrEmpty(ghostId)) {
            if (maxCount <= 1) {
                reward = 500;
            } else {
                reward = 200 + 5 * maxCount;
            }
        } else {
            reward = 100 + 5 * maxCount;
        }
        return reward;
    }

    /// <summary>
    /// Gets the ecto reward for this daily challenge
    /// </summary>
    /// <returns>Reward amount</returns>
    public int getEctoplasmReward() {
        int reward = 0;

        // Same shape as souls: 100 for one kill, 50 + 2 * 20 = 90 for 20 kills, 25 + 2 * 20 = 65
        // otherwise.
        if (!string.IsNullOrEmpty(ghostId)) {
            if (maxCount <= 1) {
                reward = 100;
            } else {
                reward = 50 + 2 * maxCount;
            }
        } else {
            reward = 25 + 2 * maxCount;
        }
        return reward;
    }

    public override string ToString() {
        return string.Format("Count={0} Reroll Times={1} Claimed={2} Notified={3}", count, rerollTimes, claimed, notified);
    }

    public string getDescription() {
        string description = "???";
        // A ghost id takes priority over every flag, and a flashlight requirement over a charm
        // one; a state with none of them reads "???".
        if (!string.IsNullOrEmpty(ghostId)) {
            if (!string.IsNullOrEmpty(flashlightRequirement)) {
                description = string.Format("Defeat {0} {1} using the {2}.", maxCount <= 1 ? "the" : maxCount.ToString(), getGhostName(), getFlashlightName());
            } else if (!string.IsNullOrEmpty(charmRequirement)) {
                description = string.Format("Defeat {0} {1} with the {2} equipped.", maxCount <= 1 ? "the" : maxCount.ToString(), getGhostName(), getCharmName());
            } else {
                description = string.Format("Defeat {0} {1}.", maxCount <= 1 ? "the" : maxCount.ToString(), getGhostName());
            }
        }
        else if (candyChallenge) {
            description = string.Format("Eat {0} candies.", maxCount);
        }
        else if (curseChallenge) {
            description = string.Format("Eat {0} curses.", maxCount);
        }
        else if (purchaseFlashlightChallenge) {
            description = string.Format("Purchase any flashlight.");
        }
        else if (purchaseCharmChallenge) {
            description = string.Format("Purchase any charm.");
        }
        else if (upgradeFlashlightChallenge) {
            description = string.Format("Upgrade any flashlight.");
        }
        else if (upgradeCharmChallenge) {
            description = string.Format("Upgrade any charm.");
        }
        else if (purchaseAnyChallenge) {
            description = string.Format("Purchase a flashlight or a charm.");
        }
        else if (upgradeAnyChallenge) {
            description = string.Format("Upgrade a flashlight or a charm.");
        }
        return description;
    }

    public string getGhostName() {
        if (string.IsNullOrEmpty(ghostId)) {
            return string.Empty;
        }
        // Plural is a plain "s" for any count above 1.
        return new GDEBestiaryData(ghostId).name + (maxCount > 1 ? "s" : string.Empty);
    }

    public string getFlashlightName() {
        if (string.IsNullOrEmpty(flashlightRequirement)) {
            return string.Empty;
        }
        return new GDEFlashlightData(flashlightRequirement).name;
    }

    public string getCharmName() {
        if (string.IsNullOrEmpty(charmRequirement)) {
            return string.Empty;
        }
        return new GDECharmData(charmRequirement).name;
    }
}

using System;
using UnityEngine;

/// <summary>
/// The launch sale of the ads free pack. It runs from the first start of the game for
/// SALE_DURATION_HOURS, until it is bought, or until it is found over.
/// </summary>
[System.Serializable]
public class LaunchSaleData
{
    /// <summary>
    /// The callers show the countdown in whole hours past a day (e.g. 26:05:09), so the sale lasts
    /// longer than a day.
    /// </summary>
    public const int SALE_DURATION_HOURS = 72;

    /// <summary>
    /// The moment the sale ends, in DateTime.Now ticks; 0 until initialize starts the sale. The
    /// callers subtract DateTime.Now.Ticks to get the ticks left.
    /// </summary>
    public long timeLeft;

    /// <summary>
    /// Set once the end has passed, or when the pack has been bought.
    /// </summary>
    public bool disabled;

    /// <summary>
    /// Opens of the flashlight screen still to pass before the sale popup shows again.
    /// </summary>
    public int disableCount;
    public bool purchased;

    public LaunchSaleData()
    {
        timeLeft = 0;
        disabled = false;
        disableCount = 0;
        purchased = false;
    }

    /// <summary>
    /// Starts the sale's clock on the first start of the game; later starts keep the saved end.
    /// </summary>
    public void initialize()
    {
        if (timeLeft <= 0)
        {
            timeLeft = DateTime.Now.Ticks + TimeSpan.FromHours(SALE_DURATION_HOURS).Ticks;
        }
    }

    /// <summary>
    /// True while the sale can be bought: not bought, not disabled and not run out.
    /// </summary>
    public bool available()
    {
        return !purchased && !disabled && timeLeft - DateTime.Now.Ticks > 0;
    }
}

/*
 * Checks when LaunchSaleData counts as available. The first initialize sets an end more than a day
 * ahead. Being purchased, being disabled or having a past end each make the sale unavailable.
 */
using System;
using Xunit;

public class LaunchSaleTests
{
    [Fact]
    public void TheSaleRunsFromTheFirstStartWhileUnboughtAndEnabled()
    {
        LaunchSaleData sale = new LaunchSaleData();
        sale.initialize();
        Assert.True(sale.available());
        Assert.True(sale.timeLeft - DateTime.Now.Ticks > TimeSpan.FromDays(1).Ticks);

        sale.purchased = true;
        Assert.False(sale.available());
        sale.purchased = false;
        sale.disabled = true;
        Assert.False(sale.available());
        sale.disabled = false;

        // One tick before now puts the saved end in the past.
        sale.timeLeft = DateTime.Now.Ticks - 1;
        Assert.False(sale.available());
        // A later start keeps the saved end: the sale does not start over.
        sale.initialize();
        Assert.False(sale.available());
    }
}

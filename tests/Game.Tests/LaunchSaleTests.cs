using System;
using Xunit;

public class LaunchSaleTests
{
    [Fact]
    public void TheSaleRunsFromTheFirstStartUntilItsTimeRunsOut()
    {
        LaunchSaleData sale = new LaunchSaleData();
        sale.initialize();

        Assert.True(sale.available());
        Assert.True(sale.timeLeft - DateTime.Now.Ticks > TimeSpan.FromDays(1).Ticks);

        sale.timeLeft = DateTime.Now.Ticks - 1;
        Assert.False(sale.available());

        // A later start keeps the saved end: the sale does not start over.
        sale.initialize();
        Assert.False(sale.available());
    }

    [Fact]
    public void ABoughtOrDisabledSaleIsNotAvailable()
    {
        LaunchSaleData bought = new LaunchSaleData();
        bought.initialize();
        bought.purchased = true;
        Assert.False(bought.available());

        LaunchSaleData disabled = new LaunchSaleData();
        disabled.initialize();
        disabled.disabled = true;
        Assert.False(disabled.available());
    }
}

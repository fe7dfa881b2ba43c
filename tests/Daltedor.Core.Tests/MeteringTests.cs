using Daltedor.Core.Metering;

namespace Daltedor.Core.Tests;

public sealed class MeteringTests : CoreTest
{
    [Fact]
    public void Turnover_over_the_annual_cap_is_reported()
    {
        var meter = Get<ITurnoverMeter>();
        Sign(Invoice(60_000m));
        Assert.Equal(50, meter.DequeueNotification(Cert.Tin));
        Assert.False(meter.IsOverCap(Cert.Tin));

        Sign(Invoice(40_000m));

        Assert.True(meter.IsOverCap(Cert.Tin));
        Assert.Equal(100, meter.DequeueNotification(Cert.Tin));
        Assert.NotNull(meter.TrackOverCapSince(Cert.Tin));
    }
}

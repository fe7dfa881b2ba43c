/*
 * Checks the turnover meter from two sides: signed invoices feed the meter, which queues
 * notifications and flags a TIN over its annual cap. A direct Record books turnover under the
 * DALTEDOR clock's year, not the system clock's.
 */
using Daltedor.Core.Fiscalization;
using Daltedor.Core.Metering;
using Daltedor.Core.Storage;
using Daltedor.Core.Time;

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

        // 60 000 plus 40 000 brings the year to 100 000, where the test expects the cap flag and a
        // queued 100 after the earlier 50.
        Sign(Invoice(40_000m));

        Assert.True(meter.IsOverCap(Cert.Tin));
        Assert.Equal(100, meter.DequeueNotification(Cert.Tin));
        Assert.NotNull(meter.TrackOverCapSince(Cert.Tin));
    }

    [Fact]
    public void Turnover_is_booked_under_the_year_of_the_DALTEDOR_clock()
    {
        // A watermark left by an earlier run puts the DALTEDOR clock a year ahead of the system clock.
        Get<IClockWatermarkStore>().Advance(DateTime.UtcNow.AddYears(1));
        var year = Get<IDaltedorClock>().GetUtcTime().Year;
        var meter = Get<ITurnoverMeter>();

        meter.Record(Cert.Tin, 500m, DaltedorTransactionType.Sale, DaltedorInvoiceType.Normal, sandbox: false);

        Assert.Equal(500m, meter.GetYearTurnover(Cert.Tin, year));
    }
}

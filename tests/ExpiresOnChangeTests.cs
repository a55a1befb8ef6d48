/*
 * Drives the ExpiresOnChange plug-in through Program.Save, with a fresh in-memory organization for
 * each call. The tests expect it to refuse an expiry before the user's local today on Create and
 * Update of mtcalt_alert, and to accept today or later. They also expect it to apply the stored
 * timezonebias and to let other entities and alerts without an expiry save.
 */
using System;
using Alert_Product_Expires_Onchange.Example;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Alert_Product_Expires_Onchange.Tests
{
    public class ExpiresOnChangeTests
    {
        [Fact]
        public void PastExpiryOnCreateAndUpdateOfAnAlertIsRefused()
        {
            foreach (var message in new[] { "Create", "Update" })
            {
                // Yesterday at UTC midnight with bias 0 lies before today for both server and
                // user, so each message must fail with the same text.
                var e = Assert.Throws<InvalidPluginExecutionException>(() => Program.Save(message, "mtcalt_alert", 0, DateTime.UtcNow.Date.AddDays(-1)));
                Assert.Equal("You need to select today or Future date only", e.Message);
            }
        }

        [Fact]
        public void TodayAtMidnightAndALaterDaySave()
        {
            // With bias 0, UTC midnight is the user's midnight, so the first instant of today is
            // accepted.
            Program.Save("Create", "mtcalt_alert", 0, DateTime.UtcNow.Date);
            Program.Save("Update", "mtcalt_alert", 0, DateTime.UtcNow.Date.AddDays(1));
        }

        [Fact]
        public void TimezoneBiasShiftsTheExpiryIntoTheUsersLocalTime()
        {
            // The UTC instant at which the user's own day begins; at any hour, either the
            // UTC-12 user's today or the UTC+14 user's yesterday falls on another server date.
            Func<int, DateTime> userMidnight = bias => DateTime.UtcNow.AddMinutes(-bias).Date.AddMinutes(bias);
            // Trace for bias -840: at 10:00 UTC the user's clock reads 00:00 of the next day, so
            // userMidnight gives 10:00 UTC today, which must be accepted.
            Program.Save("Create", "mtcalt_alert", -840, userMidnight(-840));
            Program.Save("Create", "mtcalt_alert", 720, userMidnight(720));
            // One minute before the UTC+14 user's midnight is their yesterday, so it is refused
            // even when the server date is still today.
            Assert.Throws<InvalidPluginExecutionException>(() => Program.Save("Create", "mtcalt_alert", -840, userMidnight(-840).AddMinutes(-1)));
        }

        [Fact]
        public void OtherEntityUpdatesAndAlertsWithoutExpirySave()
        {
            // A past expiry on account saves because only mtcalt_alert targets are expected to be
            // checked.
            Program.Save("Update", "account", 0, DateTime.UtcNow.Date.AddDays(-1));
            Program.Save("Update", "mtcalt_alert", 0, null);
        }
    }
}

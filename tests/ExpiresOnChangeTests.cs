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
                var e = Assert.Throws<InvalidPluginExecutionException>(() => Program.Save(message, "mtcalt_alert", 0, DateTime.Today.AddDays(-1)));
                Assert.Equal("You need to select today or Future date only", e.Message);
            }
        }

        [Fact]
        public void TodayAtMidnightAndALaterDaySave()
        {
            Program.Save("Create", "mtcalt_alert", 0, DateTime.Today);
            Program.Save("Update", "mtcalt_alert", 0, DateTime.Today.AddDays(1));
        }

        [Fact]
        public void TimezoneBiasShiftsTheExpiryIntoTheUsersLocalTime()
        {
            Program.Save("Create", "mtcalt_alert", -330, DateTime.Today.AddHours(-3));
            Assert.Throws<InvalidPluginExecutionException>(() => Program.Save("Create", "mtcalt_alert", 0, DateTime.Today.AddHours(-3)));
        }

        [Fact]
        public void OtherEntityUpdatesAndAlertsWithoutExpirySave()
        {
            Program.Save("Update", "account", 0, DateTime.Today.AddDays(-1));
            Program.Save("Update", "mtcalt_alert", 0, null);
        }
    }
}

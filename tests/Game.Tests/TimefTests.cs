/*
 * Checks that assigning a server timestamp in milliseconds resets Timef's clock, so the timestamp,
 * time and DateTime conversions all read within a second of it.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class TimefTests
    {
        [Fact]
        public void ServerTimestampIsFollowedByTimeAndTheConversions()
        {
            long server = 1700000000000L;
            Timef.timestamp = server;
            long now = Timef.timestamp;
            Assert.InRange(now, server, server + 1000);
            Assert.InRange(Timef.ToTimestamp(DateTime.Now), server, server + 1000);
            DateTime expected = Timef.ToDateTime(server / 1000.0);
            Assert.InRange((Timef.time - expected).TotalSeconds, 0, 1);
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20), expected);
            // A negative seconds value gives the epoch itself rather than a date before 1970.
            Assert.Equal(new DateTime(1970, 1, 1), Timef.ToDateTime(-5));
        }
    }
}

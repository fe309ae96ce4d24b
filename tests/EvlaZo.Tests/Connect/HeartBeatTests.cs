/*
 * Checks HeartBeatController's life cycle with a 50 interval: with no replies it stops by itself
 * and calls the lost callback once, and regular replies keep it running until Dispose stops it.
 */
using System.Threading;
using EvlaZo.Connect.ConnectManager;
using Xunit;

namespace EvlaZo.Tests.Connect
{
    [Collection("Log")]
    public class HeartBeatTests
    {
        [Fact]
        public void HeartBeatStopsAfterThreeRequestsWithoutAReply()
        {
            LogStandIn.Use();
            int lost = 0;
            // The callback runs on the controller's own thread, so the counter is raised with
            // Interlocked and read by SpinUntil.
            var heartBeat = new HeartBeatController(() => new ConnectAPI(), 50, () => Interlocked.Increment(ref lost));

            heartBeat.StartSendHeartBeat();
            Assert.True(heartBeat.IsRunHeartBeat);

            Assert.True(SpinWait.SpinUntil(() => !heartBeat.IsRunHeartBeat, 5000));
            // The device window's heart-beat popup is shown once.
            Assert.True(SpinWait.SpinUntil(() => lost == 1, 5000));
            // The extra 200 ms, several intervals long, shows the lost callback is not called
            // again after the controller has stopped.
            Thread.Sleep(200);
            Assert.Equal(1, lost);
        }

        [Fact]
        public void RepliesKeepTheHeartBeatRunning()
        {
            LogStandIn.Use();
            var heartBeat = new HeartBeatController(() => new ConnectAPI(), 50);
            // The timer sets SendStatus every 10 ms, more often than the 50 interval, so every
            // request looks answered.
            using (var replies = new Timer(_ => heartBeat.SendStatus = true, null, 0, 10))
            {
                heartBeat.StartSendHeartBeat();
                Thread.Sleep(600);
                Assert.True(heartBeat.IsRunHeartBeat);
            }
            heartBeat.Dispose();
            Assert.False(heartBeat.IsRunHeartBeat);
        }
    }
}

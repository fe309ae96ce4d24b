/*
 * Checks that a DynamicMessageReceiveQueue subclass hands enqueued connect messages to
 * DistributeTasks in the order they were enqueued, and that it holds them while CheckStatus
 * returns false. Each test builds a RecordingReceiver, which registers itself in its constructor,
 * and then enqueues. It waits on a CountdownEvent sized to the expected count before comparing the
 * recorded strings, and disposes the receiver last.
 */
using System.Collections.Generic;
using System.Threading;
using EvlaZo.Connect.Enum;
using EvlaZo.Connect.Model;
using EvlaZo.Helper;
using Xunit;

namespace EvlaZo.Tests.Connect
{
    public class MessageReceiveQueueTests
    {
        /// <summary>A receiver like ConnectMsgQueue: CheckStatus is its pause switch.</summary>
        private class RecordingReceiver : DynamicMessageReceiveQueue<ConnectMsgQueueModel>
        {
            /// <summary>
            /// The test thread writes this flag and CheckStatus reads it, so volatile keeps each
            /// read current.
            /// </summary>
            public volatile bool Accepting = true;
            public readonly List<string> Received = new List<string>();
            public readonly CountdownEvent Done;

            public RecordingReceiver(int count)
            {
                Done = new CountdownEvent(count);
                Register();
            }

            public override bool CheckStatus() => Accepting;

            public override void DistributeTasks(ConnectMsgQueueModel task)
            {
                // The item goes back to the pool afterwards, so only its values are kept.
                lock (Received) Received.Add(task.MessageType + "/" + task.Message + "/" + task.Parm);
                Done.Signal();
            }
        }

        [Fact]
        public void EnqueuedMessagesReachDistributeTasksInOrderWithTheirValues()
        {
            var receiver = new RecordingReceiver(3);

            receiver.EnqueueTask(ConnectMsgQueueTypes.WHEN_CONNECTING, 1, "wnd1");
            // The object-array form fills MessageType, Message and Parm the same way as the
            // separate-value form, as the expected strings show.
            receiver.EnqueueTask(new object[] { ConnectMsgQueueTypes.WHEN_CONNECTING, 2, "wnd2" });
            // A null Parm is concatenated as empty text, which gives "AFTER_CONNECTING/3/".
            receiver.EnqueueTask(ConnectMsgQueueTypes.AFTER_CONNECTING, 3, null);

            Assert.True(receiver.Done.Wait(5000));
            Assert.Equal(new[] { "WHEN_CONNECTING/1/wnd1", "WHEN_CONNECTING/2/wnd2", "AFTER_CONNECTING/3/" }, receiver.Received);
            receiver.Dispose();
        }

        [Fact]
        public void MessagesWaitWhileCheckStatusTurnsThemAwayAndRunOnceItAccepts()
        {
            var receiver = new RecordingReceiver(1) { Accepting = false };

            receiver.EnqueueTask(ConnectMsgQueueTypes.WHEN_CONNECTING, 2, "wnd");

            // This 1.5 s wait has to time out; the second wait then shows that the message was
            // held, not dropped.
            Assert.False(receiver.Done.Wait(1500));
            receiver.Accepting = true;
            Assert.True(receiver.Done.Wait(5000));
            Assert.Equal(new[] { "WHEN_CONNECTING/2/wnd" }, receiver.Received);
            receiver.Dispose();
        }
    }
}

/*
 * Checks that ConcurrentList keeps every item under parallel Add and Remove, and that enumerating
 * it through LINQ while another thread changes it neither throws nor misses the items that do not
 * change.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Concurrent;
using Xunit;

namespace EvlaZo.Tests.Concurrent
{
    public class ConcurrentListTests
    {
        [Fact]
        public void ConcurrentAddsAndRemovesKeepEveryItem()
        {
            var list = new ConcurrentList<int>();
            Parallel.For(0, 8, t =>
            {
                for (int i = 0; i < 1000; i++)
                {
                    // Each thread adds its own block of values t*1000..t*1000+999, so no value is
                    // added twice and each Remove must find its item.
                    list.Add(t * 1000 + i);
                }
                for (int i = 0; i < 1000; i += 2)
                {
                    Assert.True(list.Remove(t * 1000 + i));
                }
            });
            // Each thread removes the 500 even values of its block, leaving 8 × 500 = 4000; 1001
            // is odd and stays, and 1000 is even and is gone.
            Assert.Equal(4000, list.Count);
            Assert.True(list.Contains(1001));
            Assert.False(list.Contains(1000));
        }

        [Fact]
        public void EnumeratingWhileAnotherThreadChangesTheListDoesNotFail()
        {
            var list = new ConcurrentList<string>();
            for (int i = 0; i < 100; i++) list.Add("k" + i);
            using (var stop = new CancellationTokenSource())
            {
                var writer = Task.Run(() =>
                {
                    int n = 0;
                    while (!stop.IsCancellationRequested)
                    {
                        // The writer adds and removes only "w" items, so the 100 "k" items must be
                        // counted in every pass while the list keeps changing.
                        list.Add("w" + n);
                        list.Remove("w" + n);
                        n++;
                    }
                });
                for (int i = 0; i < 200; i++)
                {
                    // On a plain List<T>, enumerating during these writes would throw
                    // InvalidOperationException.
                    Assert.True(list.Count(x => x.StartsWith("k")) == 100);
                }
                // Cancel comes first and Wait second, so the writer loop ends and any exception it
                // threw surfaces in this test.
                stop.Cancel();
                writer.Wait();
            }
        }
    }
}

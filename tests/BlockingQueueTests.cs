/*
 * Checks the queue's first-in-first-out order, its blocking and timed dequeues, how a shutdown
 * handle wakes a blocked reader, and that a closed queue rejects every call. xUnit builds a new
 * class instance per test, so each test gets an empty queue.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MIVEFEN.Networking;
using Xunit;

public class BlockingQueueTests
{
    readonly BlockingQueue<string> queue = new BlockingQueue<string>();

    [Fact]
    public void ItemsComeOutInOrderAndABlockedDequeueWakesOnEnqueue()
    {
        Assert.Null(queue.DequeueNonBlocking());
        queue.Enqueue("a");
        queue.Enqueue("b");
        Assert.Equal("a", queue.DequeueNonBlocking());
        Assert.Equal("b", queue.Dequeue());

        // The reader must still be blocked after 100 ms, then wake with the item enqueued from
        // this thread.
        Task<string> waiting = Task.Run(() => queue.Dequeue());
        Assert.False(waiting.Wait(100));
        queue.Enqueue("c");
        Assert.Equal("c", waiting.Result);
    }

    [Fact]
    public void DequeueGivesNullOnTimeoutOrShutdown()
    {
        // A timed dequeue on an empty queue returns null after its timeout instead of throwing.
        Assert.Null(queue.Dequeue(50));

        ManualResetEvent shutdown = new ManualResetEvent(false);
        queue.SetShutdownWaitHandle(shutdown);
        Task<string> waiting = Task.Run(() => queue.Dequeue());
        Assert.False(waiting.Wait(100));
        // Signalling the shutdown handle makes the untimed dequeue return null.
        shutdown.Set();
        Assert.Null(waiting.Result);
    }

    [Fact]
    public void EveryCallAfterCloseThrows()
    {
        queue.Close();
        Assert.Throws<ObjectDisposedException>(() => queue.Enqueue("a"));
        Assert.Throws<ObjectDisposedException>(() => queue.DequeueNonBlocking());
        Assert.Throws<ObjectDisposedException>(() => queue.Dequeue());
        Assert.Throws<ObjectDisposedException>(() => queue.Dequeue(10));
    }
}

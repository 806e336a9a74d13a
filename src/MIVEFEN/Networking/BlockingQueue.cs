using System;
using System.Collections.Generic;
using System.Threading;

namespace MIVEFEN.Networking {
	/// <summary> 
	/// BlockingQueue class 
	/// producer - consumer queue that blocks on a dequeue if no item exists 
	/// </summary>

	/// <summary> 
	/// BlockingQueue wraps up the functionality of the .Net Queue.  It blocks on dequeue until there is 
	/// something in the queue to return. 
	/// </summary> 
	sealed class BlockingQueue<T> : IBlockingQueue<T>, IDisposable where T: class
	{		
		// internal Queue 
		Queue<T> _queue = new Queue<T>(); 
		// lock for thread sychronization 
		readonly object _lock = new object(); 
		// wait handle for blocking thread 
		readonly AutoResetEvent _waitHandle = new AutoResetEvent(false); 
		// dispose pattern 
        private bool disposed = false;
		// shutdown indicator
		EventWaitHandle _shutdownHandle = new ManualResetEvent(false);

		internal BlockingQueue() { } 

		/// <summary> 
		/// enqueue (post) an item to the queue 
		/// The queue grows unbounded - be sure you have some consumer(s) to sink the queue otherwise memory will run out 
		/// </summary> 
		/// <param name="message"></param> 
		public void Enqueue(T message)
		{ 
			if(this.disposed) 
			{ 
				throw new ObjectDisposedException("MessageQueue.waitHandle"); 
			}			 
			lock(_lock) 
			{ 
				_queue.Enqueue(message); 
			} 
			// release a blocking thread if any 
			_waitHandle.Set(); 
		} 

		/// <summary> 
		/// dequeue (get) an item from the queue without blocking 
		/// </summary> 
		/// <returns>null if the queue is empty</returns> 
		public T DequeueNonBlocking()
		{
			if(this.disposed) 
			{ 
				throw new ObjectDisposedException("MessageQueue.waitHandle"); 
			}
			lock (_lock) 
			{
				try 
				{
					// Queue.Dequeue throws on empty; the catch turns that into a null result, so
					// null items cannot be told apart from an empty queue.
					return _queue.Dequeue(); 
				} 
				catch (InvalidOperationException) 
				{
					return null;
				} 
			}
		}

		/// <summary> 
		/// dequeue (get) an item from the queue 
		/// blocks if no item exists - waits forever 
		/// </summary> 
		/// <returns></returns> 		 
		public T Dequeue() 
		{ 
			T message = null; 
			if(this.disposed) 
			{ 
				throw new ObjectDisposedException("MessageQueue.waitHandle");
			} 
			while (true) 
			{
				// try to dequeue a message 
				lock (_lock) 
				{
					try 
					{
						message = _queue.Dequeue(); 
					} 
					catch (InvalidOperationException) 
					{} 
				} 
				// found one? return it 
				if (message != null)
				{
					return message; 
				}				
				// wait for a signal form the _waitHandle 
				if (WaitHandle.WaitAny(new WaitHandle[] { _waitHandle, _shutdownHandle}) == 1) // _shutdownHandle is signalled, _waitHandle is index 0, _shutdownHandle index 1
				{
					return null;
				}
			}
		}

		/// <summary> 
		/// dequeue (get) an item from the queue 
		/// blocks if no item exists - waits for timeout period 
		/// </summary> 
		/// <returns>null if no item found by timeout</returns> 
		public T Dequeue(int timeout) 
		{ 
			T message = null; 
			if(this.disposed) 
			{ 
				throw new ObjectDisposedException("MessageQueue.waitHandle"); 
			}			
			while (true) 
			{
				// try to dequeue a message 
				lock (_lock) 
				{
					try 
					{
						message = _queue.Dequeue(); 
					} 
					catch (InvalidOperationException) {} 
				} 
				// found one? return it 
				if (message != null)
				{
					return message; 
				}							
				// wait for a signal from the _waitHandle with a timeout 
				int waitResult = WaitHandle.WaitAny(new WaitHandle[] { _waitHandle, _shutdownHandle}, timeout);
				// Returns null on shutdown or on timeout; timeout is in milliseconds.
				if (waitResult == 1 || waitResult == WaitHandle.WaitTimeout) // _shutdownHandle is signalled, _waitHandle is index 0, _shutdownHandle index 1
				{
					return null;
				}
			} 
		}

		public IBlockingQueue<T> GetForNewPeer() {
			return this;
		}

		/// <summary>
		/// Replaces the handle used by later waits; a thread already inside WaitAny keeps waiting
		/// on the old one.
		/// </summary>
		public void SetShutdownWaitHandle(EventWaitHandle shutdownHandle) {
			_shutdownHandle = shutdownHandle;
		}

		/// <summary> 
		/// close and cleanup the resources of the MessageQueue 
		/// </summary> 
		public void Close()
		{ 
			_waitHandle.Reset(); 
			// After this Enqueue and every Dequeue throw ObjectDisposedException.
			this.Dispose(true); 
			GC.SuppressFinalize(this); 
		}

		#region IDisposable Members 
		void IDisposable.Dispose() 
		{ 
			this.Close(); 
		} 
		#endregion 

		private void Dispose(bool disposing) 
		{ 
			if (disposing) 
			{ 
				this.disposed = true; 
				try 
				{ 
					_waitHandle.Close();
				} 
				catch(Exception) { } 
			} 
		} 

	}
}

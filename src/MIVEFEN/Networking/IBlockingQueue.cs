namespace MIVEFEN.Networking {
	/// <summary>
	/// The producer's and the consumer's side of a queue that hands items between threads.
	/// </summary>
	public interface IBlockingQueue<T> where T: class
	{
		void Enqueue(T message);

		/// <returns>null if the queue is empty</returns>
		T DequeueNonBlocking();
	}
}

using System;

namespace OBDAVIO
{
    /// <summary>
    /// A custom queue class that contains ranges.
    /// This is not as simple as just a queue because of all the
    /// overflow issues that need to be managed. When we use up
    /// all spots an array is created that is twice as big as the
    /// last and the queued items are shifted back to the 0 index.
    /// </summary>
    public class FloodFillRangeQueue
    {
        /// <summary>
        /// Live items occupy array[head .. head + size - 1]. Slots before head are not reused until
        /// the array grows.
        /// </summary>
        private FloodFillRange[] array;
        private int size;
        private int head;

        /// <summary>
        /// The number of ranges in the queue at the current time.
        /// </summary>
        public int Count
        {
            get { return size; }
        }

        public FloodFillRangeQueue()
            : this(10000)
        {
        }

        public FloodFillRangeQueue(int initialSize)
        {
            array = new FloodFillRange[initialSize];
            head = 0;
            size = 0;
        }

        /// <summary>
        /// Returns the first range in the queue, the item least
        /// recently added, without removing it.
        /// </summary>
        /// <returns>the first range in the queue</returns>
        public FloodFillRange First
        {
            get
            {
                return array[head];
            }
        }

        /// <summary>
        /// Adds the range specified to the end of the queue.
        /// </summary>
        /// <param name="r">the range to add</param>
        public void Enqueue(ref FloodFillRange r)
        {
            // Growth happens when the tail reaches the array end, even if dequeued slots at the
            // front are free. Copying from head moves the live items to index 0 while capacity
            // doubles, for example 10000 to 20000.
            if (size + head == array.Length)
            {
                // out of room, increase the size of the array
                FloodFillRange[] temp = new FloodFillRange[2 * array.Length];
                Array.Copy(array, head, temp, 0, size);
                array = temp;
                head = 0;
            }
            array[head + size++] = r;
        }

        /// <summary>
        /// Removes and returns the item that has been in the queue
        /// for the longest amount of time.
        /// </summary>
        /// <returns>the item that has been in the queue the longest</returns>
        public FloodFillRange Dequeue()
        {
            // On an empty queue this returns a default range (0, 0, 0) instead of throwing, so
            // callers check Count.
            FloodFillRange rtn = new FloodFillRange();
            if (size > 0)
            {
                rtn = array[head];
                // clear the slot
                array[head] = new FloodFillRange();
                head++;
                size--;
            }
            return rtn;
        }
    }
}

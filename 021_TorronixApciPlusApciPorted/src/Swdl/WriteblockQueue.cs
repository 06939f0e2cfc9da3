/*
 * First-in, first-out buffer of outgoing J1587SendMessage objects. Put stores a new instance built
 * from its argument, and Get hands them back in insertion order.
 */
using Torronix.ApciPlus.Communication.J1587;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    internal class WriteblockQueue
    {
        private readonly Queue<J1587SendMessage> queue = new();


        public bool IsThereAnyData()
        {
            return queue.Count != 0;
        }

        public void Put(J1587SendMessage Message)
        {
            queue.Enqueue(new J1587SendMessage(Message));
        }

        /// <summary>
        /// Returns false with a null message when the queue is empty.
        /// </summary>
        public bool Get(out J1587SendMessage Message)
        {
            Message = null;
            if (queue.Count == 0)
            {
                return false;
            }

            Message = queue.Dequeue();
            return true;
        }

    }
}

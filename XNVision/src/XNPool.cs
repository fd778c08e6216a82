using System.Collections;
using System.Collections.Generic;

namespace XNVision
{
    /// <summary>
    /// A fixed number of items made once and handed out and back. Walking the pool copies the
    /// active list each time, so that callers may return nodes while they walk it.
    /// </summary>
    public class XNPool<T> : IEnumerable<T> where T : new()
    {
        /// <summary>
        /// One slot of the pool, holding its item.
        /// </summary>
        public class Node
        {
            internal bool active;

            public T Item { get; internal set; }
        }

        private readonly Stack<Node> available;
        private readonly List<Node> active;

        public XNPool(int capacity)
        {
            available = new Stack<Node>(capacity);
            active = new List<Node>(capacity);
            for (int i = 0; i < capacity; i++)
            {
                available.Push(new Node { Item = new T() });
            }
        }

        /// <summary>
        /// Takes a free node, or null when every node is in use.
        /// </summary>
        public Node Get()
        {
            if (available.Count == 0)
                return null;

            Node node = available.Pop();
            node.active = true;
            active.Add(node);
            return node;
        }

        /// <summary>
        /// Hands a node back; a node already returned is left alone.
        /// </summary>
        public void Return(Node node)
        {
            if (node == null || !node.active)
                return;

            node.active = false;
            active.Remove(node);
            available.Push(node);
        }

        /// <summary>
        /// Returns every active node.
        /// </summary>
        public void Clear()
        {
            foreach (Node node in active)
            {
                node.active = false;
                available.Push(node);
            }
            active.Clear();
        }

        public int ActiveCount
        {
            get { return active.Count; }
        }

        public int AvailableCount
        {
            get { return available.Count; }
        }

        /// <summary>
        /// The active nodes in the order they were taken, the oldest first.
        /// </summary>
        public IList<Node> OrderedList
        {
            get { return active; }
        }

        /// <summary>
        /// The active nodes, walked over a copy so that nodes may be returned meanwhile.
        /// </summary>
        public IEnumerable<Node> ActiveNodes
        {
            get { return active.ToArray(); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (Node node in active.ToArray())
            {
                yield return node.Item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

/*
 * Presents the children of one ItemNode as an ordered, indexable collection without storing them:
 * the chain lives in the host's FirstNode and LastNode and in each node's PrevNode, NextNode and
 * Parent links, which every mutating member rewires. Positional access walks the chain from
 * FirstNode, so indexing, IndexOf and Contains cost time proportional to position, and Count is
 * kept by hand rather than recomputed from the links.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace DORDANOR.data.course.items
{
    [DebuggerDisplay("Count = {Count}")]
    public class ItemNodeList : IEnumerable<ItemNode>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ItemNode host;

        /// <summary>
        /// Public field, not a property; it must change only together with the links, because
        /// itemAt and Insert trust it for their bounds checks.
        /// </summary>
        public int Count;

        public ItemNodeList(ItemNode parent)
        {
            this.host = parent;
        }

        public int IndexOf(ItemNode item)
        {
            int num = 0;
            foreach (ItemNode node in this)
            {
                if (node == item)
                {
                    return num;
                }
                num++;
            }
            // A node that is not found returns -1.
            return -1;
        }

        /// <summary>
        /// An index at or past Count appends through Add, so Insert(5, X) on a two-item list puts X
        /// last. With [A,B] and Insert(1, X), A and X are linked to each other, X and B are linked
        /// to each other, and Count becomes 3. LastNode is never touched here because this branch
        /// never inserts at the end.
        /// </summary>
        public void Insert(int index, ItemNode item)
        {
            if (index >= this.Count)
            {
                this.Add(item);
            }
            else
            {
                item.Parent = this.host;
                ItemNode node = this.itemAt(index);
                ItemNode prevNode = node.PrevNode;
                if (prevNode != null)
                {
                    prevNode.NextNode = item;
                }
                else
                {
                    // No previous node means the insert is at index 0, so the new item becomes the
                    // parent's first child.
                    node.Parent.FirstNode = item;
                }
                item.PrevNode = prevNode;
                item.NextNode = node;
                node.PrevNode = item;
                this.Count++;
            }
        }

        public ItemNode this[int index]
        {
            get
            {
                return this.itemAt(index);
            }
            set
            {
                // Replacing splices value into the old node's place and fixes the parent's
                // FirstNode or LastNode at either end. It then detaches the old node, and Count
                // stays the same.
                ItemNode node = this.itemAt(index);
                value.Parent = node.Parent;
                value.PrevNode = node.PrevNode;
                if (node.PrevNode != null)
                {
                    node.PrevNode.NextNode = value;
                }
                else
                {
                    node.Parent.FirstNode = value;
                }
                value.NextNode = node.NextNode;
                if (node.NextNode != null)
                {
                    node.NextNode.PrevNode = value;
                }
                else
                {
                    node.Parent.LastNode = value;
                }
                node.PrevNode = null;
                node.NextNode = null;
                node.Parent = null;
            }
        }

        /// <summary>
        /// Counts index down while enumerating from the first node, so itemAt(2) on [A,B,C] passes
        /// 2, 1, 0 and returns C. A negative index never reaches zero and falls through to the
        /// final throw.
        /// </summary>
        private ItemNode itemAt(int index)
        {
            if (index >= this.Count)
            {
                throw new System.IndexOutOfRangeException();
            }
            foreach (ItemNode node in this)
            {
                if (index == 0)
                {
                    return node;
                }
                index--;
            }
            throw new System.IndexOutOfRangeException();
        }

        /// <summary>
        /// Links are reset first so that an item carrying stale links starts clean before it is
        /// attached after the current last node, or becomes both ends of an empty host.
        /// </summary>
        public void Add(ItemNode item)
        {
            item.Parent = this.host;
            item.NextNode = null;
            item.PrevNode = null;
            if (this.host.LastNode != null)
            {
                ItemNode lastNode = this.host.LastNode;
                lastNode.NextNode = item;
                item.PrevNode = lastNode;
                this.host.LastNode = item;
            }
            else
            {
                this.host.LastNode = item;
                this.host.FirstNode = item;
            }
            this.Count++;
        }

        public void Clear()
        {
            ItemNode firstNode;
            ItemNode nextNode;
            for (firstNode = this.host.FirstNode; firstNode != null; firstNode = nextNode)
            {
                nextNode = firstNode.NextNode;
                // Each node's own Nodes collection is cleared first, so the whole subtree below
                // this list is unlinked, not just its top level.
                firstNode.Nodes.Clear();
                firstNode.PrevNode = null;
                firstNode.NextNode = null;
                firstNode.Parent = null;
            }
            this.host.FirstNode = null;
            this.host.LastNode = null;
            this.Count = 0;
        }

        public bool Contains(ItemNode item)
        {
            foreach (ItemNode node in this)
            {
                if (node == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes nodes in chain order from arrayIndex onward; an array too short for them fails
        /// with IndexOutOfRangeException partway through.
        /// </summary>
        public void CopyTo(ItemNode[] array, int arrayIndex)
        {
            foreach (ItemNode node in this)
            {
                array[arrayIndex++] = node;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Joins the item's neighbours, or moves the parent's FirstNode or LastNode when the item
        /// sits at an end, then clears its links. It goes through item.Parent rather than host, and
        /// returns true in every path that does not throw.
        /// </summary>
        public bool Remove(ItemNode item)
        {
            ItemNode prevNode = item.PrevNode;
            ItemNode nextNode = item.NextNode;
            if (prevNode != null)
            {
                prevNode.NextNode = nextNode;
            }
            else
            {
                item.Parent.FirstNode = nextNode;
            }
            if (nextNode != null)
            {
                nextNode.PrevNode = prevNode;
            }
            else
            {
                item.Parent.LastNode = prevNode;
            }
            this.Count--;
            item.PrevNode = null;
            item.NextNode = null;
            item.Parent = null;
            return true;
        }

        /// <summary>
        /// A lazy walk along NextNode. The next link is read only after the caller resumes, so
        /// removing the node just yielded clears its NextNode and ends the walk.
        /// </summary>
        public IEnumerator<ItemNode> GetEnumerator()
        {
            if (this.host.FirstNode == null)
            {
                yield break;
            }
            ItemNode ti = this.host.FirstNode;
            while (true)
            {
                if (ti == null)
                {
                    break;
                }
                yield return ti;
                ti = ti.NextNode;
            }
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

    }
}

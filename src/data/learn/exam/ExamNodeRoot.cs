/*
 * Makes an exam tree root enumerable: iterating it yields the root's ExamNode descendants in
 * depth-first pre-order, without allocating a list. The walk moves through FirstNode, NextNode and
 * Parent, each typed as ExamNode by the base class.
 */
using System.Windows.Forms;
using DORDANOR.data.course.items;
using System.Collections.Generic;

namespace DORDANOR.data.learn.exam
{
    public class ExamNodeRoot : ExamNode, IEnumerable<ExamNode>
    {
        public ExamNodeRoot(ItemNode prototype)
            : base(prototype)
        {
        }

        #region Enumerator
        #region IEnumerable Members
        /// <summary>
        /// Yields each node, then goes to its first child, else to its next sibling, else climbs
        /// parents until one has a next sibling. For children A (with A1 and A2) and B the order is
        /// A, A1, A2, B; with no first child nothing is yielded.
        /// </summary>
        public IEnumerator<ExamNode> GetEnumerator()
        {
            ExamNode ti = this.FirstNode;
            if (ti == null)
                yield break;
            do
            {
                yield return ti;

                if (ti.Nodes.Count > 0)
                {
                    ti = ti.FirstNode;
                    continue;
                }

                do
                {
                    if (ti.NextNode != null)
                    {
                        ti = ti.NextNode;
                        break;
                    }

                    ti = ti.Parent;
                }
                while (ti != null);
            }
            while (ti != null);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion
        #endregion Enumerator
    }
}

/*
 * Extends a course tree node with exam results: total time, points, test count, answer components
 * keyed by string and a correctness percentage. The navigation members hide the base ones with new
 * and cast the result to ExamNode. A neighbour that is missing or not an ExamNode therefore comes
 * back as null. CreateTreeNode builds the base tree node and, for a time-limited exam definition,
 * moves both its image indexes four places further.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.data.course.items;

namespace DORDANOR.data.learn.exam
{
    public class ExamNode : ItemNode
    {
        private int _examTimeTotal;
        public int examTimeTotal { get { return _examTimeTotal; } set { _examTimeTotal = value; }}

        private int _examPoints;
        public int examPoints { get { return _examPoints; } set { _examPoints = value; } }

        private int _examNumTests;
        public int examNumTests { get { return _examNumTests; } set { _examNumTests = value; } }

        /// <summary>
        /// Nothing here assigns this dictionary, so it stays null until a caller sets it.
        /// </summary>
        private Dictionary<string, DORDANOR.visualize.components.framework.ComponentAnswer> _answerList;
        public Dictionary<string, DORDANOR.visualize.components.framework.ComponentAnswer> answerList { get { return _answerList; } set { _answerList = value; } }

        private byte _answerCorectness;
        /// <summary>
        /// Stores the value capped at 100, for example 150 is stored as 100 and 73 stays 73.
        /// </summary>
        public byte answerCorectness { get { return _answerCorectness; } set
        {
            if (value < 0) { _answerCorectness = 0; return; }
            if (value > 100) { _answerCorectness = 100; return; }
            _answerCorectness = value;
        }}

        /// <summary>
        /// Write-only shortcut: true stores 100 and false stores 0, both already inside the range
        /// the setter enforces.
        /// </summary>
        public bool isAnswerCorrect { set { _answerCorectness = (byte)(value ? 100 : 0); }}

        /// <summary>
        /// True only for an EXAM_DEFINITION node whose examTimeTotal is above zero; other types or
        /// a total of 0 are not time-limited.
        /// </summary>
        public bool isTimeLimited
        {
            get
            {
                ITEM_TYPE type = this.type;
                if (type == ITEM_TYPE.EXAM_DEFINITION && _examTimeTotal > 0)
                    return true;

                return false;
            }
        }
        public ExamNode(ItemNode prototype)
            : base(prototype)
        {
        }
        #region copy of Learn Tree

        /// <summary>
        /// For time-limited nodes both indexes are raised by 4, so the image shown is the entry
        /// four slots later in the image list attached to the tree.
        /// </summary>
        public override TreeNode CreateTreeNode()
        {
            TreeNode tn = base.CreateTreeNode();
            if (isTimeLimited)
            {
                tn.ImageIndex += 4;
                tn.SelectedImageIndex += 4;
            }
            return tn;
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"), System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        new public ExamNode FirstNode { get { return base.FirstNode as ExamNode; } }
 
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"), System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        new public ExamNode LastNode { get { return base.LastNode as ExamNode; } }
 
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"), System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        new public ExamNode NextNode { get { return base.NextNode as ExamNode; } }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        new public ExamNode Parent { get { return base.Parent as ExamNode; } set { base.Parent = value; }}

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"), System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        new public ExamNode PrevNode { get { return base.PrevNode as ExamNode; } }

        /// <summary>
        /// Returns null when the base search finds nothing or finds a node that is not an ExamNode.
        /// </summary>
        new public ExamNode FindNode(int itemId)
        {
            return base.FindNode(itemId) as ExamNode;
        }
        new public ExamNode NextEnabled() { return base.NextEnabled() as ExamNode; }
        #endregion copy of Learn Tree
    }
}

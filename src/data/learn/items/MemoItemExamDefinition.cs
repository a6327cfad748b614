using System.Collections.Generic;
using DORDANOR.controllers;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.items;
using DORDANOR.forms.navi;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.data.learn.items {
    /// <summary>
    /// Exam summary item that reuses the repetition fields of its base item to store threshold,
    /// scored points, total points and attempts, so these properties and the base scheduling fields
    /// share storage.
    /// </summary>
    public class MemoItemExamDefinition : MemoItemExamTest {
        // In exam final item, lapses define treshold
        // treshold is defined in percentage : 0-100%
        public byte treshold { get { return _lapses; } set { _lapses = value; } }

        // Amount of achieved points
        public int scoredPoints { get { return _newInterval; } set { _newInterval = value; } }

        // Amount of max points to be scored
        public int totalPoints { get { return _usedInterval; } set { _usedInterval = value; } }

        // repeatition counts how many times exam definition slide has y been visited
        public byte attemptsMade { get { return _repetitions; } set { _repetitions = value; } }

        public MemoItemExamDefinition(int courseId) :base(courseId) {
            _type = ITEM_TYPE.EXAM_DEFINITION;
        }

        /// <summary>
        /// Result is in percentages from 0 to 100
        /// </summary>
        public float Result {
            get {
                // A zero total would divide by zero, so an exam with no points reports 0 percent.
                if (totalPoints == 0) return 0;
                // Multiplying by 100f first keeps the division in floating point; 7 of 9 points
                // gives 77.78, not 0 from integer division.
                return 100f * scoredPoints / totalPoints;
            }
        }

        /// <summary>
        /// Passing needs at least one attempt, so a threshold of 0 alone never passes an exam that
        /// was not taken.
        /// </summary>
        public bool isPassed { get { return Result >= treshold && attemptsMade > 0; } }

        public override void reset() {
            base.reset();
            treshold = 0;
            scoredPoints = 0;
            totalPoints = 0;
            attemptsMade = 0;
        }

        public override NaviHelper.CONFIGS getButtonsQuestion(LearnManager.STAGE stage) {
            if (stage == LearnManager.STAGE.REVIEW) 
                return NaviHelper.CONFIGS.QUESTION_RESUME_START;
            return NaviHelper.CONFIGS.QUESTION_EXAM_START;
        }

        /// <summary>
        /// The grade is ignored; only the stored result and attempts decide the outcome, and a
        /// failed exam leaves the status unchanged.
        /// </summary>
        public override void assessItemNew(controllers.interfaces.ILearnData data, byte grade) {
            // Having answered all the questions in the exam Element, if the user scores above specified
            // trashold value, all the items in that exam are considered memorized.
            if (isPassed) {
                _status = ITEM_STATUS.MEMORIZED;
                // Removal uses the page of the item held in data, not this item's own page number.
                data.memoCourse.newRemove(data.memoItem.pageNum); // remove from new items
            }
        }

        public override Dictionary<string, string> verbose() {
            return new Dictionary<string, string>() { 
                { Txt.get("learn.properties.page-number"), pageNum.ToString() }, 
                { Txt.get("learn.properties.status"), ItemStatus.ToLocalizedString(_status) },
                { Txt.get("learn.properties.treshold"), treshold.ToString() },
                { Txt.get("learn.properties.attempts"), attemptsMade.ToString() },
                { Txt.get("learn.properties.points-scored"), scoredPoints.ToString() },
                { Txt.get("learn.properties.points-total"), totalPoints.ToString() },
                { Txt.get("learn.properties.result"), Result.ToString() },
                { Txt.get("learn.properties.passed"), isPassed.ToString() }
            };
        }

        // Serialization of this MemoItem into XML
        protected override void SerializeAttributes(System.Xml.XmlTextWriter xml) {
            // Attribute names here are the XML keys written for this item; reading code must use
            // the same spellings, including "treshold".
            xml.WriteAttributeString("treshold", treshold.ToString());
            xml.WriteAttributeString("scored-points", scoredPoints.ToString());
            xml.WriteAttributeString("total-points", totalPoints.ToString());
            xml.WriteAttributeString("attempts-made", attemptsMade.ToString());
        }
    }
}

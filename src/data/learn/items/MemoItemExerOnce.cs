/*
 * A course item that is asked once as an exercise. Its first assessment stores a grade and either
 * marks it memorized or moves it to the course's final-drill list, where it stays until it gets a
 * grade of 4 or more. Grades are packed as 4-bit slots in a single int, which is written to XML.
 */
using System.Xml;

using DORDANOR.controllers;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;
using DORDANOR.forms.navi;

namespace DORDANOR.data.learn.items
{
    /// <summary>
    /// Represents a single interactive item for a exercice to be asked at unique shot
    /// </summary>
    public class MemoItemExerOnce : MemoItem
    {
        public MemoItemExerOnce(int courseId) : base(courseId)
        {
            this._type = ITEM_TYPE.EXERCISE_ONCE;
        }

        /// <summary>
        /// The setter shifts the stored grades up one 4-bit slot, applies the fixed mask and puts
        /// the new value, clipped to 0..15, in the low slot. The getter reads only that low slot,
        /// so _grades of 53 gives 53 &amp; 15 = 5.
        /// </summary>
        public byte grade
        {
            get { return (byte)(this._grades & 15); }
            set
            {
                this._grades <<= 4;
                this._grades &= 1048560;
                this._grades |= (value & 15);
            }
        }

        /// <summary>
        /// Exposes the whole packed value, which SerializeAttributes writes as a decimal number.
        /// </summary>
        public int grades { get { return this._grades; } set { this._grades = value; } }

        public override void reset()
        {
            base.reset();
            this._grades = 0;
        }

        /// <summary>
        /// The review stage gets the resume variant of the show-answer buttons.
        /// </summary>
        public override NaviHelper.CONFIGS getButtonsQuestion(LearnManager.STAGE stage)
        {
            if (stage == LearnManager.STAGE.REVIEW)
                return NaviHelper.CONFIGS.QUESTION_RESUME_SHOW;
            else
                return NaviHelper.CONFIGS.QUESTION_SHOW_ANSWER;
        }

        public override void assessItemNew(ILearnData data, byte gr)
        {
            // Assigns the raw grade, which replaces the whole packed history instead of shifting
            // it in through the grade setter.
            this._grades = gr;

            this._lastRepetition = _today;
            // The item leaves the course's new list, by its page number, whatever the grade.
            data.memoCourse.newRemove(data.memoItem.pageNum);

            // Grades of 4 and up count as learned; a grade of 3, for example, puts the item on the
            // course's drill list.
            if (gr >= 4)
            {
                this.status = ITEM_STATUS.MEMORIZED;
            }
            else
            {
                this.status = ITEM_STATUS.FINAL_DRILL;
                data.memoCourse.drillsAdd(data.memoItem.pageNum);
            }

            data.stageIndex = 0;
        }

        /// <summary>
        /// Drill grades are not stored in _grades. Only a grade of 4 or more ends the drill and
        /// stamps the repetition date; otherwise the learning data moves to its next stage index.
        /// </summary>
        public override void assessItemDrill(ILearnData data, byte grade)
        {
            if (grade >= 4)
            {
                data.memoCourse.drillsRemove(data.memoItem.pageNum);
                this.status = ITEM_STATUS.MEMORIZED;
                this._lastRepetition = _today;
            }
            else
            {
                data.stageIndex += 1;
            }
        }

        protected override void SerializeAttributes(System.Xml.XmlTextWriter xml)
        {
            xml.WriteAttributeString("grades", _grades.ToString());
        }
    }
}

/*
 * Abstract base for one course page's learning record, holding its status, last repetition day,
 * intervals, grades and factors. The static create picks a subclass by item type, and subclasses
 * supply the navigation buttons, extra XML attributes and any changes to reset and assessment.
 * Each instance prepares its own SQLite update and insert statements in the constructor; save
 * tries the update first and inserts only when no row changed. loadFromReader fills the state from
 * a row by column position, and Serialize writes an XML element only for items revised on or after
 * a given day.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using DORDANOR.data.learn.plan;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.controllers.interfaces;


using System.Data.SQLite;
using DORDANOR.forms.navi;

namespace DORDANOR.data.learn.items
{
	[DebuggerDisplay("Num={pageNum}, Type={type}, Status={status}")]
	public abstract class MemoItem : IDisposable
    {
        public int pageIndex;

        #region ATTRIBUTES

        protected int _courseId;
        protected int _pageNum;
        protected ITEM_TYPE _type;

        protected ITEM_STATUS _status;
		protected bool _disabled;
		protected int _lastRepetition;
		/// <summary>
		/// Current day as a day count; reset and every assess method copy it into _lastRepetition,
		/// so it must be set before they run.
		/// </summary>
		protected int _today;

		protected int _newInterval;
        protected int _usedInterval;
        /// <summary>
        /// Only loadFromReader sets this, to the interval just read, so it keeps the loaded value
        /// while _newInterval may be changed later.
        /// </summary>
        protected int _oldInterval;

        protected float _requestedFI;

        protected byte _firstGrade;
        protected byte _repetitions;
        protected byte _lapses;
        protected int _grades;
        protected float _aFactor;
        protected float _uFactor;

		protected float _estimatedFI;
		protected float _expectedFI;

		protected float _normalizedGrade;
		protected float _repetitionsCategory;

		protected short _flags;

        /// <summary>
        /// Each item owns these two prepared statements until Dispose releases them.
        /// </summary>
        private SQLiteCommand cmdInsert;
        private SQLiteCommand cmdUpdate;

        #endregion

        #region GETTERS

        public int courseId { get { return _courseId; } set { _courseId = value; } }
		public int pageNum { get { return _pageNum; } set { _pageNum = value; } }
        public ITEM_TYPE type { get { return _type; } }
        public ITEM_STATUS status { get { return _status; } set { _status = value; } }
        /// <summary>
        /// True for every status except UNTOUCHED; Serialize relies on it to skip items never
        /// studied.
        /// </summary>
        public bool isRevised { get { return _status != ITEM_STATUS.UNTOUCHED; } }

		public bool disabled { get { return _disabled; } set { _disabled = value; } }
		public int lastRepetition { get { return _lastRepetition; } set { _lastRepetition = value; } }
		public int today { get { return _today; } set { _today = value; } }

       	public float requestedFI { get { return _requestedFI; } set { _requestedFI = value; } }

        private bool _isPrioritized;
        private bool _isQueued;

        public bool isPrioritized { get { return _isPrioritized; } }
        public bool isQueued { get { return _isQueued; } }

        #endregion

        public abstract DORDANOR.forms.navi.NaviHelper.CONFIGS getButtonsQuestion(DORDANOR.controllers.LearnManager.STAGE stage);

        protected abstract void SerializeAttributes(System.Xml.XmlTextWriter xml);

        /// <summary>
        /// The $-prefixed names in both statements are filled by setDbParamsForSave; the update
        /// matches the row on CourseId and PageNum.
        /// </summary>
        protected MemoItem(int courseId)
        {
            this._courseId = courseId;
 
            SQLite db = SQLite.getInstance();
            cmdInsert = db.prepareQuery("INSERT INTO Items (CourseId, PageNum, Type, Disabled, Status, LastRepetition, NextRepetition, AFactor, EstimatedFI, ExpectedFI, FirstGrade, Flags, Grades, Lapses, NewInterval, NormalizedGrade, Repetitions, RepetitionsCategory, UFactor, UsedInterval, PendingDate ) VALUES ($CourseId, $PageNum, $Type, $Disabled, $Status, $LastRepetition, $NextRepetition, $AFactor, $EstimatedFI, $ExpectedFI, $FirstGrade, $Flags, $Grades, $Lapses, $NewInterval, $NormalizedGrade, $Repetitions, $RepetitionsCategory, $UFactor, $UsedInterval, $PendingDate)");
            cmdUpdate = db.prepareQuery("UPDATE Items SET Type = $Type, Disabled = $Disabled, Status = $Status, LastRepetition = $LastRepetition, NextRepetition = $NextRepetition, AFactor = $AFactor, EstimatedFI = $EstimatedFI, ExpectedFI = $ExpectedFI, FirstGrade = $FirstGrade, Flags = $Flags, Grades = $Grades, Lapses = $Lapses, NewInterval = $NewInterval, NormalizedGrade = $NormalizedGrade, Repetitions = $Repetitions, RepetitionsCategory = $RepetitionsCategory, UFactor = $UFactor, UsedInterval = $UsedInterval, PendingDate = $PendingDate WHERE CourseId = $CourseId AND PageNum = $PageNum");
        }

        /// <summary>
        /// _type is not set here; reset(ItemNode) or loadFromReader fills it later. Any unlisted
        /// type falls back to a repeatable exercise.
        /// </summary>
        public static MemoItem create(ITEM_TYPE type, int courseId)
        {
            switch (type)
            {
                case ITEM_TYPE.EXERCISE_ONCE: return new MemoItemExerOnce(courseId);
                case ITEM_TYPE.EXERCISE_REPEATIBLE: return new MemoItemExerRepeatible(courseId);
                case ITEM_TYPE.PRESENTATION: return new MemoItemPresentation(courseId);
                case ITEM_TYPE.EXAM_DEFINITION: return new MemoItemExamDefinition(courseId);
                case ITEM_TYPE.EXAM_GROUP: return new MemoItemExamGroup(courseId);
                case ITEM_TYPE.EXAM_TEST: return new MemoItemExamTest(courseId);
                case ITEM_TYPE.EXAM_PRESENTATION: return new MemoItemExamPresentation(courseId);
                default: return new MemoItemExerRepeatible(courseId);
            }
        }

		/// <summary>
		/// Marks the item as not yet studied and stamps it with _today.
		/// </summary>
		public virtual void reset()
		{			
			_status = ITEM_STATUS.UNTOUCHED;
            _lastRepetition = _today;
		}

        /// <summary>
        /// The virtual reset runs first so subclass clearing happens before page number, type and
        /// disabled flag are copied from the node.
        /// </summary>
        public void reset(ItemNode ti)
        {
            this.reset();
            _pageNum = ti.pageNum;
            _type = ti.type;
            _disabled = ti.disabled;
        }

		/// <summary>
		/// Removes the page of data.memoItem from the course's repetition list, then marks the item
		/// memorized on _today; the grade is ignored here and left to overrides.
		/// </summary>
		public virtual void assessItemRepetition(ILearnData data, byte grade)
		{
			data.memoCourse.repsRemove(data.memoItem.pageNum);
			_status = ITEM_STATUS.MEMORIZED;
			_lastRepetition = _today;
		}

        /// <summary>
        /// Same pattern as assessItemRepetition, but removes the page from the course's new-items
        /// list.
        /// </summary>
        public virtual void assessItemNew(ILearnData data, byte grade)
        {
			data.memoCourse.newRemove(data.memoItem.pageNum);
			_status = ITEM_STATUS.MEMORIZED;
			_lastRepetition = _today;
        }

        /// <summary>
        /// Same pattern again, removing the page from the course's drill list.
        /// </summary>
        public virtual void assessItemDrill(ILearnData data, byte grade)
        {
            data.memoCourse.drillsRemove(data.memoItem.pageNum);
            _status = ITEM_STATUS.MEMORIZED;
            _lastRepetition = _today;
        }

		/// <summary>
		/// Keys are localized labels, so two entries with the same label text would make Add throw.
		/// </summary>
		public virtual Dictionary<string, string> verbose()
		{
			Dictionary<string, string> dict = new Dictionary<string,string>();

			dict.Add(Txt.get("learn.properties.page-number"), pageNum.ToString());
			dict.Add(Txt.get("learn.properties.status"), ItemStatus.ToLocalizedString(_status));

			return dict;
		}

		public void Serialize(System.Xml.XmlTextWriter xml, int date)
		{
			// With date 100, an item last repeated on day 99 is skipped, and one repeated on day
			// 100 is written if its status is not UNTOUCHED.
			if (_lastRepetition >= date && this.isRevised)
			{
                xml.WriteStartElement("memo-item");
                xml.WriteAttributeString("page-num", this.pageNum.ToString());

                xml.WriteAttributeString("status", ItemStatus.ToString(_status));
				// _lastRepetition is a day count, turned back into a calendar date and written as
				// yyyy-MM-dd.
				xml.WriteAttributeString("date", XmlConvert.ToString(DateInDays.fromDays(_lastRepetition), "yyyy-MM-dd"));

                // Subclass attributes must be written here, before WriteEndElement closes the
                // element.
                this.SerializeAttributes(xml);

                xml.WriteEndElement();
			}
		}

        /// <summary>
        /// The update runs first; a result of zero or less means no row exists for this course and
        /// page, so the same values are then inserted.
        /// </summary>
        public void save()
        {
            SQLite sqlite = SQLite.getInstance();
            sqlite.setCommand(cmdUpdate);
            
            setDbParamsForSave();

            if (sqlite.executeNonQuery() <= 0)
            {
                sqlite.setCommand(cmdInsert);
                // Parameters are added again after switching to the insert command so that command
                // gets its own values.
                setDbParamsForSave();

                sqlite.insert();
            }
        }

        private void setDbParamsForSave()
        {
            SQLite sqlite = SQLite.getInstance();
            sqlite.addParam("CourseId", _courseId);
            sqlite.addParam("PageNum", _pageNum);
            sqlite.addParam("Type", _type);
            sqlite.addParam("Disabled", _disabled);
            sqlite.addParam("Status", _status);
            sqlite.addParam("LastRepetition", _lastRepetition);
            // Stored rather than read back: last repetition 500 plus new interval 7 saves 507.
            sqlite.addParam("NextRepetition", _lastRepetition + _newInterval);
            sqlite.addParam("AFactor", _aFactor);
            sqlite.addParam("EstimatedFI", _estimatedFI);
            sqlite.addParam("ExpectedFI", _expectedFI);
            sqlite.addParam("FirstGrade", _firstGrade);
            sqlite.addParam("Flags", _flags);
            sqlite.addParam("Grades", _grades);
            sqlite.addParam("Lapses", _lapses);
            sqlite.addParam("NewInterval", _newInterval);
            sqlite.addParam("NormalizedGrade", _normalizedGrade);
            sqlite.addParam("Repetitions", _repetitions);
            // The float is cast to short, so 2.9 is stored as 2.
            sqlite.addParam("RepetitionsCategory", (short)_repetitionsCategory);
            sqlite.addParam("UFactor", _uFactor);
            sqlite.addParam("UsedInterval", _usedInterval);
            // PendingDate is written as null on each save, whether the row is updated or inserted.
            sqlite.addParam("PendingDate", null);
        }

        /// <summary>
        /// Columns are read by position, so the query must return PageNum, Type, Disabled, Status,
        /// LastRepetition, AFactor, EstimatedFI, ExpectedFI, FirstGrade, Flags, Grades, Lapses,
        /// NewInterval, NormalizedGrade, Repetitions, RepetitionsCategory, UFactor, UsedInterval,
        /// then the two flag columns. CourseId is not read and keeps the constructor's value.
        /// </summary>
        public void loadFromReader(SQLiteDataReader reader)
        {
            _pageNum = reader.GetInt32(0);
            _type = (ITEM_TYPE)reader.GetInt16(1);
            _disabled = reader.GetBoolean(2);
            _status = (ITEM_STATUS)reader.GetInt16(3);
            _lastRepetition = reader.GetInt32(4);
            _aFactor = reader.GetFloat(5);
            // A stored factor of zero is replaced with 3.
            if (_aFactor == 0)
            {
                _aFactor = 3f;
            }
            _estimatedFI = reader.GetFloat(6);
            _expectedFI = reader.GetFloat(7);
            _firstGrade = (byte)reader.GetInt16(8);
            _flags = reader.GetInt16(9);
            _grades = reader.GetInt32(10);
            _lapses = (byte)reader.GetInt16(11);
            _newInterval = reader.GetInt32(12);
            _oldInterval = _newInterval;
            _normalizedGrade = reader.GetFloat(13);
            _repetitions = (byte)reader.GetInt16(14);
            _repetitionsCategory = (short)reader.GetFloat(15);
            _uFactor = reader.GetFloat(16);
            _usedInterval = reader.GetInt32(17);
            // Only whether column 18 is null matters; its value is not read.
            _isPrioritized = !reader.IsDBNull(18);
            // Any count above zero marks the item as queued.
            _isQueued = reader.GetInt32(19) > 0;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When called with disposing false, nothing is released. Both fields are set to null after
        /// disposal, so a second Dispose call skips them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (cmdInsert != null)
                {
                    cmdInsert.Dispose();
                    cmdInsert = null;
                }
                if (cmdUpdate != null)
                {
                    cmdUpdate.Dispose();
                    cmdUpdate = null;
                }
            }
        }

        #endregion
    }
}

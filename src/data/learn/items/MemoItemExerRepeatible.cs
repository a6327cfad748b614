/*
 * A repeatable exercise item that keeps its own spaced-repetition state and moves itself between
 * memorized and final-drill status as answers are graded. That state covers intervals, repetition
 * and lapse counts, several float factors, a packed history of the last five grades, and two
 * flags. The new and repetition assess methods point the course engine's Item at this object and
 * store the grade. They then call InitializeOptRec, ComputeNewInterval and CommitOptRec in that
 * order, and only afterwards read grade to pick the status. A failed answer puts the page on the
 * course's drill list, and the drill method takes it off once passed. verbose lists the same state
 * as localized label/value pairs, and SerializeAttributes writes it as XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DORDANOR.controllers;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.plan;
using DORDANOR.forms.navi;

namespace DORDANOR.data.learn.items
{
	public class MemoItemExerRepeatible : MemoItem
	{
		#region properties

		public int newInterval {		// recommended interval by algorithm
			get {return _newInterval;}
			set {_newInterval=value;}
		}

		public int usedInterval {		// used interval when entering memorized
			get {return _usedInterval;}
			set {_usedInterval=value;}
		}

		public int oldInterval {
			get {return _oldInterval;}
			set {_oldInterval=value;}
		}

		public byte repetitions {
			get {return _repetitions;}
			set {_repetitions=value;}
		}

		public byte lapses {
			get {return _lapses;}
			set {_lapses=value;}
		}

		public byte firstGrade {
			get {return _firstGrade;}
			set {_firstGrade=value;}
		}

		public float aFactor {
			get {return _aFactor;}
			set {_aFactor=value;}
		}

		public float uFactor {
			get {return _uFactor;}
			set {_uFactor=value;}
		}
		
		public float estimatedFI {
			get {return _estimatedFI;}
			set {_estimatedFI=value;}
		}
		
		public float expectedFI {
			get {return _expectedFI;}
			set {_expectedFI=value;}
		}

		public float normalizedGrade {
			get {return _normalizedGrade;}
			set {_normalizedGrade=value;}
		}

		public float repetitionsCategory {
			get {return _repetitionsCategory;}
			set {_repetitionsCategory=value;}
		}
		
		/// <summary>
		/// Five grades are packed into the low 20 bits, 4 bits each, with the newest in the lowest
		/// nibble, which the getter returns. The setter shifts the history left, masks it back to
		/// 20 bits, and ORs in the new grade's low 4 bits. For example, 0x12345 with grade 6
		/// becomes 0x123450, then 0x23450, then 0x23456. Values above 15 keep only their low 4
		/// bits.
		/// </summary>
		public byte grade {
			get {return (byte)(_grades & 0xF);}
			set {
				_grades <<= 4;
				_grades &= 0xFFFF0;
				_grades |= (byte)(value & 0xF);
			}
		}
		
		/// <summary>
		/// This is the raw packed grade history, as stored in and restored from the grades XML
		/// attribute.
		/// </summary>
		public int grades {
			get {return _grades;}
			set {_grades=value;}
		}
		
		/// <summary>
		/// All five nibbles are summed and divided by 5, even when fewer grades have been recorded,
		/// so empty slots count as zero. For example, with only 5 and 4 stored (0x00054), the
		/// result is 9/5 = 1.8.
		/// </summary>
		public float avgGrade {
			get {
				float avg = 0;
				avg += ((_grades & 0xF0000) >> (4*4));
				avg += ((_grades & 0x0F000) >> (3*4));
				avg += ((_grades & 0x00F00) >> (2*4));
				avg += ((_grades & 0x000F0) >> (1*4));
				avg += ((_grades & 0x0000F) >> (0*4));
				return avg / 5f;
			}
		}
		
		// flags
		[Flags]
		private enum FLAGS : short {
			NONE = 0,
			KNOWN_EARLIER = 1,
			TAUGHT = 2,
		}
		
		public Int16 flags {
			get {return _flags;}
			set {_flags = value;}
		}

		/// <summary>
		/// Only the KNOWN_EARLIER bit is set or cleared here, and every other bit in _flags is left
		/// as it was.
		/// </summary>
		public bool flagKnownEarlier {
			get {
				return (_flags & (Int16)FLAGS.KNOWN_EARLIER) > 0;
			}
			set {
				if (value) _flags |= (Int16)FLAGS.KNOWN_EARLIER;
				else _flags &= (Int16)~FLAGS.KNOWN_EARLIER;
			}
		}
		/// <summary>
		/// Item learned in course. Flags was newly introduced. It is true when avgGrade >=4 and it was repeatedly been thought.
		/// </summary>
		public bool flagTaught {
			get {
				return (_flags & (Int16)FLAGS.TAUGHT) > 0;
			}
			set {
				if (value) _flags |= (Int16)FLAGS.TAUGHT;
				else _flags &= (Int16)~FLAGS.TAUGHT;
			}
		}
		#endregion
		#region constructor
		/// <summary>
		/// Each new instance is tagged as a repeatable exercise. The copy constructor goes through
		/// this constructor as well, and then overwrites the type with the prototype's.
		/// </summary>
		public MemoItemExerRepeatible(int courseId) 
			: base(courseId) {
			_type = ITEM_TYPE.EXERCISE_REPEATIBLE;
		}
		/// <summary>
		/// Base and repetition fields are copied straight from the prototype's fields, so the
		/// setters do not run. In particular, grades is assigned whole rather than through the
		/// shifting grade setter.
		/// </summary>
		public MemoItemExerRepeatible(MemoItemExerRepeatible prototype)
			: this(prototype.courseId) {
			_pageNum = prototype._pageNum;
			_type = prototype._type;
			_status = prototype._status;
			_disabled = prototype._disabled;

			_newInterval = prototype._newInterval;	// recommended interval by algorithm
			_usedInterval = prototype._usedInterval;		// used interval when entering memorized
			_requestedFI = prototype._requestedFI;
			_firstGrade = prototype._firstGrade;
			_repetitions = prototype._repetitions;
			_lapses = prototype._lapses;
			_grades = prototype._grades;
			_lastRepetition = prototype._lastRepetition;
			_aFactor = prototype._aFactor;
			_uFactor = prototype._uFactor;
			_estimatedFI = prototype._estimatedFI;
			_expectedFI = prototype._expectedFI;
			_normalizedGrade = prototype._normalizedGrade;
			_repetitionsCategory= prototype._repetitionsCategory;

			_today = prototype._today;
		}
		
		#endregion
		
		/// <summary>
		/// After the base reset, the grade history is zeroed so that grade and avgGrade both read
		/// 0. The static engine then initializes the item's algorithm fields.
		/// </summary>
		public override void reset() {
			base.reset();
			_grades = 0;
			SMEngine.InitializeItem(this);
		}
		#region interfaces, overrides
		/// <summary>
		/// During the review stage the question buttons offer resume/show. Every other stage offers
		/// show-answer.
		/// </summary>
		public override NaviHelper.CONFIGS getButtonsQuestion(LearnManager.STAGE stage) {
			switch (stage) {
				case LearnManager.STAGE.REVIEW: return NaviHelper.CONFIGS.QUESTION_RESUME_SHOW;
				default: return NaviHelper.CONFIGS.QUESTION_SHOW_ANSWER;
			}
		}
		/// <summary>
		/// The page is first taken off the course's repetition list. The grade is stored before the
		/// three engine calls, and the status is chosen from grade once those calls have finished.
		/// </summary>
		public override void assessItemRepetition(ILearnData data, byte gr) {
			data.memoCourse.repsRemove(data.memoItem.pageNum);
			data.memoCourse.engine.Item = this;
			grade = gr;
			data.memoCourse.engine.InitializeOptRec();
			data.memoCourse.engine.ComputeNewInterval();
			data.memoCourse.engine.CommitOptRec();
			// A grade of 4 or more counts as a pass. A lower grade clears flagKnownEarlier and
			// sends the item to the final drill list.
			if (grade >= 4) { // item passed
				_status = ITEM_STATUS.MEMORIZED;
			}
			else { // item failed
				_status = ITEM_STATUS.FINAL_DRILL;
				flagKnownEarlier = false;
				data.memoCourse.drillsAdd(data.memoItem.pageNum);
			}
			// flagTaught is set only when the five-grade average reaches 4 and the item was not
			// known earlier. For example, 0x55544 gives 23/5 = 4.6, which qualifies. Any average
			// below 4 clears the flag.
			if (avgGrade >= 4) {
				if (!flagKnownEarlier && !flagTaught) {
					flagTaught = true;
				}
			} else {
				flagTaught = false;
			}
			// The learning stage restarts at 0 for the next item.
			data.stageIndex = 0;
		}
		/// <summary>
		/// The page is taken off the course's new list first. The engine then runs in the same
		/// order as for a repetition.
		/// </summary>
		public override void assessItemNew(ILearnData data, byte gr) {
			data.memoCourse.newRemove(data.memoItem.pageNum);
			data.memoCourse.engine.Item = this;
			grade = gr;
			data.memoCourse.engine.InitializeOptRec();
			data.memoCourse.engine.ComputeNewInterval();
			data.memoCourse.engine.CommitOptRec();
			// Passing on first sight marks the item as known earlier and not taught. While
			// flagKnownEarlier stays true, later repetitions cannot set flagTaught. Only a failed
			// repetition clears flagKnownEarlier.
			if (grade >= 4) { // item passed
				_status = ITEM_STATUS.MEMORIZED;
				flagKnownEarlier = true;
				flagTaught = false;
			}
			else { // item failed
				_status = ITEM_STATUS.FINAL_DRILL;
				flagKnownEarlier = false;
				data.memoCourse.drillsAdd(data.memoItem.pageNum);
			}
			data.stageIndex = 0;
		}
		/// <summary>
		/// The parameter shadows the grade property, so drills never add to the grade history and
		/// never call the engine. A pass removes the page from the drills and marks the item
		/// memorized. A fail only advances stageIndex, and the status stays as it was.
		/// </summary>
		public override void assessItemDrill(ILearnData data, byte grade) {
			if (grade >= 4) { // item passed
				data.memoCourse.drillsRemove(data.memoItem.pageNum);
				_status = ITEM_STATUS.MEMORIZED;
			}
			else
				data.stageIndex ++;
		}
		
		/// <summary>
		/// The keys are localized labels. An unset used interval and unset dates show "-". The next
		/// repetition day is the last repetition day plus newInterval, so day 100 with interval 7
		/// gives day 107 converted to a date.
		/// </summary>
		public override Dictionary<string, string> verbose() {
			return new Dictionary<string, string>(){
				{Txt.get("learn.properties.page-number"),pageNum.ToString()},
				{Txt.get("learn.properties.status"),ItemStatus.ToLocalizedString(_status)},
				{Txt.get("learn.properties.new-interval"),_newInterval.ToString()},
				{Txt.get("learn.properties.used-interval"),_usedInterval>0? _usedInterval.ToString():"-"},
				{Txt.get("learn.properties.repetitions"),_repetitions.ToString()},
				{Txt.get("learn.properties.lapses"),_lapses.ToString()},
				{Txt.get("learn.properties.last-repetition"),_lastRepetition>0?DateInDays.fromDays(_lastRepetition).ToShortDateString():"-"},
				{Txt.get("learn.properties.next-repetition"),(_lastRepetition>0&&_newInterval>0)?DateInDays.fromDays(_lastRepetition+_newInterval).ToShortDateString():"-"},
				{Txt.get("learn.properties.first-grade"),_firstGrade.ToString()},
				{Txt.get("learn.properties.last-grade"),grade.ToString()},
				{Txt.get("learn.properties.average-grade"),avgGrade.ToString("0.000")},
				{Txt.get("learn.properties.requested-fi"),_requestedFI.ToString()},
				{Txt.get("learn.properties.estimated-fi"),_estimatedFI.ToString("0.000")},
				{Txt.get("learn.properties.expected-fi"),_expectedFI.ToString("0.000")},
				{Txt.get("learn.properties.a-factor"),aFactor.ToString("0.000")},
				{Txt.get("learn.properties.u-factor"),uFactor.ToString("0.000")},
				{Txt.get("learn.properties.normalized-grade"),normalizedGrade.ToString("0.000")},
				{Txt.get("learn.properties.repetitions-category"),repetitionsCategory.ToString("0.000")},
				
			};
		}
		
		/// <summary>
		/// Each value is written with its default ToString. grades goes out as a single integer, so
		/// the whole five-grade history is stored in one attribute.
		/// </summary>
		protected override void SerializeAttributes(XmlTextWriter xml) {
			xml.WriteAttributeString("new-interval", _newInterval.ToString());
			xml.WriteAttributeString("used-interval", _usedInterval.ToString());
			xml.WriteAttributeString("requested-fi", _requestedFI.ToString());
			xml.WriteAttributeString("first-grade", _firstGrade.ToString());
			xml.WriteAttributeString("repetitions", _repetitions.ToString());
			xml.WriteAttributeString("lapses", _lapses.ToString());
			xml.WriteAttributeString("grades", _grades.ToString());
			xml.WriteAttributeString("a-factor", _aFactor.ToString());
			xml.WriteAttributeString("u-factor", _uFactor.ToString());
			xml.WriteAttributeString("estimated-fi", _estimatedFI.ToString());
			xml.WriteAttributeString("expected-fi", _expectedFI.ToString());
			xml.WriteAttributeString("normalized-grade", _normalizedGrade.ToString());
			xml.WriteAttributeString("repetitions-category", _repetitionsCategory.ToString());
		}

		#endregion
	}
}

/*
 * Holds three lists of integer item ids (repetitions, new items and drills) for a learning stage,
 * plus a daily new-item quota, a count of items done today, a day value and a page number, as a
 * base for subclasses. Each add method skips an id already in its list, and each remove drops the
 * first match or does nothing when the id is absent.
 */
using System;
using System.Collections.Generic;

using DORDANOR.data.learn.course.interfaces;
using DORDANOR.data.learn.plan.interfaces;

namespace DORDANOR.data.learn.course
{
    /// <summary>
    /// Shows the three list sizes in the debugger instead of the type name.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("#Reps={_reps.Count}, #New={_new.Count}, #Drills={_drills.Count}")]
    public abstract class StageLists
    {
        protected short _newItemsDaily;
        protected short _todayItemsDone;
        protected int _today;
        protected int _lastPageNum;
        private List<int> _reps;
        private List<int> _new;
        private List<int> _drills;

        public short newItemsDaily { get { return _newItemsDaily; } set { _newItemsDaily = value; } }
        public short todayItemsDone { get { return _todayItemsDone; } set { _todayItemsDone = value; } }
        public int today { get { return _today; } set { _today = value; } }
        public int lastPageNum { get { return _lastPageNum; } set { _lastPageNum = value; } }
        public int repsCount { get { return _reps.Count; } }
        public int newCount { get { return _new.Count; } }
        public int drillsCount { get { return _drills.Count; } }
        /// <summary>
        /// An id present in two lists is counted once for each list.
        /// </summary>
        public int totalCount { get { return _reps.Count + _new.Count + _drills.Count; } }

        public StageLists() 
        {
            _reps = new List<int>();
            _new = new List<int>();
            _drills = new List<int>();

						// New stages start with a quota of ten new items per day until the setter
						// changes it.
						_newItemsDaily = 10;
        }

        public void repsAdd(int item)
        {
            // Contains scans the whole list, so adding gets slower as the list grows.
            if (!_reps.Contains(item))
            {
                _reps.Add(item);
            }
        }
        public void repsRemove(int item)
        {
            _reps.Remove(item);
        }
        /// <summary>
        /// The index must be between 0 and repsCount - 1, or List throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int repsGet(int index)
        {
            return _reps[index];
        }
        /// <summary>
        /// Returns the list field itself, so items added through it bypass the duplicate check in
        /// repsAdd.
        /// </summary>
        public List<int> repsGet()
        {
            return _reps;
        }

        public void newAdd(int item)
        {
            if (!_new.Contains(item))
            {
                _new.Add(item);
            }
        }
        public void newRemove(int item)
        {
            _new.Remove(item);
        }
        public int newGet(int index)
        {
            return _new[index];
        }
        public List<int> newGet()
        {
            return _new;
        }

        public void drillsAdd(int item)
        {
            if (!_drills.Contains(item))
            {
                _drills.Add(item);
            }
        }
        public void drillsRemove(int item)
        {
            _drills.Remove(item);
        }
        public int drillsGet(int index)
        {
            return _drills[index];
        }
        public List<int> drillsGet()
        {
            return _drills;
        }
        
        public void drillsShuffle()
        {
            Shuffler.shuffle(_drills);
        }

        /// <summary>
        /// Only empties the lists; the quota, the count done today, today and lastPageNum keep
        /// their values.
        /// </summary>
        public void clearAll()
        {
            _reps.Clear();
            _new.Clear();
            _drills.Clear();
        }
    }
}

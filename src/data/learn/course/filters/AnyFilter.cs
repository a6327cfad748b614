/*
 * Base for learning-queue filters: it holds the course id, sorting and enabled exercise subtypes,
 * lets each mode decide an item's queue order through updateQueueOrder, and builds the matching
 * filter in create.
 */
using System.Collections.Generic;
using DORDANOR.data.course;
using DORDANOR.data.course.items;

namespace DORDANOR.data.learn.course.filters
{
    public abstract class AnyFilter
    {
        public enum MODE
        {
            LEVEL,
            EXAM,
            CATEGORY
        }

        public abstract MODE mode { get; }

        protected int _courseId;
        protected List<int> _subtypes;
        protected COURSE_SORTING _sorting;

        public abstract int updateQueueOrder(ItemNode it, int queueOrder);

        public COURSE_SORTING sorting
        {
            get { return _sorting; }
        }

        /// <summary>
        /// Only EXAM yields an ExamFilter with the given id; LEVEL, CATEGORY and any other value
        /// fall through to a LevelFilter, which is not given the id.
        /// </summary>
        public static AnyFilter create(MODE filter, COURSE_SORTING sorting, int id, MemoCourse mc)
        {
            switch (filter)
            {
                case MODE.EXAM:
                    return new ExamFilter(mc.id, id, sorting, mc.getEnabledSubtypes());
                default:
                    return new LevelFilter(mc.id, sorting, mc.getEnabledSubtypes());
            }
        }

        /// <summary>
        /// Subtypes at or below 0, and from 1000 up, always pass; subtype 5, say, passes only if it
        /// is in the enabled list.
        /// </summary>
        public bool isExerciseTypeEnabled(int subtype)
        {
            return (subtype <= 0 || subtype >= 1000 || _subtypes.Contains(subtype));
        }
    }
}

/*
 * Exam-mode filter: an item keeps its queue order only when it belongs to the chosen exam's subset
 * and its subtype is enabled, and gets 0 otherwise.
 */
using System.Collections.Generic;
using DORDANOR.data.course;
using DORDANOR.data.course.items;

namespace DORDANOR.data.learn.course.filters
{
    public class ExamFilter : AnyFilter
    {
        public override MODE mode
        {
            get { return MODE.EXAM; }
        }

        private int _examId;

        public int id
        {
            get { return _examId; }
        }

        public ExamFilter(int courseId, int id, COURSE_SORTING sorting, List<int> subtypes)
        {
            _courseId = courseId;
            _sorting = sorting;
            _examId = id;
            _subtypes = subtypes;
        }

        public override int updateQueueOrder(ItemNode it, int queueOrder)
        {
            // Items of subtype 0 skip the subset test and also pass isExerciseTypeEnabled, so they
            // always keep queueOrder.
            if (it.subtypeId != 0 && !it.InSubset(_examId))
                return 0;

            if (!isExerciseTypeEnabled(it.subtypeId))
                return 0;

            return queueOrder;
        }
    }
}

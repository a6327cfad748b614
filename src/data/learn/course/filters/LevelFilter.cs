/*
 * A filter with mode LEVEL that stores the course id, sorting and subtypes in its base fields.
 * When queueing, it returns 0 for items whose subtype is not enabled and otherwise keeps the given
 * order.
 */
using System.Collections.Generic;
using DORDANOR.data.course;
using DORDANOR.data.course.items;

namespace DORDANOR.data.learn.course.filters
{
    public class LevelFilter : AnyFilter
    {
        public override AnyFilter.MODE mode
        {
            get
            {
                return AnyFilter.MODE.LEVEL;
            }
        }


        public LevelFilter(int courseId, COURSE_SORTING sorting, List<int> subtypes)
        {
            _courseId = courseId;
            _sorting = sorting;
            _subtypes = subtypes;
        }


        public override int updateQueueOrder(ItemNode it, int queueOrder)
        {
            if (!isExerciseTypeEnabled(it.subtypeId))
                return 0;

            return queueOrder;
        }
    }
}

/*
 * Category-mode filter that keeps a parent page id and returns queue order unchanged, except that
 * items with a disabled exercise subtype get order 0.
 */
using System.Collections.Generic;
using DORDANOR.data.course.items;
using DORDANOR.data.course;

namespace DORDANOR.data.learn.course.filters
{
    public class CategoryFilter : AnyFilter
    {
        private int _parentId;

        public override MODE mode
        {
            get { return MODE.CATEGORY; }
        }

        public CategoryFilter(int courseId, int parentId, COURSE_SORTING sorting, List<int> subtypes)
        {
            _courseId = courseId;
            _sorting = sorting;
            // A zero or negative parent id is stored as 0.
            _parentId = parentId > 0 ? parentId : 0;
            _subtypes = subtypes;
        }

        /// <summary>
        /// For example, queue order 5 stays 5 for an enabled subtype and becomes 0 for a disabled
        /// one.
        /// </summary>
        public override int updateQueueOrder(ItemNode it, int queueOrder)
        {
            if (!isExerciseTypeEnabled(it.subtypeId))
            {
                return 0;
            }
            return queueOrder;
        }
    }
}

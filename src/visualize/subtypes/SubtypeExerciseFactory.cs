/*
 * Builds the exercise object for an item subtype, choosing one of six classes by subtype.id.
 */
using DORDANOR.data.course.items;
using DORDANOR.controllers.interfaces;

namespace DORDANOR.visualize.subtypes
{
    public static class SubtypeExerciseFactory
    {
        public static AnySubtypeExerscise Create(Subtype subtype,
            ICourseData data)
        {
            // Returns null for a missing subtype, an id of 0 or below, a subtype with no parts, or
            // item data with no body parts, so no exercise class gets empty input; data itself
            // must not be null.
            if (subtype == null || subtype.id <= 0 || subtype.parts.Count == 0 ||
                data.itemBody.parts == null || data.itemBody.parts.Count == 0)
            {
                return null;
            }

            switch (subtype.id)
            {
                case 1:
                    return new Subtype1Exercise(subtype, data);

                case 2:
                    return new Subtype2Exercise(subtype, data);

                case 3:
                    return new Subtype3Exercise(subtype, data);

                case 4:
                    return new Subtype4Exercise(subtype, data);

                case 5:
                    return new Subtype5Exercise(subtype, data);

                case 6:
                    return new Subtype6Exercise(subtype, data);

                default:
                    // Ids above 6 also give null.
                    return null;
            }
        }
    }
}

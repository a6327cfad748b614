/*
 * Converts course item types to and from short text codes and answers questions about them:
 * whether an item takes an answer, whether it counts as an exam, and which type it becomes when
 * moved into or out of an exam.
 */
using System;

namespace DORDANOR.data.course.items {
    public static class ItemType {
        /// <summary>
        /// EXERCISE_REPEATIBLE and any value without its own case fall through to "exercise".
        /// </summary>
        public static string ToString(ITEM_TYPE type) {
            switch (type) {
                case ITEM_TYPE.PRESENTATION:      return "pres";
                case ITEM_TYPE.EXAM_DEFINITION:   return "exam";
                case ITEM_TYPE.EXAM_TEST:         return "etest";
                case ITEM_TYPE.EXAM_PRESENTATION: return "epres";
                case ITEM_TYPE.EXAM_GROUP:        return "egroup";
                case ITEM_TYPE.EXERCISE_ONCE:     return "once";
            }
            return "exercise";
        }

        public static DORDANOR.data.course.items.ITEM_TYPE FromString(string type) {
            if (type == null) {
                return DORDANOR.data.course.items.ITEM_TYPE.EXERCISE_REPEATIBLE;
            }
            // Codes match case-insensitively; null, "exercise" and any unknown code all give
            // EXERCISE_REPEATIBLE.
            type = type.ToLower();
            switch (type) {
                case "pres":      return ITEM_TYPE.PRESENTATION;
                case "exam":      return ITEM_TYPE.EXAM_DEFINITION;
                case "etest":     return ITEM_TYPE.EXAM_TEST;
                case "epres":     return ITEM_TYPE.EXAM_PRESENTATION;
                case "egroup":    return ITEM_TYPE.EXAM_GROUP;
                case "once":      return ITEM_TYPE.EXERCISE_ONCE;
            }
            return ITEM_TYPE.EXERCISE_REPEATIBLE;
        }

        /// <summary>
        /// Every type not listed below, such as EXAM_TEST and both exercise types, returns true.
        /// </summary>
        public static bool hasAnswer(ITEM_TYPE type) {
            switch (type) {
                case ITEM_TYPE.PRESENTATION:
                case ITEM_TYPE.EXAM_DEFINITION:
                case ITEM_TYPE.EXAM_PRESENTATION:
                case ITEM_TYPE.EXAM_GROUP:			
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// EXAM_GROUP is not counted as an exam here, though it also has no answer.
        /// </summary>
        public static bool isExam(ITEM_TYPE type) {
            switch (type) {
                case ITEM_TYPE.EXAM_DEFINITION:
                case ITEM_TYPE.EXAM_TEST:
                case ITEM_TYPE.EXAM_PRESENTATION:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Plain types become exam types when destExam is true, and exam-only types turn back into
        /// plain types when it is false; EXAM_DEFINITION and EXAM_GROUP stay unchanged outside an
        /// exam.
        /// </summary>
        public static ITEM_TYPE castExam(ITEM_TYPE type, bool destExam) {
            switch (type) {
                case ITEM_TYPE.EXERCISE_REPEATIBLE:
                case ITEM_TYPE.EXERCISE_ONCE:
                    return destExam ? ITEM_TYPE.EXAM_TEST : type;

                case ITEM_TYPE.PRESENTATION:
                    return destExam ? ITEM_TYPE.EXAM_PRESENTATION : type;

                case ITEM_TYPE.EXAM_DEFINITION:
                case ITEM_TYPE.EXAM_GROUP:
                    return destExam ? ITEM_TYPE.EXAM_PRESENTATION : type;
        
                // The trip is not symmetric: castExam(EXERCISE_ONCE, true) gives EXAM_TEST, and
                // casting that back with false gives EXERCISE_REPEATIBLE.
                case ITEM_TYPE.EXAM_TEST:
                    return destExam ? type : ITEM_TYPE.EXERCISE_REPEATIBLE;
        
                case ITEM_TYPE.EXAM_PRESENTATION:
                    return destExam ? type : ITEM_TYPE.PRESENTATION;
            }
            return type;
        }
    }
}

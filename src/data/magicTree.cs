/*
 * Encodes a tree position as one long made of six decimal groups: the top group holds everything
 * above 10^15, and five lower groups hold three digits each. A node's level is its deepest nonzero
 * group, and the navigation methods rewrite one group and join the groups back into a long. The
 * methods share the static parts, level and mt2 fields as scratch state, so each public call first
 * splits its own argument and then edits those fields.
 */
using System;

namespace DORDANOR.data
{
    //wraps operations for Magic Tree

    public static class MagicTree
    {
        static long[] parts = new long[6];

        private static long mt2;

        private static int level;

        private static void split(long mt)
        {
            // The lowest three digits go into parts[5]; for example, 1002003000000000 splits into
            // 1, 2, 3, 0, 0, 0.
            parts[5] = (mt % 1000);
            mt = mt / 1000;
            parts[4] = (mt % 1000);
            mt = mt / 1000;
            parts[3] = (mt % 1000);
            mt = mt / 1000;
            parts[2] = (mt % 1000);
            mt = mt / 1000;
            parts[1] = (mt % 1000);
            mt = mt / 1000;
            parts[0] = (mt);

        }

        private static long join()
        {
            mt2 = parts[0];
            mt2 = mt2 * 1000;
            mt2 = mt2 + parts[1];
            mt2 = mt2 * 1000;
            mt2 = mt2 + parts[2];
            mt2 = mt2 * 1000;
            mt2 = mt2 + parts[3];
            mt2 = mt2 * 1000;
            mt2 = mt2 + parts[4];
            mt2 = mt2 * 1000;
            mt2 = mt2 + parts[5];

            return mt2;
        }

        public static int getLevel(long mt)
        {
            split(mt);

            // Zero has no nonzero group, so it is reported as level -1.
            if (mt == 0) return -1;
            for (int x = 5; x > 0; x--)
            {
                if (parts[x] > 0) return x;
            }
            return 0;
        }

        public static long getCurrentPart(long mt)
        {
            // getLevel leaves parts split from mt, so parts[level] is the deepest nonzero group,
            // and getNext edits that group in place.
            level = getLevel(mt);
            return parts[level];
        }

        //
        // PUBLIC INTERFACE
        //

        public static long getAdam()
        {
            return 1000000000000000;
        }

        public static long getNext(long mt)
        {
            mt2 = getCurrentPart(mt);
            // Level 0 allows values up to 8999 and deeper levels up to 999; for example,
            // 1005000000000000 becomes 1006000000000000.
            if (level == 0 && mt2 >= 8999) throw new Exception("TreeToManyItemsException()");
            if (level > 0 && mt2 >= 999) throw new Exception("TreeToManyItemsException()");

            parts[level] = mt2 + 1;
            return join();
        }

        public static long getMask(long mt)
        {
            level = getLevel(mt);
            // With a freshly zeroed array, join returns 1000^(5-level); for example, level 1 gives
            // 10^12.
            parts = new long[6]; //zero out parts

            parts[level] = 1;
            return join();
        }

        public static long getLast(long mt)
        {
            level = getLevel(mt);
            if (level == 0)
            {
                parts[level] = 8999;
            } else {
                parts[level] = 999;
            }
            return join();
        }

        public static long getFirstChild(long mt)
        {
            level = getLevel(mt);
            if (level >= 5) throw new Exception("TreeToManyLevelsException()");

            // For example, getAdam's 10^15 is at level 0, so its first child is 1001000000000000.
            parts[level + 1] = 1;
            return join();
        }

        public static long getParent(long mt)
        {
            level = getLevel(mt);
            // Clearing the deepest group moves the value up one level: 1001000000000000 returns to
            // 10^15.
            parts[level] = 0;
            return join();
        }

        public static int getPart(long mt, int lev)
        {
            if (lev < 0 || lev > 5) throw new ArgumentException("Level out of range.");

            split(mt);
            return (int)parts[lev];
        }

        public static bool isChild(long parent, long child)
        {
            int l = getLevel(parent);

            split(child);
            //wypełnij dzieci zerami
            for (int x = l + 1; x < 6; x++) parts[x] = 0;

            // The groups below the parent's level are cleared first, so both the parent itself and
            // any of its descendants join back to the parent value.
            return parent == join();
        }
    }
}

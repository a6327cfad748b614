using System;
using DORDANOR.data.learn.items;

namespace DORDANOR.data.learn.course
{
    /// <summary>
    /// The repetition scheduler of a course. Each grade of a repeatable exercise goes through
    /// InitializeOptRec, ComputeNewInterval and CommitOptRec, in that order, after Item.grade was
    /// set. The engine gives the item its next interval and learns from the outcome in OptRec:
    /// - OFM row 0: the first interval (days) of a new item, by A-factor;
    /// - OFM rows 1..19: the factor from one interval to the next, by repetition category and
    ///   A-factor; RFM holds the raw mean of the factors observed, Cases their count;
    /// - DFM: the difficulty vector, the first interval (days) after 1..20 lapses;
    /// - Ret: the retention (%) measured by repetition category, A-factor and delay (used interval
    ///   over scheduled interval, in tenths);
    /// - FirstGradeGraph: the mean first grade of the items of each A-factor;
    /// - FIGradeGraph: the mean grade at each expected forgetting index (%).
    /// The 20 A-factors run from 1.2 to 6.9 in steps of 0.3. Matrix values are kept times 1000.
    /// The intervals are computed for the item's requested forgetting index (the course's): a
    /// higher one gives longer intervals.
    /// </summary>
    public class SMEngine
    {
        private const int SIZE = 20;
        private const int FI_SIZE = 30;
        private const double SCALE = 1000.0;
        // A default value weighs as much as this many observed cases.
        private const int PRIOR = 10;
        private const float MIN_AF = 1.2f;
        private const float AF_STEP = 0.3f;
        private const int MAX_INTERVAL = 36500;
        private const double REFERENCE_FI = 0.1;
        // No grade given yet (firstGrade of a new item).
        private const byte NO_GRADE = 6;
        private const byte PASS_GRADE = 4;

        private static Random random = new Random();

        public OptimizationRecord OptRec { get; set; }
        public MemoItemExerRepeatible Item { get; set; }
        /// <summary>
        /// Turns off the random dispersion of intervals, for projections.
        /// </summary>
        public bool SuspendRandom { get; set; }

        // State of the repetition under way, taken by InitializeOptRec.
        private int today;
        private bool isNew;
        private int used;
        private int scheduled;
        private int previousUsed;
        private byte lapses;
        private int category;
        private int afIndex;
        private int delay;
        private double requested;
        private double estimated;

        public SMEngine()
        {
            CreateNewOptRec();
        }

        public void CreateNewOptRec()
        {
            OptimizationRecord rec = new OptimizationRecord();
            for (int af = 0; af < SIZE; af++) {
                rec.OFM[0, af] = toMatrix(AFactor(af));
                rec.RFM[0, af] = rec.OFM[0, af];
                for (int n = 1; n < SIZE; n++) {
                    rec.OFM[n, af] = toMatrix(AFactor(af));
                    rec.RFM[n, af] = rec.OFM[n, af];
                }
                rec.FirstGradeGraph[af] = (AFactor(af) - MIN_AF) * PASS_GRADE / (AFactor(6) - MIN_AF);
            }
            for (int lapse = 0; lapse < SIZE; lapse++)
                rec.DFM[lapse] = toMatrix(Math.Max(1.0, 3.0 * Math.Pow(0.7, lapse + 1)));
            for (int n = 0; n < SIZE; n++)
                for (int af = 0; af < SIZE; af++)
                    for (int d = 0; d < SIZE; d++)
                        rec.Ret[n, af, d] = (byte)Math.Round(100 * Math.Pow(1 - REFERENCE_FI, d / 10.0));
            for (int fi = 0; fi < FI_SIZE; fi++)
                rec.FIGradeGraph[fi] = 5.0 - 0.1 * fi;
            OptRec = rec;
        }

        /// <summary>
        /// The defaults of an item not yet learned.
        /// </summary>
        public static void InitializeItem(MemoItemExerRepeatible item)
        {
            item.newInterval = 0;
            item.usedInterval = 0;
            item.oldInterval = 0;
            item.repetitions = 0;
            item.lapses = 0;
            item.firstGrade = NO_GRADE;
            item.aFactor = 3f;
            item.uFactor = 0;
            item.estimatedFI = 0;
            item.expectedFI = 0;
            item.normalizedGrade = 0;
            item.repetitionsCategory = 0;
        }

        /// <summary>
        /// Takes the state of the item before the grade: the interval used and the forgetting
        /// index expected after it.
        /// </summary>
        public void InitializeOptRec()
        {
            today = Item.today;
            isNew = Item.repetitions == 0;
            scheduled = Item.newInterval;
            previousUsed = Item.usedInterval;
            lapses = Item.lapses;
            used = isNew ? 0 : Math.Max(0, today - Item.lastRepetition);
            category = Math.Min(Math.Max((int)Item.repetitionsCategory, 1), SIZE - 1);
            afIndex = AFactorIndex(Item.aFactor);
            requested = Math.Min(Math.Max(Item.requestedFI > 0 ? Item.requestedFI / 100.0 : REFERENCE_FI, 0.01), 0.5);
            delay = scheduled > 0 ? Math.Min((int)Math.Round(10.0 * used / scheduled), SIZE - 1) : 0;

            double expected = 0;
            if (!isNew && scheduled > 0) {
                if (OptRec.RetCases[category, afIndex, delay] >= PRIOR)
                    expected = 100 - OptRec.Ret[category, afIndex, delay];
                else
                    expected = 100 * (1 - Math.Pow(1 - requested, (double)used / scheduled));
            }
            Item.expectedFI = (float)expected;
        }

        /// <summary>
        /// Gives the item its next interval from its grade: a new item gets the first interval of
        /// its A-factor (taken from the first grade); a passed item the interval used times the
        /// optimum factor; a failed item a lapse and the shorter first interval of its lapses.
        /// </summary>
        public void ComputeNewInterval()
        {
            byte grade = Item.grade;
            bool passed = grade >= PASS_GRADE;
            double stretch = Math.Log(1 - requested) / Math.Log(1 - REFERENCE_FI);

            estimated = isNew ? 0 : FIAtGrade(grade);
            double normalized = grade;
            if (!isNew)
                normalized += GradeAtFI(100 * requested) - GradeAtFI(Item.expectedFI);
            normalized = Math.Min(Math.Max(normalized, 0), 5);
            Item.estimatedFI = (float)estimated;
            Item.normalizedGrade = (float)normalized;

            if (isNew) {
                Item.firstGrade = grade;
                Item.aFactor = AFactor(FirstGradeAFactorIndex(grade));
            } else
                Item.aFactor = Math.Min(Math.Max(Item.aFactor + AF_STEP * (float)(normalized - PASS_GRADE), MIN_AF), AFactor(SIZE - 1));

            int interval;
            if (isNew) {
                interval = toDays(OptRec.OFM[0, AFactorIndex(Item.aFactor)] / SCALE * stretch);
                Item.repetitionsCategory = 1;
            } else if (passed) {
                int baseInterval = Math.Max(Math.Max(used, scheduled), 1);
                interval = Math.Max(toDays(baseInterval * OptRec.OFM[category, AFactorIndex(Item.aFactor)] / SCALE), baseInterval + 1);
                Item.repetitionsCategory = Math.Min(category + 1, SIZE - 1);
            } else {
                Item.lapses = (byte)Math.Min(Item.lapses + 1, byte.MaxValue);
                interval = toDays(OptRec.DFM[Math.Min((int)Item.lapses, SIZE) - 1] / SCALE * stretch);
                if (scheduled > 0)
                    interval = Math.Min(interval, Math.Max(1, scheduled - 1));
                Item.repetitionsCategory = 1;
            }

            Item.uFactor = previousUsed > 0 ? (float)used / previousUsed : 0;
            Item.usedInterval = used;
            Item.oldInterval = scheduled;
            Item.newInterval = Math.Min(interval, MAX_INTERVAL);
            Item.repetitions = (byte)Math.Min(Item.repetitions + 1, byte.MaxValue);
        }

        /// <summary>
        /// Learns from the repetition: the matrix cell that gave the interval just used moves
        /// toward the value that would have met the requested forgetting index, and the retention,
        /// grade and first-grade records take the outcome. Then the item is dated today.
        /// </summary>
        public void CommitOptRec()
        {
            OptimizationRecord rec = OptRec;
            if (!isNew && used > 0 && scheduled > 0) {
                // The interval that would have given the requested forgetting index, relative to
                // the one scheduled; one grade tells little, so it stays within half and double.
                double optimal = used * Math.Log(1 - requested) / Math.Log(1 - Math.Max(estimated, 1) / 100);
                double ratio = Math.Min(Math.Max(optimal / scheduled, 0.5), 2.0);

                if (category > 1) {
                    int n = category - 1;
                    double factor = rec.OFM[n, afIndex] / SCALE * ratio;
                    rec.RFM[n, afIndex] = toMatrix(rec.RFM[n, afIndex] / SCALE + (factor - rec.RFM[n, afIndex] / SCALE) / (rec.Cases[n, afIndex] + 1));
                    rec.OFM[n, afIndex] = toMatrix(Math.Max(learn(rec.OFM[n, afIndex] / SCALE, factor, rec.Cases[n, afIndex]), 1.1));
                    rec.Cases[n, afIndex] = count(rec.Cases[n, afIndex]);
                } else if (lapses == 0) {
                    rec.OFM[0, afIndex] = toMatrix(Math.Max(learn(rec.OFM[0, afIndex] / SCALE, rec.OFM[0, afIndex] / SCALE * ratio, rec.Cases[0, afIndex]), 1));
                    rec.Cases[0, afIndex] = count(rec.Cases[0, afIndex]);
                } else {
                    int lapse = Math.Min((int)lapses, SIZE) - 1;
                    rec.DFM[lapse] = toMatrix(Math.Max(learn(rec.DFM[lapse] / SCALE, rec.DFM[lapse] / SCALE * ratio, rec.DFCases[lapse]), 1));
                    rec.DFCases[lapse] = count(rec.DFCases[lapse]);
                }

                bool passed = Item.grade >= PASS_GRADE;
                int cases = rec.RetCases[category, afIndex, delay];
                rec.Ret[category, afIndex, delay] = (byte)Math.Round(learn(rec.Ret[category, afIndex, delay], passed ? 100 : 0, cases));
                rec.RetCases[category, afIndex, delay] = (byte)Math.Min(cases + 1, byte.MaxValue);

                int fi = Math.Min((int)Math.Round(Item.expectedFI), FI_SIZE - 1);
                rec.FIGradeGraph[fi] = learn(rec.FIGradeGraph[fi], Item.grade, rec.FIGradeGraphCases[fi]);
                rec.FIGradeGraphCases[fi] = count(rec.FIGradeGraphCases[fi]);

                if (Item.firstGrade < NO_GRADE) {
                    int af = AFactorIndex(Item.aFactor);
                    rec.FirstGradeGraph[af] = learn(rec.FirstGradeGraph[af], Item.firstGrade, rec.FirstGradeCases[af]);
                    rec.FirstGradeCases[af] = count(rec.FirstGradeCases[af]);
                }
            }
            Item.lastRepetition = today;
        }

        private static float AFactor(int index)
        {
            return MIN_AF + AF_STEP * index;
        }

        private static int AFactorIndex(float aFactor)
        {
            return Math.Min(Math.Max((int)Math.Round((aFactor - MIN_AF) / AF_STEP), 0), SIZE - 1);
        }

        /// <summary>
        /// The A-factor whose items had, on average, the first grade nearest to this one.
        /// </summary>
        private int FirstGradeAFactorIndex(byte grade)
        {
            int best = 0;
            for (int af = 1; af < SIZE; af++)
                if (Math.Abs(OptRec.FirstGradeGraph[af] - grade) < Math.Abs(OptRec.FirstGradeGraph[best] - grade))
                    best = af;
            return best;
        }

        /// <summary>
        /// The mean grade at a forgetting index (%), read between the points of the graph.
        /// </summary>
        private double GradeAtFI(double fi)
        {
            fi = Math.Min(Math.Max(fi, 0), FI_SIZE - 1);
            int i = Math.Min((int)fi, FI_SIZE - 2);
            return OptRec.FIGradeGraph[i] + (OptRec.FIGradeGraph[i + 1] - OptRec.FIGradeGraph[i]) * (fi - i);
        }

        /// <summary>
        /// The forgetting index (%) at which the graph's mean grade falls to this grade.
        /// </summary>
        private double FIAtGrade(double grade)
        {
            double[] graph = OptRec.FIGradeGraph;
            if (graph[0] <= grade)
                return 0;
            for (int i = 1; i < FI_SIZE; i++)
                if (graph[i] <= grade)
                    return i - 1 + (graph[i - 1] - grade) / (graph[i - 1] - graph[i]);
            return FI_SIZE - 1;
        }

        /// <summary>
        /// Moves a value toward an observation, a default weighing as PRIOR observations.
        /// </summary>
        private static double learn(double value, double observed, int cases)
        {
            return value + (observed - value) / (cases + PRIOR);
        }

        private static ushort count(ushort cases)
        {
            return (ushort)Math.Min(cases + 1, ushort.MaxValue);
        }

        private static ushort toMatrix(double value)
        {
            return (ushort)Math.Min(Math.Round(value * SCALE), ushort.MaxValue);
        }

        private int toDays(double days)
        {
            if (!SuspendRandom)
                days *= 1 + (random.NextDouble() - 0.5) / 10;
            return (int)Math.Max(1, Math.Min(Math.Round(days), MAX_INTERVAL));
        }
    }
}

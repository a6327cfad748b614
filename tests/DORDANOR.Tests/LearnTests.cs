using System;
using System.IO;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.learn.course;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;
using DORDANOR.data.registry;
using DORDANOR.forms.calendar;
using Xunit;

namespace DORDANOR.Tests
{
    public class LearnTests : IDisposable
    {
        readonly string path = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid() + ".dat");
        readonly SMEngine engine = new SMEngine();

        public LearnTests()
        {
            if (Reg.personal == null) Reg.personal = new UserOptionsFile();
            SQLite.Close();
            SQLite.Path = path;
            DbSchema.checkAndUpdateTables(true);
            SQLite db = SQLite.getInstance();
            db.prepareQuery("INSERT INTO Items (CourseId, PageNum, Type) VALUES (1, $page, $type)");
            db.addParam("type", ITEM_TYPE.EXERCISE_REPEATIBLE);
            for (int page = 1; page <= 3; page++) {
                db.addParam("page", page);
                db.executeNonQuery();
            }
            engine.SuspendRandom = true;
        }

        public void Dispose()
        {
            SQLite.Close();
            File.Delete(path);
        }

        static MemoItemExerRepeatible Load(int page)
        {
            SQLite db = SQLite.getInstance();
            db.prepareQuery("SELECT PageNum, Type, Disabled, Status, LastRepetition, AFactor, EstimatedFI, ExpectedFI, FirstGrade, Flags, Grades, Lapses, NewInterval, NormalizedGrade, Repetitions, RepetitionsCategory, UFactor, UsedInterval, PendingDate, QueueOrder FROM Items WHERE PageNum = $page AND CourseId = 1");
            db.addParam("page", page);
            using (var rs = db.executeReader()) {
                Assert.True(rs.Read());
                MemoItemExerRepeatible item = (MemoItemExerRepeatible)MemoItem.create((ITEM_TYPE)rs.GetInt16(1), 1);
                item.loadFromReader(rs);
                return item;
            }
        }

        // Grades the stored item on the day its repetition falls due, as the program does, and
        // saves it.
        MemoItemExerRepeatible Grade(int page, byte grade, float requestedFI, int firstDay)
        {
            MemoItemExerRepeatible item = Load(page);
            item.requestedFI = requestedFI;
            item.today = item.repetitions == 0 ? firstDay : item.lastRepetition + item.newInterval;
            engine.Item = item;
            item.grade = grade;
            engine.InitializeOptRec();
            engine.ComputeNewInterval();
            engine.CommitOptRec();
            // As assessItemNew leaves it: a passed page is memorized, a failed one drilled.
            item.status = grade >= 4 ? ITEM_STATUS.MEMORIZED : ITEM_STATUS.FINAL_DRILL;
            item.save();
            return Load(page);
        }

        [Fact]
        public void GradesScheduleGrowingIntervalsAndAFailureShortensThem()
        {
            Assert.Equal(DbSchema.CURRENT_VERSION, DbSchema.getDbVersion());
            int day = 20000;
            int previous = 0;
            for (int i = 0; i < 4; i++) {
                MemoItemExerRepeatible item = Grade(1, 5, 10, day);
                Assert.True(item.newInterval > previous);
                Assert.Equal(item.lastRepetition + item.newInterval,
                    SQLite.getInstance().executeInt("SELECT NextRepetition FROM Items WHERE PageNum = 1"));
                previous = item.newInterval;
            }
            MemoItemExerRepeatible failed = Grade(1, 3, 10, day);
            Assert.True(failed.newInterval > 0 && failed.newInterval < previous);
            Assert.Equal(1, failed.lapses);
            Assert.NotNull(engine.OptRec);
        }

        [Fact]
        public void AHigherRequestedForgettingIndexGivesLongerIntervals()
        {
            MemoItemExerRepeatible low = null, high = null;
            for (int i = 0; i < 3; i++) {
                low = Grade(2, 4, 5, 20000);
                high = Grade(3, 4, 20, 20000);
            }
            Assert.True(high.newInterval > low.newInterval);
        }

        [Fact]
        public void CalendarCountsTheRepetitionsOfEachDay()
        {
            MemoItemExerRepeatible first = Grade(1, 5, 10, 20000);
            Grade(2, 5, 10, 20000);
            DateTime due = DateInDays.fromDays(first.lastRepetition + first.newInterval);
            RepsTable reps = new RepsTable(due.Year, due.Month);
            MemoCourse mc = new MemoCourse();
            mc.guid = "guid";
            mc.title = "title";
            mc.create();
            Assert.Equal(1, mc.id);
            mc.QueryRepetitions(reps);
            Assert.Equal(2, reps.days[due.Day - 1]);
        }
    }
}

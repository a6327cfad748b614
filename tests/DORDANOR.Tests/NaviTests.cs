using System;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.learn.items;
using DORDANOR.data.registry;
using DORDANOR.forms.navi;
using DORDANOR.forms.navi.form;
using DORDANOR.forms.navi.interfaces;
using Xunit;

namespace DORDANOR.Tests
{
    /// <summary>
    /// The navigation panel as the main window embeds it, over the learning manager of
    /// LearnManagerTests: the buttons that each page gets and the grades that its keys send.
    /// </summary>
    public class NaviTests : IDisposable
    {
        readonly LearnManagerTests t = new LearnManagerTests();

        public void Dispose()
        {
            t.Dispose();
        }

        [Fact]
        public void AnExamIsStartedGradedInPercentByTheMiddleBubbleAndConcluded()
        {
            // Page 1 is the exam definition (pass at 50 %), pages 2 and 3 its tests of 4 points, page 4
            // a page after it.
            t.Start((course, storage) =>
            {
                ItemNode def = (ItemNode)course.items.Nodes[0];
                def.type = ITEM_TYPE.EXAM_DEFINITION;
                for (int page = 2; page <= 3; page++)
                {
                    ItemNode test = (ItemNode)course.items.Nodes[1];
                    course.items.Nodes.Remove(test);
                    test.type = ITEM_TYPE.EXAM_TEST;
                    def.Nodes.Add(test);
                }
                using (ItemBody body = new ItemBody(storage))
                {
                    body.load(1);
                    body.examTreshold = 50;
                    body.save();
                    for (int page = 2; page <= 3; page++)
                    {
                        body.load(page);
                        body.examPoints = 4;
                        body.save();
                    }
                }
            }, "<p>exam</p>", "<p>first test</p>", "<p>second test</p>", "<p>after</p>");
            Reg.personal.keyMiddle = Keys.F2;

            t.navi.KeyPressed(Keys.Enter);
            Assert.Equal(1, t.mgr.memoItem.pageNum);
            Assert.Equal(NaviHelper.CONFIGS.QUESTION_EXAM_START, t.navi.Config);
            t.navi.KeyPressed(Keys.Enter);
            Assert.Equal(LearnManager.STAGE.EXAM, t.mgr.stage);
            int first = t.mgr.memoItem.pageNum;
            // The exam's tree replaces the course's, whose selected page was the exam: no other page
            // is chosen by that.
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(10);
                Application.DoEvents();
            }
            Assert.Equal(first, t.mgr.memoItem.pageNum);
            // The learning plan's Conclude button has white text on its red image from the start.
            Assert.NotNull(((Button)t.plan.Controls.Find("bConclude", true)[0]).BackgroundImage);
            Assert.Equal(NaviHelper.CONFIGS.QUESTION_SHOW_ANSWER, t.navi.Config);

            // Each test page: show the answer, then the middle bubble asks for the percent.
            t.navi.KeyPressed(Keys.Enter);
            Assert.Equal(NaviHelper.CONFIGS.ANSWER_EXAM_GRADES, t.navi.Config);
            LearnManagerTests.Answering("RequestGradeForm", grade => ((Button)grade.Controls.Find("b100", true)[0]).PerformClick(),
                () => t.navi.KeyPressed(Keys.F2));
            Assert.NotEqual(first, t.mgr.memoItem.pageNum);
            t.navi.KeyPressed(Keys.Enter);
            LearnManagerTests.Answering("RequestGradeForm", grade => ((Button)grade.Controls.Find("b25", true)[0]).PerformClick(),
                () => t.navi.KeyPressed(Keys.F2));

            // 4 of 4 and 1 of 4 points: 62.5 % passes the exam, which leaves the new pages.
            t.mgr.examConclude();
            MemoItemExamDefinition exam = (MemoItemExamDefinition)t.mgr.memoCourse.GetMemoItem(1);
            Assert.Equal(5, exam.scoredPoints);
            Assert.Equal(8, exam.totalPoints);
            Assert.Equal(ITEM_STATUS.MEMORIZED, exam.status);
            Assert.NotEqual(LearnManager.STAGE.EXAM, t.mgr.stage);
        }

        [Fact]
        public void TheFloatingPanelTakesThePlaceOfTheEmbeddedOneAndGradesByKeys()
        {
            t.Start(null, "<p>first</p>", "<p>second</p>");
            // As the main window opens it when the transparent panel is chosen.
            INaviForm floating = NaviFormVista.createInstance((Form)t.vis.host, t.mgr);
            floating.Config = t.navi.Config;
            t.navi.Close();
            t.navi.Dispose();
            t.mgr.naviForm = floating;
            floating.Reconfigure();
            floating.Show();

            Assert.True(floating.KeyPressed(Keys.Enter));
            Assert.Equal(NaviHelper.CONFIGS.QUESTION_SHOW_ANSWER, floating.Config);
            floating.KeyPressed(Keys.Enter);
            Assert.Equal(NaviHelper.CONFIGS.ANSWER_GRADES_ALL, floating.Config);
            // Grade 4 has no bubble, only its key.
            Assert.True(floating.KeyPressed(Keys.D4));
            Assert.Equal(ITEM_STATUS.MEMORIZED, t.mgr.memoCourse.GetMemoItem(1).status);
            Assert.Equal(NaviHelper.CONFIGS.ANSWER_VERBOSE, floating.Config);
            floating.Hide();
            Assert.False(floating.KeyPressed(Keys.Enter));
        }
    }
}

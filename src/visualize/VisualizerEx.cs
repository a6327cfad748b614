/*
 * Renders HTML into the embedded browser for two kinds of content: study items, whose question and
 * answer can come from a subtype exercise instead of the base Visualizer, and custom pages such as
 * the learning plan, built as a VisualizerData and written out whole. render(MemoItem, Subtype)
 * stores the item and subtype, which the question, answer, exam and style overrides read when the
 * base render() calls them. render(ILearnData) builds the plan's table markup and passes it to
 * render(VisualizerData). That method keeps the data in oldVData so a later size change or resumed
 * render can draw it again. The shared buffers res, frag, text, headStyle and headScript are reset
 * and reused by several methods, so the order of the calls matters.
 */
namespace DORDANOR.visualize {
   using System;
   using System.Drawing;
   using System.Windows.Forms;
   using IVisualizerHost=DORDANOR.visualize.interfaces.IVisualizerHost;
   using ItemBody=DORDANOR.data.course.items.ItemBody;
   using ItemType=DORDANOR.data.course.items.ItemType;
   using ITEM_TYPE=DORDANOR.data.course.items.ITEM_TYPE;
   using Subtype=DORDANOR.data.course.items.Subtype;
   using XmlHelper=DORDANOR.data.files.helpers.XmlHelper;
   using Reg=DORDANOR.data.registry.Reg;
   using Memorized=DORDANOR.data.learn.course.Memorized;
   using IMemoCourseStats=DORDANOR.data.learn.course.interfaces.IMemoCourseStats;
   using MemoItem=DORDANOR.data.learn.items.MemoItem;
   using MemoItemExamDefinition=DORDANOR.data.learn.items.MemoItemExamDefinition;
   using RssEntry=DORDANOR.data.rss.RssEntry;
   using RssEntryList=DORDANOR.data.rss.RssEntryList;
   using Task=DORDANOR.data.task.Task;
   using TaskStatus=DORDANOR.data.task.TaskStatus;
   using TASK_STATUS=DORDANOR.data.task.TASK_STATUS;
   using Txt=DORDANOR.data.Txt;
   using AREATYPE=DORDANOR.data.template.areas.AREATYPE;
   using TemplateStyles=DORDANOR.data.template.TemplateStyles;
   using IComponentHost=DORDANOR.visualize.components.framework.IComponentHost;
   using ComponentFactoryGeneric=DORDANOR.visualize.components.framework.ComponentFactoryGeneric;
   using AnyComponent=DORDANOR.visualize.components.framework.AnyComponent;
   using SfxComponent=DORDANOR.visualize.components.SfxComponent;
   using AnySubtypeExerscise=DORDANOR.visualize.subtypes.AnySubtypeExerscise;
   using SubtypeExerciseFactory=DORDANOR.visualize.subtypes.SubtypeExerciseFactory;
   using Player=DORDANOR.forms.player.Player;

   public class VisualizerEx : Visualizer {
      /// <summary>
      /// The item last passed to render(MemoItem, Subtype); renderDivQuestion and renderStyle test
      /// it for MemoItemExamDefinition.
      /// </summary>
      private DORDANOR.data.learn.items.MemoItem mi;
      /// <summary>
      /// Passed to SubtypeExerciseFactory.Create; when the factory returns null, the base question
      /// and answer rendering is used.
      /// </summary>
      private DORDANOR.data.course.items.Subtype subtype;
      /// <summary>
      /// The last custom page given to render(VisualizerData), kept so the maxSize setter and
      /// resumeRender can draw it again without rebuilding it.
      /// </summary>
      private VisualizerData oldVData;

      #region parameters
      /// <summary>
      /// Highest tip index; tips 0 through MAX_TIP inclusive can be picked.
      /// </summary>
      private const int MAX_TIP = 9;
      #endregion

      #region constructors
      public VisualizerEx(IVisualizerHost visHost) : base(visHost) {
      }
      #endregion

      #region interface
      /// <summary>
      /// Hides the base property so that full screen can take space off the bottom and a custom
      /// page can be redrawn at the new size.
      /// </summary>
      public new Size maxSize {
         get {
            return base.maxSize;
         }
         // In full screen an 800x600 value is stored as 800x500. Only the CUSTOM context is
         // redrawn here, from oldVData.
         set {
            // in full screen mode, leave room at the bottom
            if (Reg.personal.showFullScreen)
               base.maxSize = new Size(value.Width, value.Height - 100);
            else
               base.maxSize = value;
            // resize current render
            if (context == CONTEXT.CUSTOM)
               render(oldVData);
         }
      }

      /// <summary>
      /// In the CUSTOM and HTML_INJECTED contexts the suspension is handled here instead of in the
      /// base class, because those pages come from oldVData or were injected rather than built from
      /// the item.
      /// </summary>
      public override void resumeRender(bool renderNow) {
         // if custom, render custom now if needed
         if (context == CONTEXT.CUSTOM || context == CONTEXT.HTML_INJECTED) {
            // Each call removes one level of suspension; the page is drawn only when renderNow is
            // set.
            _suspendRenderCounter--;
            if (renderNow) {
               // renderNow drops all remaining suspension levels at once, so render(oldVData) is
               // not returned early by suspendedRender.
               _suspendRenderCounter = 0;
               // Injected HTML is left as it is; only a CUSTOM page is redrawn.
               if (context != CONTEXT.HTML_INJECTED)
                  render(oldVData);
            }
         }
         // otherwise render standard material now if needed
         else
            base.resumeRender(renderNow);
      }
      #endregion

      #region implementation of Visualizer virtuals
      /// <summary>
      /// Question content comes from the subtype exercise when the factory supplies one for this
      /// subtype and data; otherwise the base implementation builds it.
      /// </summary>
      protected override void prepareQuestionContent() {
         AnySubtypeExerscise ex;
         ex = SubtypeExerciseFactory.Create(subtype, data);
         if (ex == null) {
            base.prepareQuestionContent();
            return;
         }
         prepareSybtypeQuestionContent(ex);
      }
      /// <summary>
      /// Builds the question HTML in frag and stores the result in question. It also sets
      /// _renderedArea and questionMedia.
      /// </summary>
      private void prepareSybtypeQuestionContent(AnySubtypeExerscise ex) {
         // Clears the results of any earlier render, because every branch below appends to these
         // buffers.
         question = "";
         frag.Length = 0;
         questionMedia = null;
         _renderedArea = AREATYPE.QUESTION;
         // question
         if (context == CONTEXT.TEMPLATE) {
            // In the TEMPLATE context sample content is shown instead of the item's own content,
            // and no audio is rendered.
            question = ItemBody.getExamplaryContent(AREATYPE.QUESTION, data.storage);
         }
         else {
            // The exercise returns components, and renderComponents turns them into markup. The
            // components used are recorded, and the droplist check below reads them.
            question = renderComponents(ex.renderQuestion());
            // question media
            if (data.itemBody.questionAudio && mode != MODE.EDIT) {
               // The audio component is rendered with substitute set only in QUESTION mode; EDIT
               // mode gets no audio at all.
               bool substitute = (mode == MODE.QUESTION);
               SfxComponent q = new SfxComponent();
               questionMedia = q.render(this, 'q', substitute);
            }
         }
         // render media within question only in case there is no QuestionMedia area in the template
         if (questionMedia != null && tmpl.areaMediaQ == null) {
            frag.Append("<div>");
            frag.Append(questionMedia);
            frag.Append("</div><br/>");
            questionMedia = null;
         }
         // concatenate
         frag.Append(question);

         // add blank last line to question area if droplists are present
         if (mode == MODE.QUESTION) {
            // Adds one blank line after the question when any used component is tagged droplist;
            // the break keeps it to one line however many droplists there are.
            foreach (AnyComponent content in usedComponents)
               if (content.tag == "droplist") {
                  frag.Append("<br/>&nbsp;");
                  break;
               }
         }
         question = frag.ToString();
      }
      /// <summary>
      /// The answer counterpart of prepareQuestionContent, with the same fallback to the base class
      /// when no exercise exists.
      /// </summary>
      protected override void prepareAnswerContent() {
         AnySubtypeExerscise ex;
         ex = SubtypeExerciseFactory.Create(subtype, data);
         if (ex == null) {
            base.prepareAnswerContent();
            return;
         }
         prepareSubtypeAnswerContent(ex);
      }
      /// <summary>
      /// Builds the answer HTML in frag and stores the result in answer. The state is reset first,
      /// so an early return still leaves the answer empty.
      /// </summary>
      private void prepareSubtypeAnswerContent(AnySubtypeExerscise ex) {
         answer = "";
         frag.Length = 0;
         answerMedia = null;
         _renderedArea = AREATYPE.ANSWER;
         // In QUESTION mode, or for item types with no answer, the answer stays an empty string
         // and answerMedia stays null.
         if (mode == MODE.QUESTION)
            return;
         if (!ItemType.hasAnswer(data.itemNode.type))
            return;
         // answer
         if (context == CONTEXT.TEMPLATE) {
            answer = ItemBody.getExamplaryContent(AREATYPE.ANSWER, data.storage);
         }
         else {
            answer = renderComponents(ex.renderAnswer());
            // answer media
            if (data.itemBody.answerAudio && mode != MODE.EDIT) {
               // substitute is true only in ANSWER mode, and EDIT mode renders no answer audio.
               bool substitute = (mode == MODE.ANSWER);
               SfxComponent q = new SfxComponent();
               answerMedia = q.render(this, 'a', substitute);
            }
         }
         // render media within answer only in case there is no AnswerMedia area in the template
         if (answerMedia != null && tmpl.areaMediaA == null) {
            frag.Append("<div>");
            frag.Append(answerMedia);
            frag.Append("</div><br/>");
            answerMedia = null;
         }
         // assemble answer
         frag.Append(answer);
         answer = frag.ToString();
      }
      #endregion

      #region interface for setting learningPlan, dealing with web-site and entering out into visualizer
      /// <summary>
      /// Builds the learning plan page. It shows a table of courses with their counts and a totals
      /// row, then any tasks. Hidden tables follow for reordering rows by dragging, then a message,
      /// optional news items and a random tip. The user line becomes a link. The result goes to
      /// render(VisualizerData) with template id -1.
      /// </summary>
      public void render(DORDANOR.controllers.interfaces.ILearnData data) {
         VisualizerData vd = new VisualizerData();
         // no template whatsoever
         vd.templateId = -1;
         // Selects the template before any markup is built. With templateId -1,
         // render(VisualizerData) passes a null file name to DrawFill.
         setTemplate(vd);
         // code res
         res.Length = 0;
         // list of courses to be learned
         res.AppendFormat("<span class=\"planned\">{0}</span>", Txt.get("learn.title.planned")).AppendLine();
         Memorized total;
         Memorized totalAll = new Memorized();
         // Running totals across all courses for the bold totals row. For example, two courses
         // with 3 and 5 repetitions give 8. items counts the courses and picks the closing
         // message.
         int reps = 0, news = 0, drills = 0, items = 0;
         res.AppendLine("<table id=\"dragTable\" class=\"tab2\" cellpadding=\"3\" cellspacing=\"0\" onselectstart=\"return false\">");
         res.AppendFormat("<tr>");
         res.AppendFormat("<th style=\"width: 48%;\">{0}</th>", Txt.get("learn.misc.name"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.repetitions2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.new-material2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.final-drill2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.done"));
         res.AppendFormat("<th style=\"width: 12%;\">{0}</th>", Txt.get("learn.misc.settings"));
         res.AppendFormat("</tr>").AppendLine();
         // drag-and-drop reorder handle
         String handle = String.Format("<img style=\"cursor:n-resize\" src=\"{0}\" onmousedown=\"rtMouseDown(this.parentNode.parentNode, event)\" ondragstart=\"return false\">&nbsp;",
            this.data.storage.getTempFileRelative("gadgets/reorder.png", false));
         // actual course list
         int maxTitleSize;
         // Each course row calls window.external with the course guid, so the host object must
         // provide StartLearn, ShowSettings and ShowStats.
         foreach (IMemoCourseStats course in data) {
            total = course.GetMemorizedData();
            res.AppendFormat("<tr>");
            // The visible title is Txt.getFirstNChars of the title with 35, and the full title
            // goes into the tooltip. Both are escaped with encodeText.
            maxTitleSize = 35;
            // title
            if (!course.isBroken) {
               res.AppendLine("<td style=\"width:48%;\">");
               res.Append(handle);
               res.AppendFormat("<a class=\"plan\" href=\"#\" onclick=\"window.external.StartLearn('{1}'); return false;\" title=\"{2}\">{0}</a></td>",
                  encodeText(Txt.getFirstNChars(course.title, maxTitleSize)), course.guid, encodeText(course.title));
            } else
               res.AppendFormat("<td><span title=\"{1}\">{0}</span></td>",
                  encodeText(Txt.getFirstNChars(course.title, maxTitleSize)), encodeText(course.title));
            // repetitions, new material, drills
            res.AppendFormat("<td class=\"center\">{0}</td>", course.repsCount);
            // The count of new material opens the course settings, like the settings column.
            res.AppendFormat("<td class=\"center\"><a class=\"plan\" href=\"#\" onclick=\"window.external.ShowSettings('{1}'); return false;\">{0}</a></td>", course.newCount, course.guid);
            res.AppendFormat("<td class=\"center\">{0}</td>", course.drillsCount);
            // totally memorized
            res.AppendFormat("<td class=\"center\"><a class=\"plan\" href=\"#\" onclick=\"window.external.ShowStats('{1}'); return false;\" title=\"{2}\">{0}</a></td>", total.ToString(), course.guid, total.ToLongString());
            // settings
            res.AppendFormat("<td class=\"center\"><a class=\"plan\" href=\"#\" onclick=\"window.external.ShowSettings('{1}'); return false;\" title=\"{2}\">{0}</a></td>", Txt.get("learn.misc.change"), course.guid, Txt.get("learn.info.change"));

            res.AppendFormat("</tr>").AppendLine();
            // The memorized data of every course is added into totalAll for the totals row.
            totalAll.add(total);
            reps += course.repsCount;
            news += course.newCount;
            drills += course.drillsCount;
            items++;
         }

         // total
         res.AppendFormat("<tr style=\"font-weight: bold;\">");
         res.AppendFormat("<td>{0}</td>", Txt.get("learn.misc.total"));
         res.AppendFormat("<td class=\"center\">{0}</td>", reps);
         res.AppendFormat("<td class=\"center\">{0}</td>", news);
         res.AppendFormat("<td class=\"center\">{0}</td>", drills);
         res.AppendFormat("<td class=\"center\"><span title=\"{1}\">{0}</span></td>", totalAll.ToString(), totalAll.ToLongString());
         // The totals row has no course guid; its last cell calls Subscribe instead.
         res.AppendFormat("<td class=\"center\"><a class=\"plan\" href=\"#\" onclick=\"window.external.Subscribe(); return false;\" title=\"{1}\">{0}</a></td>", Txt.get("learn.misc.select"), Txt.get("learn.info.select"));
         res.AppendFormat("</tr>").AppendLine();

         // tasks, if any
         if (data.tasks != null && data.tasks.Count > 0) {
            // header
            res.AppendFormat("<tr>");
            res.AppendFormat("<th style=\"width: 45%;\" colspan=\"2\" class=\"hr\">{0}</th>", Txt.get("learn.misc.task-title"));
            res.AppendFormat("<th style=\"width: 35%;\" colspan=\"2\" class=\"hr\">{0}</th>", Txt.get("learn.misc.expiry-date"));
            res.AppendFormat("<th style=\"width: 20%;\" colspan=\"2\" class=\"hr\">{0}</th>", Txt.get("learn.title.status"));
            res.AppendFormat("</tr>").AppendLine();
            // tasks to be learned
            foreach (Task task in data.tasks) {
               res.AppendFormat("<tr>");
               // title
               if (task.status != TASK_STATUS.DONE)
                  res.AppendFormat("<td colspan=\"2\"><a class=\"plan\" href=\"#\" onclick=\"window.external.ShowTaskDetails('{1}'); return false;\" title=\"{2}\">{0}</a></td>",
                     encodeText(Txt.getFirstNChars(task.title, 26)), task.guid, encodeText(task.title));
               else
                  res.AppendFormat("<td colspan=\"2\">{0}</td>", encodeText(Txt.getFirstNChars(task.title, 26)));
               // expiry date
               res.AppendFormat("<td class=\"center\" colspan=\"2\">{0}</td>", task.finishDate.ToShortDateString());
               // status
               res.AppendFormat("<td class=\"center\" colspan=\"2\">{0}</td>", TaskStatus.getDescription(task.status));

               res.AppendFormat("</tr>").AppendLine();
            } // foreach tasks
         } // if (tasks != null && tasks.Count > 0)

         res.AppendLine("</table>");
         // dragging support hidden table
         res.AppendLine("<table id=\"test\" style=\"position:absolute; left: 0px; top: 0px; z-index: 5; border: transparent; width: 10px\" class=\"tab2\" cellpadding=\"3\" cellspacing=\"0\" onselectstart=\"return false\">");
         res.AppendLine("<tr style=\"visibility: hidden\">");
         res.AppendFormat("<th style=\"width: 48%;\">{0}</th>", Txt.get("learn.misc.name"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.repetitions2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.new-material2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.final-drill2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.done"));
         res.AppendFormat("<th style=\"width: 12%;\">{0}</th>", Txt.get("learn.misc.settings"));
         res.Append("</table>");
         // dragging support visible table
         res.AppendLine("<table id=\"drag\" style=\"position:absolute; left: 0px; top: 0px; z-index: 88; border: transparent; width: 10px\" class=\"tab2\" cellpadding=\"3\" cellspacing=\"0\" onselectstart=\"return false\">");
         res.AppendLine("<tr style=\"visibility: hidden\">");
         res.AppendFormat("<th style=\"width: 48%;\">{0}</th>", Txt.get("learn.misc.name"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.repetitions2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.new-material2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.final-drill2"));
         res.AppendFormat("<th style=\"width: 10%;\">{0}</th>", Txt.get("learn.misc.done"));
         res.AppendFormat("<th style=\"width: 12%;\">{0}</th>", Txt.get("learn.misc.settings"));
         res.Append("</table>");
         // different messages
         string message = (items > 0) ? Txt.get("learn.info.start-learn") : Txt.get("learn.info.select-course");
         res.AppendFormat("<p>{0}</p>", message).AppendLine();
         // show news only if enabled
         if (Reg.personal.newsOnLearningPlan && Reg.options.newsOnLearningPlan) {
            RssEntryList list = new RssEntryList(Reg.personal.uiLang);
            list.load();
            foreach (RssEntry entry in list)
               res.AppendLine(entry.render());
         }
         // tip of day
         int tip = ComponentFactoryGeneric.random.Next(MAX_TIP + 1);
         string tipText = Txt.get("learn.tip-of-day.tip" + tip);
         res.AppendFormat("<p>{0}<br/><span class=\"small\">{1}</span></p>", Txt.get("learn.tip-of-day.title"), tipText).AppendLine();
         // content
         vd.content = res.ToString();
         // lesson
         vd.lesson = Txt.get("main.tutor-title") + "&nbsp;";
         // chapter
         vd.chapter = String.Format("{0} {1}", Txt.get("learn.title.today-is"), DateTime.Now.ToLongDateString());
         // command
         vd.command = encodeText(data.user.login);
         // The login alone is used unless a non-empty full name exists. In that case the text is
         // "login (full name)", escaped as a whole.
         if (data.user.fullName != null && data.user.fullName.Length > 0)
            vd.command = encodeText(String.Format("{0} ({1})", data.user.login, data.user.fullName));
         // The link text is the escaped command after Txt.getFirstNChars with 30, and the
         // untruncated command becomes the tooltip.
         vd.command = String.Format("<a class=\"plan\" href=\"#\" onclick=\"window.external.ChangeUserData(); return false;\" title=\"{1}\">{0}</a>",
            Txt.getFirstNChars(vd.command, 30), vd.command);
         // full is true, so the scrollbar, header and link rules are included along with the table
         // rules.
         vd.customStyles = renderStyles(true);
         render(vd);
      }
      /// <summary>
      /// Escapes entities through XmlHelper, then turns each backtick into a numeric reference.
      /// render(VisualizerData) later replaces every literal backtick in the page with a double
      /// quote, so a backtick in user text would otherwise become a quote. Null is returned
      /// unchanged.
      /// </summary>
      private static String encodeText(String s) {
         if (s == null)
            return s;
         return XmlHelper.escapeEntities(s).Replace("`", "&#96;");
      }
      /// <summary>
      /// Returns CSS for the plan and exam tables. full adds the rules for the area0 scrollbar, TH
      /// and area links. It resets and reuses the shared text buffer, so it must not run while text
      /// holds unfinished markup.
      /// </summary>
      private String renderStyles(bool full) {
         text.Length = 0;
         if (full) {
            text.AppendLine("#area0");
            text.AppendLine("{");
            text.AppendLine("  scrollbar-face-color: #C5C5C5;");
            text.AppendLine("  scrollbar-shadow-color: #939393;");
            text.AppendLine("  scrollbar-highlight-color: #939393;");
            text.AppendLine("  scrollbar-3dlight-color: #6B7A82;");
            text.AppendLine("  scrollbar-darkshadow-color: #6B7A82;");
            text.AppendLine("  scrollbar-track-color: #6B7A82;");
            text.AppendLine("  scrollbar-arrow-color: #000000;");
            text.AppendLine("}");
            text.AppendLine("TH");
            text.AppendLine("{");
            text.AppendLine("  text-align: center;");
            text.AppendLine("  font-size: 65%;");
            text.AppendLine("  color: #A2BDC8;");
            text.AppendLine("  background-color: #537888;");
            text.AppendLine("  padding-left: 5px;");
            text.AppendLine("  padding-right: 5px;");
            text.AppendLine("  border-bottom: 1px solid #779DAD;");
            text.AppendLine("}");
            text.AppendLine("#area0 A, #area2 A");
            text.AppendLine("{");
            text.AppendLine("  text-decoration: none;");
            text.AppendLine("  color: #FFFFFF;");
            text.AppendLine("}");
            text.AppendLine("#area0 A:hover, #area2 A:hover");
            text.AppendLine("{");
            text.AppendLine("  text-decoration: underline;");
            text.AppendLine("}");
         }
         // From here on the rules are emitted in both modes. They define the tab, tab2, left,
         // right, leftBig, rightBig and center classes used by the plan page and the exam result
         // table.
         text.AppendLine("TABLE.tab");
         text.AppendLine("{");
         text.AppendLine("  color: #444D54;");
         text.AppendLine("}");
         text.AppendLine("TABLE.tab2");
         text.AppendLine("{");
         text.AppendLine("  color: #444D54;");
         text.AppendLine("  border: 1px solid #779DAD;");
         text.AppendLine("  margin-top: 10px;");
         text.AppendLine("}");
         text.AppendLine("TABLE.tab2 .hr");
         text.AppendLine("{");
         text.AppendLine("  border-top: 1px solid #779DAD;");
         text.AppendLine("}");
         text.AppendLine("TABLE.tab2 TD");
         text.AppendLine("{");
         text.AppendLine("  padding: 0px 5px;");
         text.AppendLine("  white-space: nowrap;");
         text.AppendLine("}");
         text.AppendLine("TABLE.tab2 TR:hover");
         text.AppendLine("{");
         text.AppendLine("  background-color: #526169;");
         text.AppendLine("}");
         text.AppendLine("SPAN.planned");
         text.AppendLine("{");
         text.AppendLine("  font-size: 170%;");
         text.AppendLine("}");
         text.AppendLine("SPAN.small");
         text.AppendLine("{");
         text.AppendLine("  font-size: 70%;");
         text.AppendLine("  color: #B4B9BC;");
         text.AppendLine("}");
         text.AppendLine("SPAN.pubDate");
         text.AppendLine("{");
         text.AppendLine("  font-size: 50%;");
         text.AppendLine("  color: #B4B9BC;");
         text.AppendLine("}");
         text.AppendLine("TD.left");
         text.AppendLine("{");
         text.AppendLine("  width: 70%;");
         text.AppendLine("  padding-left: 5px;");
         text.AppendLine("}");
         text.AppendLine("TD.leftBig");
         text.AppendLine("{");
         text.AppendLine("  width: 70%;");
         text.AppendLine("  padding-left: 5px;");
         text.AppendLine("  font-weight: bold;");
         text.AppendLine("  font-size: 120%;");
         text.AppendLine("  background-color: #F4F5F6;");
         text.AppendLine("}");
         text.AppendLine("TD.right");
         text.AppendLine("{");
         text.AppendLine("  width: 30%;");
         text.AppendLine("  padding-right: 5px;");
         text.AppendLine("  text-align: right;");
         text.AppendLine("  font-weight: bold;");
         text.AppendLine("}");
         text.AppendLine("TD.rightBig");
         text.AppendLine("{");
         text.AppendLine("  width: 30%;");
         text.AppendLine("  padding-right: 5px;");
         text.AppendLine("  text-align: right;");
         text.AppendLine("  font-weight: bold;");
         text.AppendLine("  font-size: 120%;");
         text.AppendLine("  background-color: #F4F5F6;");
         text.AppendLine("}");
         text.AppendLine("TD.center");
         text.AppendLine("{");
         text.AppendLine("  text-align: center;");
         text.AppendLine("}");
         return text.ToString();
      }
      /// <summary>
      /// this routine takes care of rendering memoItem with the given subtype
      /// </summary>
      /// <param name="memoItem"></param>
      /// <param name="subtype"></param>
      public void render(MemoItem memoItem, Subtype subtype) {
         // Both values must be set before render(), because the question, answer, exam and style
         // overrides it reaches read mi and subtype.
         mi = memoItem;
         this.subtype = subtype;
         render();
      }
      /// <summary>
      /// for exam definition items renders the exam result or the exam introduction
      /// instead of the standard question
      /// </summary>
      protected override void renderDivQuestion() {
         // Special handling applies only when mi is a MemoItemExamDefinition and the item node's
         // type is EXAM_DEFINITION. In every other case the base question is rendered.
         MemoItemExamDefinition examDef = mi as MemoItemExamDefinition;
         if (examDef != null
         && data.itemNode.type == ITEM_TYPE.EXAM_DEFINITION) {
            // Once an attempt has been made, a result table replaces the question, whatever the
            // item's question text holds.
            if (examDef.attemptsMade > 0) {
               text.Append("<div class=\"question\" id=\"question\">");
               text.AppendFormat("<span class=\"planned\">{0}</span>", Txt.get("learn.title.exam-result")).AppendLine();
               text.AppendLine("<table class=\"tab\" cellpadding=\"3\" cellspacing=\"0\" style=\"margin: 20px;\">");
               text.AppendFormat("<tr>");
               text.AppendFormat("<td class=\"left\">{0}:</td>", Txt.get("learn.title.exam-attempts"));
               text.AppendFormat("<td class=\"right\">{0}</td>", examDef.attemptsMade);
               text.AppendFormat("</tr>");
               text.AppendFormat("<tr>");
               text.AppendFormat("<td class=\"left\">{0}:</td>", Txt.get("learn.title.exam-points1"));
               // Points appear as scored/total, for example 7/10.
               text.AppendFormat("<td class=\"right\">{0}/{1}</td>", examDef.scoredPoints, examDef.totalPoints);
               text.AppendFormat("</tr>");
               // With a threshold above zero the table shows the result percentage, the threshold
               // and a pass or fail line. Without one, only the result is shown, in the large row
               // style.
               if (examDef.treshold > 0) {
                  text.AppendFormat("<tr>");
                  text.AppendFormat("<td class=\"left\">{0}:</td>", Txt.get("learn.title.exam-points2"));
                  // The format ##0.# prints at most one decimal digit and leaves out .0 for whole
                  // values.
                  text.AppendFormat("<td class=\"right\">{0:##0.#}%</td>", examDef.Result);
                  text.AppendFormat("</tr>");
                  text.AppendFormat("<tr>");
                  text.AppendFormat("<td class=\"left\">{0}:</td>", Txt.get("learn.title.exam-treshold"));
                  text.AppendFormat("<td class=\"right\">{0}%</td>", examDef.treshold);
                  text.AppendFormat("</tr>");
                  text.AppendFormat("<tr>");
                  text.AppendFormat("<td class=\"leftBig\">{0}:</td>", Txt.get("learn.title.exam-status"));
                  text.AppendFormat("<td class=\"rightBig\">");
                  if (examDef.isPassed)
                     text.AppendFormat("<span class=\"goodAnswer\">{0}</span>", Txt.get("learn.title.exam-passed"));
                  else
                     text.AppendFormat("<span class=\"wrongAnswer\">{0}</span>", Txt.get("learn.title.exam-failed"));
                  text.AppendFormat("</td>");
                  text.AppendFormat("</tr>");
               } else {
                  text.AppendFormat("<tr>");
                  text.AppendFormat("<td class=\"leftBig\">{0}:</td>", Txt.get("learn.title.exam-points2"));
                  text.AppendFormat("<td class=\"rightBig\">{0:##0.#}%</td>", examDef.Result);
                  text.AppendFormat("</tr>");
               }
               text.AppendLine("</table>");
               text.AppendFormat("<p>{0}</p>", Txt.get("learn.info.exam-restart")).AppendLine();
               text.Append("</div>");
               return;
            } else if (data.itemBody.question == null || data.itemBody.question.Length == 0) {
               text.Append("<div class=\"question\" id=\"question\">");
               text.AppendFormat("<span class=\"planned\">{0}</span>", Txt.get("learn.title.exam")).AppendLine();
               text.AppendFormat("<p>{0}</p>", Txt.get("learn.info.exam-info1")).AppendLine();
               text.AppendFormat("<p>{0}</p>", Txt.get("learn.info.exam-info2")).AppendLine();
               if (data.itemBody.examTime > 0) {
                  string s = String.Format(Txt.get("learn.info.exam-time-limit"), data.itemBody.examTime);
                  text.AppendFormat("<p>{0}</p>", s).AppendLine();
               }
               text.AppendFormat("<p>{0}</p>", Txt.get("learn.info.exam-start")).AppendLine();
               text.Append("</div>");
               return;
            }
         }
         base.renderDivQuestion();
      }
      /// <summary>
      /// adds the table styles for exam definition items
      /// </summary>
      /// <returns></returns>
      protected override String renderStyle() {
         // Exam items need the tab, left and right classes used by the result table, so the table
         // rules (without the full set) are added to headStyle before the base style is built.
         if (mi is MemoItemExamDefinition)
            headStyle.Append(renderStyles(false));
         return base.renderStyle();
      }
      #endregion

      #region space waster for the time being
      /// <summary>
      /// Draws a custom page. The data is stored and the context set to CUSTOM before the
      /// suspension check, so resumeRender and maxSize can draw it later from oldVData.
      /// </summary>
      public void render(VisualizerData vd) {
         oldVData = vd;
         context = CONTEXT.CUSTOM;
         // While rendering is suspended nothing is drawn; the stored data waits for resumeRender.
         if (suspendedRender)
            return;

         // stop playing any sound
         Player.Stop();

         // make sure we are visible
         if (!wb.Visible)
            wb.Visible = true;

         // choose template whose background will be rendered first, without any html refreshing
         setTemplate(vd);
         // draw background if family has been selected
         if (templates.family != null) {
            // The course guid is passed only for a real template id above zero. The plan uses -1,
            // so it gets null.
            String file = vd.templateId > 0 ? data.course.guid : null;
            host.DrawFill(file, templates.family.fill);
         }

         // Clears the shared buffers before reuse; the question div with the content is built in
         // res and copied out as a string.
         clearBuffers();
         res.Length = 0;
         res.Append("<div class=\"question\" id=\"question\">");
         // actual content
         res.Append(vd.content);
         res.Append("</div>");
         String content = res.ToString();

         // custom additional style
         if (vd.customStyles != null)
            headStyle.Append(vd.customStyles);
         // custom additional script
         if (vd.customScript != null)
            headScript.Append(vd.customScript);

         // standard html header
         frag.Length = 0;
         // The head style block is built in frag and copied into headStyles. It holds the base
         // styles, the learn.css file and the link from the template family.
         frag.AppendLine(renderStyle());
         frag.Append("<style type=\"text/css\">");
         frag.Append(data.storage.readFile("css/learn.css"));
         frag.Append("</style>");
         // template CSS, if specified
         TemplateStyles styles = tmpl.family.getStyles();
         frag.AppendLine(styles.renderLink());
         String headStyles = frag.ToString();
         frag.Length = 0;

         // standard html div's
         frag.AppendLine(XML_DOCTYPE_HTML);
         frag.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\">");
         frag.AppendLine("<head>");
         frag.AppendLine("  <title>SyroTro</title>");
         frag.AppendLine("  <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-16\"/>");
         if (!_noTransitions)
            frag.AppendLine("  <meta http-equiv=\"Page-Exit\" content=\"progid:DXImageTransform.Microsoft.GradientWipe(GradientSize=1.0,WipeStyle=1,Duration=0.2,Motion=forward)\"/>");
         frag.AppendLine("  <meta http-equiv=\"X-UA-Compatible\" content=\"IE=7\"/>");
         // base href
         String path = data.storage.tempPath.Replace("\\", "\x002F");
         if (!path.EndsWith("\x002F"))
            path+="\x002F";
         frag.AppendFormat("  <base href=\"{0}\"/>", path).AppendLine();
         renderedBgndPath = null;
         // inject styles
         frag.AppendLine(headStyles);
         // native scripts
         frag.AppendLine(renderScript());
         // drag-and-drop reordering script
         frag.AppendLine("<script type=\"text/javascript\">");
         // The reorder script is read from storage and placed inline. The body's mouse events
         // below call its rt functions.
         frag.AppendLine(data.storage.readFile("js/reordered_table.js"));
         frag.AppendLine("</script>");
         frag.AppendLine("</head>");
         frag.Append("<body onload=\"rtLoad()\" onmousemove=\"rtGlobalMouseMove(event)\" onmouseup=\"rtMouseUp()\">");

         // inner divs
         res.Length = 0;
         res.AppendLine("<div id=\"template\" class=\"template\">");
         // The four areas are rendered into res from the selected template and then copied into
         // frag as the page body.
         renderDivArea(tmpl.areaPrimary, content);
         renderDivArea(tmpl.areaLesson, vd.lesson);
         renderDivArea(tmpl.areaChapter, vd.chapter);
         renderDivArea(tmpl.areaCommand, vd.command);
         res.AppendLine("</div>"); // template
         frag.Append(res);

         // end of document
         frag.AppendLine("</body>");
         frag.AppendLine("</html>");
         // Every backtick in the assembled page becomes a double quote. Text from users is escaped
         // with encodeText before this, so its backticks are not changed.
         frag.Replace("`", "\x0022");

         // write all this HTML junk to browser control
         _doc = (mshtml.IHTMLDocument2) wb.Document;
         // Opening the document with replace and writing the markup replaces the whole page in the
         // browser control.
         _doc.open("text/html", "replace", null, null);
         _doc.write(new object[1]{frag.ToString()});
         _doc.close();

         // restore custom focus - must be done after writing HTML
         if (vd.focusElementId != null) {
            mshtml.IHTMLDocument3 _doc3 = (mshtml.IHTMLDocument3) _doc;
            mshtml.IHTMLElement2 element=(mshtml.IHTMLElement2) _doc3.getElementById(vd.focusElementId);
            if (element != null)
               element.focus();
         }
         // The host is told the current mode and the CUSTOM context after the page is written.
         host.UpdateMode(_mode, context);
      }
      /// <summary>
      /// select template and family, if necessary
      /// </summary>
      /// <param name="vd"></param>
      private void setTemplate(VisualizerData vd) {
         // select template family if none selected or different from one needed
         if (tmpl == null || templates.family == null || templates.family.id != vd.templateId || tmpl.family.id != vd.templateId) {
            templates.selectFamily(vd.templateId);
            tmpl = templates.family.selectFit(_maxSize);
         }
      }
      #endregion
   }
}

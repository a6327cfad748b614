using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using mshtml;
using MsHtmHstInterop;
using AxSHDocVw;
using SHDocVw;
using DORDANOR.controllers.interfaces;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.template;
using DORDANOR.data.course.images;
using DORDANOR.data.template.areas;
using DORDANOR.data.registry;
using DORDANOR.forms.player;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;
using DORDANOR.visualize.interfaces;

namespace DORDANOR.visualize
{
    [DebuggerDisplay("#Course={data.course.title}, Item.id={data.itemBody.id}, Mode={mode}, Context={context}")]
    public class Visualizer : IDocHostUIHandler, IComponentHost, IVisualizerXml, ITemplateHost
    {
        /// <summary>
        /// Strict doctype written at the top of both the item page and the blank page. After
        /// writing an item page, render reports an error if the browser did not load it in
        /// CSS1Compat (standards) mode.
        /// </summary>
        public const String XML_DOCTYPE_HTML = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd"">";
        /// <summary>
        /// Doctype whose internal subset defines nbsp as &amp;#160;, so XML text containing
        /// &amp;nbsp; can be parsed. getElementAsXmlDocument builds the same subset itself through
        /// CreateDocumentType.
        /// </summary>
        public const String XML_DOCTYPE_NBSP = @"<!DOCTYPE xsl:stylesheet [<!ENTITY nbsp ""&#160;"">]>";

        /// <summary>
        /// Highlight colour for the area being edited. It is applied to the selected question or
        /// answer div, and to the template background when BGND is the selected area.
        /// </summary>
        public const String COLOR_EDIT_BACK = "#FFC0C0";

        /// <summary>
        /// Only ITEM and TEMPLATE can be rendered (see isContextRenderable). For any other value,
        /// render shows the blank page and the maxSize setter does not rerender.
        /// </summary>
        public enum CONTEXT
        {
            ITEM,
            TEMPLATE,
            CUSTOM,
            ITEM_NONE,
            TEMPLATE_NONE,
            HTML_INJECTED,
            UNDEFINED
        }
        public enum TYPE
        {
            STANDARD,
            SCORM
        }
        /// <summary>
        /// EDIT and SELECT both count as editing in isModeEdit. QUESTION keeps answer content out
        /// of the page, and only ANSWER loops the answer audio.
        /// </summary>
        public enum MODE
        {
            EDIT,
            SELECT,
            QUESTION,
            ANSWER
        }
        /// <summary>
        /// Result of getXmlContentAsDom: the reverse-engineered XML of the selected area, plus a
        /// map from component element id to the node that replaceDomElement swaps out. Both fields
        /// stay null when the mode is not EDIT or the area element is not in the page.
        /// </summary>
        public struct XmlDocAndNodes
        {
            public XmlDocument doc;
            public Dictionary<String, XmlNode> nodeList;
        }

        /// <summary>
        /// Browser control taken from the host in init. Every page write goes through its Document,
        /// and size changes hide and show it while the host recenters it.
        /// </summary>
        protected AxWebBrowser wb;

        private ICourseData _data;
        private IVisualizerHost _host;

        /// <summary>
        /// Prepared HTML for the question and answer, filled by prepareQuestionContent and
        /// prepareAnswerContent. The media fields hold audio markup for the dedicated media areas
        /// and are set to null when that markup is folded into the text instead.
        /// </summary>
        protected string question;
        protected string questionMedia;
        protected string answer;
        protected string answerMedia;

        /// <summary>
        /// Scratch builders shared between methods. res collects the body divs. text is reused for
        /// area content, the style block and the script block. frag holds prepared content and then
        /// the final page. Because text and frag are reused, renderItem copies each result out
        /// before the next method clears the builder.
        /// </summary>
        protected StringBuilder res, text, frag;
        /// <summary>
        /// headStyle, headScript, the three event-script builders and footerHtml are filled by
        /// components during renderComponents. clearBuffers empties them at the start of each
        /// renderItem, and renderStyle, renderScript and the body assembly write them out.
        /// </summary>
        protected StringBuilder headStyle;
        protected StringBuilder headScript;
        protected StringBuilder scriptOnLoad;
        protected StringBuilder scriptOnMouseMove;
        protected StringBuilder scriptOnMouseUp;
        protected StringBuilder footerHtml;

        /// <summary>
        /// Components created during the current render, in the order they were met. The droplist
        /// check, shouldBlockSelect, retriveAnswersEx and reverse engineering all read this list.
        /// </summary>
        private UsedComponentList __usedComponents;

        /// <summary>
        /// True only while rerender is inside its call to render.
        /// </summary>
        protected bool rerendering;

        /// <summary>
        /// Id of the element to focus after the page is written. clearBuffers resets it, and
        /// renderDivQuestion or renderDivAnswer set it when their area is editable.
        /// </summary>
        protected String __focusElementId;

        protected int _uiLang;

        /// <summary>
        /// Template chosen by fitting the selected family to maxSize. renderItem treats null as a
        /// request to fit again.
        /// </summary>
        private TemplateMember __tmpl;
        protected AREATYPE _selectedArea;

        protected bool _noTransitions;

        /// <summary>
        /// Nesting depth of suspendRender calls; render returns at once while this is above zero.
        /// </summary>
        protected int _suspendRenderCounter;

        /// <summary>
        /// Tag names whose component style has already been added to headStyle. It is recreated on
        /// each call of renderComponents(string), so deduplication covers one text field at a time.
        /// </summary>
        protected List<String> compStyles;

        /// <summary>
        /// Answers keyed by component elementId. retriveAnswersEx fills it from the page, and
        /// setComponentAnswer hands it back to components on the next render.
        /// </summary>
        protected Dictionary<String, ComponentAnswer> answerList;

        /// <summary>
        /// Path of the composite background image made by BackgroundRenderer. It is null when the
        /// gfx areas are rendered as separate divs instead. renderStyle prefers it over the
        /// template's own background image.
        /// </summary>
        protected String renderedBgndPath;

        /// <summary>
        /// True when the registry reports browser version 7 or later. In item context this selects
        /// separate gfx divs unless the custom background renderer preference is set.
        /// </summary>
        protected bool isIE7;

        protected MODE _mode;
        protected CONTEXT __context;
        private RESOLUTION _resolution;
        protected Size _size;
        protected Size _maxSize;
        protected IHTMLDocument2 _doc;
        protected AREATYPE _renderedArea;

        public ICourseData data
        {
            get { return _data; }
            set { _data = value; }
        }
        public IVisualizerHost host
        {
            get { return _host; }
        }

        public UsedComponentList usedComponents { get => __usedComponents; protected set => __usedComponents = value; }

        public String focusElementId { get => __focusElementId; set => __focusElementId = value; }

        /// <summary>
        /// A null value is stored as an empty dictionary, so answerList stays non-null for
        /// setComponentAnswer and retriveAnswersEx.
        /// </summary>
        public Dictionary<String, ComponentAnswer> answers
        {
            get { return answerList; }
            set
            {
                if (value == null)
                    answerList = new Dictionary<string, ComponentAnswer>();
                else
                    answerList = value;
            }
        }

        public int uiLang
        {
            get { return _uiLang; }
            set { _uiLang = value; }
        }

        /// <summary>
        /// Null while no data is assigned; the rendering methods use it without checking, so they
        /// need data first.
        /// </summary>
        protected TemplateCollection templates => data == null ? null : data.course.templates;
        /// <summary>
        /// Setting a template also sets size to the template's width and height, which can recenter
        /// the browser. Setting null leaves size unchanged.
        /// </summary>
        public TemplateMember tmpl
        {
            get { return __tmpl; }
            protected set
            {
                __tmpl = value;
                if (__tmpl != null)
                    size = new Size(__tmpl.width, __tmpl.height);
            }
        }

        public AREATYPE selectedArea
        {
            get { return _selectedArea; }
            set { _selectedArea = value; }
        }

        public bool noTransitions { set { _noTransitions = value; } }

        /// <summary>
        /// The order matters. Switching to SELECT first pulls edited content out of the page while
        /// _mode and _selectedArea still describe the area being edited; retriveComponents only
        /// acts when the current mode is EDIT in ITEM context. Leaving EDIT clears the answers. The
        /// selected area is then reset to NONE, so callers must set selectedArea after mode. During
        /// init, _mode still holds its default EDIT (the first enum value), so clearAnswers runs
        /// before answerList exists, which its null check covers.
        /// </summary>
        public MODE mode
        {
            get { return _mode; }
            set
            {
                if (value == MODE.SELECT)
                    retriveComponents();
                if (_mode == MODE.EDIT)
                    clearAnswers();
                _mode = value;
                _selectedArea = AREATYPE.NONE;
            }
        }
        public bool isModeEdit
        {
            get { return _mode == MODE.EDIT || _mode == MODE.SELECT; }
        }

        public CONTEXT context { get => __context; set => __context = value; }

        public bool isExamEvalPenality
        {
            get { return false; }
        }

        public RESOLUTION resolution { get => _resolution; set => _resolution = value; }

        /// <summary>
        /// Browser layout work happens only when the size really changes and the host is not
        /// suspending its interface. In that case the browser is hidden, recentered by the host,
        /// and shown again.
        /// </summary>
        public Size size
        {
            get { return _size; }
            protected set
            {
                Size lastSize = _size;
                _size = value;
                if (lastSize != value && !host.SuspendInterface)
                {
                    wb.Hide();
                    host.CenterWebBrowser();
                    wb.Show();
                }
            }
        }

        /// <summary>
        /// Fits a template from the currently selected family to the new bounds. It rerenders only
        /// in ITEM or TEMPLATE context, and rerender clears tmpl and fits again inside renderItem.
        /// </summary>
        public Size maxSize
        {
            get { return _maxSize; }
            set
            {
                _maxSize = value;
                if (templates != null && templates.family != null)
                    tmpl = templates.family.selectFit(_maxSize);
                if (isContextRenderable())
                    rerender();
            }
        }

        public IHTMLDocument2 doc => _doc;

        public bool suspendedRender
        {
            get { return _suspendRenderCounter > 0; }
        }

        public AREATYPE renderedArea { get => _renderedArea; }

        public virtual TYPE type
        {
            get { return TYPE.STANDARD; }
        }

        /// <summary>
        /// Copies data, maxSize, context and resolution from the prototype. maxSize is copied while
        /// context is still UNDEFINED from init, so that assignment can refit the template but does
        /// not render.
        /// </summary>
        public Visualizer(IVisualizerHost host, Visualizer prototype)
        {
            _host = host;
            init();
            this.data = prototype.data;
            maxSize = prototype.maxSize;
            context = prototype.context;
            resolution = prototype.resolution;
            // The first clear has no document yet, so it navigates to about:blank and takes the
            // document for the ICustomDoc cast. The second clear runs after SetUIHandler and
            // writes the blank page through open, write and close.
            clear();
            ICustomDoc doc = (ICustomDoc)_doc;
            doc.SetUIHandler(this);
            clear();
            _suspendRenderCounter = 0;
            _renderedArea = AREATYPE.NONE;
        }

        public Visualizer(IVisualizerHost host)
        {
            _host = host;
            init();
            clear();
            ICustomDoc doc = (ICustomDoc)_doc;
            doc.SetUIHandler(this);
            clear();
            _suspendRenderCounter = 0;
        }

        /// <summary>
        /// The browser must be taken from the host first, because the size and clear calls that
        /// follow use wb. Setting mode here resets the selected area and, as the mode setter
        /// explains, calls clearAnswers before answerList is created.
        /// </summary>
        public void init()
        {
            wb = host.WebBrowser;
            _size = wb.Size;
            mode = MODE.QUESTION;
            __context = CONTEXT.UNDEFINED;
            rerendering = false;

            _selectedArea = AREATYPE.NONE;
            _uiLang = Reg.personal.uiLang;

            tmpl = null;

            res = new StringBuilder();
            text = new StringBuilder();
            frag = new StringBuilder();

            headStyle = new StringBuilder();
            headScript = new StringBuilder();
            scriptOnLoad = new StringBuilder();
            scriptOnMouseMove = new StringBuilder();
            scriptOnMouseUp = new StringBuilder();
            footerHtml = new StringBuilder();
            usedComponents = new UsedComponentList();
            answerList = new Dictionary<string, ComponentAnswer>();

            isIE7 = RegistryClient.getWebBrowserVersion() >= 7;
        }

        /// <summary>
        /// Each call must be matched by resumeRender; until then, render does nothing.
        /// </summary>
        public void suspendRender()
        {
            _suspendRenderCounter++;
        }
        /// <summary>
        /// Without renderNow, this steps one level out. For example, two suspends followed by
        /// resumeRender(false) leave the counter at 1, so rendering is still suspended. With
        /// renderNow, the counter is forced to 0 and the page renders whatever the nesting depth.
        /// </summary>
        public virtual void resumeRender(bool renderNow)
        {
            _suspendRenderCounter--;
            if (renderNow)
            {
                _suspendRenderCounter = 0;
                render();
            }
        }

        private bool isContextRenderable()
        {
            return __context == CONTEXT.ITEM || __context == CONTEXT.TEMPLATE;
        }

        /// <summary>
        /// Stops playback, writes the blank grey page, and resets the host's indicators: no
        /// expected audio, current mode and context, the template list, and an empty fill. The
        /// first call has no document yet, so it navigates to about:blank instead of writing.
        /// </summary>
        public void clear()
        {
            Player.Stop();
            Object missing = null;
            if (_doc == null)
            {
                wb.Navigate("about:blank",
                    ref missing, ref missing, ref missing, ref missing);
                _doc = (IHTMLDocument2)wb.Document;
            }
            else
            {
                _doc = (IHTMLDocument2)wb.Document;
                _doc.open("text/html", "replace", null, null);
                _doc.write(renderBlank());
                _doc.close();
            }
            host.UpdateExpectedMedia(false, false);
            host.UpdateMode(_mode, __context);
            if (templates != null) host.UpdateTemplateDropList(templates.family);
            host.DrawFill(null, null);
        }
        /// <summary>
        /// Does nothing while suspended, and shows the blank page when the course storage is
        /// closed. Otherwise it writes the result of renderItem into the current document after the
        /// host has validated it as XML. COM errors are only logged, so the page may be left partly
        /// updated.
        /// </summary>
        public void render()
        {
            if (suspendedRender) return;
            if (!data.storage.opened)
            {
                clear();
                return;
            }
            Player.Stop();
            try
            {
                if (isContextRenderable())
                {
                    string htmlDoc = renderItem();
                    host.ValidateXml(htmlDoc);
                    _doc = (IHTMLDocument2)wb.Document;
                    _doc.write(htmlDoc);
                    _doc.close();
                    if (((IHTMLDocument5)wb.Document).compatMode != "CSS1Compat")
                        Txt.MessageError("BackCompat mode!");
                    // After the write, the editable div chosen during renderItem gets focus. For
                    // ids starting with "spell", the caret is also moved 100000 characters
                    // forward, which puts it at the end of any shorter text.
                    if (focusElementId != null)
                    {
                        IHTMLDocument3 doc = (IHTMLDocument3)_doc;
                        IHTMLElement2 htmlElem = (IHTMLElement2)doc.getElementById(focusElementId);
                        if (htmlElem != null)
                        {
                            htmlElem.focus();
                            if (focusElementId.StartsWith("spell"))
                            {
                                IHTMLTxtRange range = (IHTMLTxtRange)this.doc.selection.createRange();
                                range.move("character", 100000);
                                range.select();
                            }
                        }
                    }
                    // Turns on LiveResize in EDIT mode only.
                    if (mode == MODE.EDIT) _doc.execCommand("LiveResize", false, true);
                    host.UpdateExpectedMedia(data.itemBody.questionAudio, data.itemBody.answerAudio);
                    host.UpdateMode(_mode, __context);
                    host.UpdateTemplateDropList(templates.family);
                }
                else
                    clear();
            }
            catch (COMException e)
            {
                Txt.log(e.StackTrace);
            }
        }
        /// <summary>
        /// Clearing tmpl makes renderItem fit the template to maxSize again from the selected
        /// family.
        /// </summary>
        public void rerender()
        {
            rerendering = true;
            tmpl = null;
            render();
            rerendering = false;
        }

        /// <summary>
        /// Returns the complete page as a string and has side effects: it refits tmpl, sets
        /// resolution, asks the host for a fill, rebuilds usedComponents, and fills every shared
        /// buffer. In ITEM context it selects a new family when the current template or family does
        /// not match the item's templateId; for example, an item with templateId 5 shown under
        /// family 3 makes the code select family 5 and fit it. In TEMPLATE context it keeps the
        /// selected family.
        /// </summary>
        public virtual string renderItem()
        {
            if (__context == CONTEXT.ITEM)
            {
                if (tmpl == null || templates.family == null ||
                    templates.family.id != data.itemBody.templateId ||
                    tmpl.family.id != data.itemBody.templateId)
                {
                    templates.selectFamily(data.itemBody.templateId);
                    tmpl = templates.family.selectFit(_maxSize);
                }
            }
            if (__context == CONTEXT.TEMPLATE)
            {
                if (tmpl == null || templates.family == null)
                    tmpl = templates.family.selectFit(_maxSize);
            }
            // Components scale to the resolution of the template fitted above.
            resolution = tmpl.family.selected;
            if (templates.family != null)
                host.DrawFill(data.course.guid, templates.family.fill);

            // Releases expired temporary files before this render writes new ones into the
            // temporary folder.
            data.storage.releaseExpiredTempFiles();

            // Resets the buffers, the component factory and the component list before any content
            // is prepared, so nothing from the previous page carries over. Question content is
            // prepared before answer content, so the droplist check in prepareQuestionContent sees
            // only components from the question.
            clearBuffers();
            ComponentFactoryGeneric.reset();
            usedComponents.Clear();

            prepareQuestionContent();
            prepareAnswerContent();

            // Backticks stand for double quotes throughout. The Replace near the end turns every
            // backtick in the finished page, item content included, into a double quote.
            res.AppendLine("<div id=`template` class=`template`>");

            // question area
            text.Length = 0;
            renderDivQuestion();
            // Single-container layout. The answer joins the question cell only when the mode is
            // not QUESTION, the item type has an answer, and, in ANSWER mode, the answer is not
            // blank. For example, in ANSWER mode an answer of only spaces leaves just the
            // question.
            if (tmpl.areaSecondary == null)
            {
                // 'answer area' contents becomes part of primary html container
                // it means 'answer content' will be placed in the same cell with question cell
                bool status = true;
                if (mode == MODE.QUESTION) status = false;
                if (!ItemType.hasAnswer(data.itemNode.type)) status = false;
                if (mode == MODE.ANSWER && answer.Trim().Length == 0) status = false;
                if (status)
                {
                    text.AppendLine("<p></p>"); // add blank line
                    renderDivAnswer();  // answer inside question cell
                }
            }
            renderDivArea(tmpl.areaPrimary, text.ToString());

            // Two-container layout. Here, unlike the single-container case, the answer div is
            // added even when the answer is blank, and the secondary area div is written even if
            // it ends up empty.
            if (tmpl.areaSecondary != null)
            {
                // 'answer area' is the secondary html container
                text.Length = 0;
                bool status = true;
                if (mode == MODE.QUESTION) status = false;
                if (!ItemType.hasAnswer(data.itemNode.type)) status = false;
                if (status)
                    renderDivAnswer();
                renderDivArea(tmpl.areaSecondary, text.ToString());
            }

            // command area
            String command = renderComponents(data.itemBody.command);
            renderDivArea(tmpl.areaCommand, command);

            // title area
            String title = data.itemNode != null ? data.itemNode.name : "";
            renderDivArea(tmpl.areaTitle, title);

            // chapter area
            renderDivArea(tmpl.areaChapter, data.itemBody.chapter);

            // lesson area
            renderDivArea(tmpl.areaLesson, data.itemBody.lesson);

            // mediaQ area
            renderDivArea(tmpl.areaMediaQ, questionMedia);

            // mediaA area
            renderDivArea(tmpl.areaMediaA, answerMedia);

            // In item context, a composite background image is used when the browser is older than
            // version 7 or the user prefers the custom renderer. Otherwise each of the three gfx
            // areas becomes its own div and no composite path is kept.
            if (__context == CONTEXT.ITEM && (!isIE7 || Reg.personal.customBgndRenderer))
            {
                BackgroundRenderer br = new BackgroundRenderer(this, tmpl.family.selected);
                renderedBgndPath = br.render();
            }
            else
            {
                renderGfx(tmpl.areaGfx1, tmpl.family);
                renderGfx(tmpl.areaGfx2, tmpl.family);
                renderGfx(tmpl.areaGfx3, tmpl.family);
                renderedBgndPath = null;
            }

            res.AppendLine("</div>");

            // style
            frag.Length = 0;
            // renderStyle runs only now, after every component has added to headStyle and after
            // renderedBgndPath has been set; its result is copied into frag before renderScript
            // reuses text.
            frag.AppendLine(renderStyle());
            frag.Append("<style type=`text/css`>");
            // The course's learn.css is inlined from storage, while the template family's styles
            // are added as a link.
            frag.Append(data.storage.readFile("css/learn.css"));
            frag.Append("</style>");

            TemplateStyles tmplStyles = tmpl.family.getStyles();
            frag.AppendLine(tmplStyles.renderLink());
            String allStyles = frag.ToString();

            // script
            String allScripts = renderScript();

            frag.Length = 0;
            frag.AppendLine(XML_DOCTYPE_HTML);
            frag.AppendLine("<html xmlns=`http://www.w3.org/1999/xhtml` xml:lang=`en`>");
            frag.AppendLine("<head>");
            frag.AppendLine("  <title>SyroTro</title>");
            frag.AppendLine("  <meta http-equiv=`Content-Type` content=`text/html; charset=utf-16`/>");
            // The Page-Exit transition is written unless transitions are turned off.
            if (!_noTransitions)
                frag.AppendLine("  <meta http-equiv=`Page-Exit` content=`progid:DXImageTransform.Microsoft.GradientWipe(GradientSize=1.0,WipeStyle=0,Duration=0.5,Motion=forward)`/>");
            frag.AppendLine("  <meta http-equiv=`X-UA-Compatible` content=`IE=7`/>");

            // maps all links to the storage's temporary folder
            String htmlBase = data.storage.tempPath.Replace("\\", "/");
            // A trailing slash makes relative URLs resolve inside the folder; for example,
            // C:\tmp\c1 becomes the base C:/tmp/c1/.
            if (!htmlBase.EndsWith("/")) htmlBase += "/";
            frag.AppendFormat("  <base href=`{0}`/>", htmlBase).AppendLine();

            frag.AppendLine(allStyles);
            frag.AppendLine(allScripts);
            frag.AppendLine("</head>");

            // The body's mouse and load events call the global functions that renderScript
            // assembles from the component calls.
            frag.Append("<body onmousemove=`globalMouseMove();` onmouseup=`globalMouseUp();` onload=`globalLoad();`");
            frag.Append(" ondragstart=`return false;`");
            // Text selection is blocked according to shouldBlockSelect. In EDIT mode, mouse-down
            // calls edEscape.
            if (shouldBlockSelect()) frag.Append(" onselectstart=`return false;`");
            if (mode == MODE.EDIT) frag.Append(" onmousedown=`edEscape(event);`");
            frag.AppendLine(">");
            // The area divs come first, followed by any footer HTML from components.
            frag.Append(res).AppendLine();
            frag.Append(footerHtml).AppendLine();
            frag.AppendLine("</body>");
            frag.AppendLine("</html>");
            frag.Replace('`', '"');

            return frag.ToString();
        }

        /// <summary>
        /// text and frag are not cleared here, because each method that uses them resets them
        /// itself. The focus target is cleared here as well, so it only survives if this render
        /// sets it again.
        /// </summary>
        protected void clearBuffers()
        {
            res.Length = 0;
            headStyle.Length = 0;
            headScript.Length = 0;
            scriptOnLoad.Length = 0;
            scriptOnMouseMove.Length = 0;
            scriptOnMouseUp.Length = 0;
            footerHtml.Length = 0;
            __focusElementId = null;
            _noTransitions = false;
        }

        /// <summary>
        /// The item's own image for the area takes precedence over the family default, and the
        /// lookup uses the item's page number. With no image, the area div is written empty.
        /// </summary>
        protected void renderGfx(TemplateAreaObject area, TemplateFamily fam)
        {
            if (area == null) return;
            ItemImage itemGfx = data.itemBody.getGfx(area.type);
            if (itemGfx == null)
                itemGfx = fam.getGfx(area.type);
            ImageFile img = data.course.images.fromItemImage(
                itemGfx,
                area.type,
                data.itemBody.pageNum);
            string imgData = img != null ? img.render(tmpl.family.selected, area) : "";
            renderDivArea(area, imgData);
        }

        /// <summary>
        /// Uses frag like renderItem does, so it must not run while a page is being built in frag.
        /// </summary>
        private string renderBlank()
        {
            frag.Length = 0;
            frag.AppendLine(XML_DOCTYPE_HTML);
            frag.AppendLine("<html xmlns=`http://www.w3.org/1999/xhtml` xml:lang=`en`>");
            frag.AppendLine("<head>");
            frag.AppendLine("  <title>SyroTro</title>");
            frag.AppendLine("  <meta http-equiv=`Content-Type` content=`text/html; charset=utf-16`/>");
            frag.AppendLine("  <style type=`text/css`>");
            frag.AppendLine("  body");
            frag.AppendLine("  {");
            frag.AppendLine("    margin: 0px 0px 0px 0px;");
            frag.AppendLine("    padding: 0px 0px 0px 0px;");
            frag.AppendLine("    background-color: #F0F0F0;");
            frag.AppendLine("  }");
            frag.AppendLine("  </style>");
            frag.AppendLine("</head>");
            frag.Append("<body></body>");
            frag.AppendLine("</html>");
            frag.Replace('`', '"');
            return frag.ToString();
        }

        /// <summary>
        /// In TEMPLATE context the question is sample content. In item context it is the expanded
        /// component markup, plus audio when the item has question audio and the mode is not EDIT;
        /// the audio loops only in QUESTION mode.
        /// </summary>
        protected virtual void prepareQuestionContent()
        {
            question = "";
            questionMedia = null;
            frag.Length = 0;
            _renderedArea = AREATYPE.QUESTION;

            if (__context == CONTEXT.TEMPLATE)
                question = ItemBody.getExamplaryContent(AREATYPE.QUESTION, data.storage);
            else
            {
                question = renderComponents(data.itemBody.question);
                if (data.itemBody.questionAudio && mode != MODE.EDIT)
                {
                    bool loop = mode == MODE.QUESTION;
                    SfxComponent sfxComponent = new SfxComponent();
                    questionMedia = sfxComponent.render(this, 'q', loop);
                }
            }
            // Without a MediaQ area, the audio markup is put above the question in its own div
            // followed by a break, and questionMedia becomes null so nothing is sent to a media
            // area.
            if (questionMedia != null && tmpl.areaMediaQ == null)
            {
                frag.Append("<div>");
                frag.Append(questionMedia);
                frag.Append("</div><br/>");
                questionMedia = null;
            }
            frag.Append(question);
            // In QUESTION mode, if any component so far is a droplist, one break and a
            // non-breaking space are added after the question. Only one is added, however many
            // droplists there are.
            if (mode == MODE.QUESTION)
            {
                foreach (AnyComponent comp in usedComponents)
                {
                    if (comp.tag == "droplist")
                    {
                        frag.Append("<br/>&nbsp;");
                        break;
                    }
                }
            }
            question = frag.ToString();
        }

        /// <summary>
        /// Leaves the answer empty in QUESTION mode or when the item type has no answer. Answer
        /// audio loops only in ANSWER mode, and without a MediaA area it is merged into the answer
        /// in the same way as question audio.
        /// </summary>
        protected virtual void prepareAnswerContent()
        {
            answer = "";
            answerMedia = null;
            frag.Length = 0;
            _renderedArea = AREATYPE.ANSWER;

            if (mode == MODE.QUESTION) return;
            if (!ItemType.hasAnswer(data.itemNode.type)) return;
            if (__context == CONTEXT.TEMPLATE)
                answer = ItemBody.getExamplaryContent(AREATYPE.ANSWER, data.storage);
            else
            {
                answer = renderComponents(data.itemBody.answer);
                if (data.itemBody.answerAudio && mode != MODE.EDIT)
                {
                    bool loop = mode == MODE.ANSWER;
                    SfxComponent sfxComponent = new SfxComponent();
                    answerMedia = sfxComponent.render(this, 'a', loop);
                }
            }
            if (answerMedia != null && tmpl.areaMediaA == null)
            {
                frag.Append("<div>");
                frag.Append(answerMedia);
                frag.Append("</div><br/>");
                answerMedia = null;
            }
            frag.Append(answer);
            answer = frag.ToString();
        }

        /// <summary>
        /// Builds the style block in text. The template is centred in the browser size and clamped
        /// at 0. For example, a size of 800x600 with a 640x480 template gives left 80px and top
        /// 60px, and a template wider than the view gives left 0px. Centring uses width and height,
        /// while the CSS size uses realWidth and realHeight.
        /// </summary>
        protected virtual String renderStyle()
        {
            text.Length = 0;
            text.AppendLine("<style type=`text/css`>");
            text.AppendLine("body ").AppendLine("{");
            text.Append("  margin: 0px 0px 0px 0px;");
            text.Append("  padding: 0px 0px 0px 0px;");
            text.Append("  background-color: #F0F0F0;");
            text.AppendLine().AppendLine("}");

            text.AppendLine("div.template ").AppendLine("{");
            text.Append("  position: absolute;");
            int x;
            x = (size.Width - tmpl.width) / 2;
            if (x < 0) x = 0;
            text.AppendFormat("  left: {0}px;", x);
            x = (size.Height - tmpl.height) / 2;
            if (x < 0) x = 0;
            text.AppendFormat("  top: {0}px;", x);
            text.AppendFormat("  width: {0}px;", tmpl.realWidth);
            text.AppendFormat("  height: {0}px;", tmpl.realHeight);
            if (tmpl.background.frame != null)
                text.AppendFormat("  border: {0}px {1} {2};", tmpl.background.frame.thickness, tmpl.background.frame.getType(), tmpl.background.frame.color);
            // When BGND is selected for editing, the highlight colour replaces the template
            // background colour; a missing colour becomes transparent.
            if (_selectedArea == AREATYPE.BGND)
                text.AppendFormat("  background-color: {0};", COLOR_EDIT_BACK);
            else
                text.AppendFormat("  background-color: {0};", tmpl.background.color == null ? "transparent" : tmpl.background.color.ToString());
            // The composite image from BackgroundRenderer takes precedence. Otherwise the
            // template's own image is copied to temporary storage and aligned as the template
            // says.
            if (renderedBgndPath != null)
            {
                text.AppendFormat("  background-image: url('{0}');", renderedBgndPath);
                text.Append("  background-repeat: no-repeat;");
            }
            else if (tmpl.background.image != null)
            {
                text.AppendFormat("  background-image: url('{0}');", data.storage.getTempFileRelative(tmpl.family.path, tmpl.background.image.file, false));
                text.AppendFormat("  background-position: {0};", tmpl.background.image.getAlign());
                text.Append("  background-repeat: no-repeat;");
            }
            text.Append("  text-align: left;");
            text.Append("  z-index: 0;");
            text.AppendLine().AppendLine("}");

            // Writes one style rule per template area; areas the template lacks are null and
            // skipped by renderAreaStyle.
            renderAreaStyle(tmpl.areaPrimary);
            renderAreaStyle(tmpl.areaSecondary);
            renderAreaStyle(tmpl.areaCommand);
            renderAreaStyle(tmpl.areaTitle);
            renderAreaStyle(tmpl.areaChapter);
            renderAreaStyle(tmpl.areaLesson);
            renderAreaStyle(tmpl.areaMediaQ);
            renderAreaStyle(tmpl.areaMediaA);
            renderAreaStyle(tmpl.areaGfx1);
            renderAreaStyle(tmpl.areaGfx2);
            renderAreaStyle(tmpl.areaGfx3);

            // Question and answer fonts also cover the tables and inputs inside those divs.
            text.AppendLine("div.question, div.question table, div.question input").AppendLine("{");
            tmpl.fontQuestion.renderStyle(text);
            text.AppendLine().AppendLine("}");

            text.AppendLine("div.answer, div.answer table, div.answer input").AppendLine("{");
            tmpl.fontAnswer.renderStyle(text);
            text.AppendLine().AppendLine("}");

            // Component styles come after the template rules, so at equal specificity they win
            // under CSS ordering.
            text.Append(headStyle);
            text.AppendLine();
            text.AppendLine("</style>");
            return text.ToString();
        }

        protected void renderAreaStyle(TemplateArea area)
        {
            if (area == null) return;
            area.renderStyle(text, this);
        }

        /// <summary>
        /// In TEMPLATE context, non-empty sample content for the area type replaces the given
        /// content, and gfx areas show the family image instead. Null content writes no div, but
        /// _renderedArea is still set. Any other content passes through host.MarkFoundPhrases
        /// before the area writes its div into res.
        /// </summary>
        protected void renderDivArea(TemplateArea area, string content)
        {
            if (area == null) return;

            if (__context == CONTEXT.TEMPLATE)
            {
                string exampleContent = ItemBody.getExamplaryContent(area.type, data.storage);
                switch (area.type)
                {
                    case AREATYPE.GFX1:
                    case AREATYPE.GFX2:
                    case AREATYPE.GFX3:
                        ItemImage itemGfx = tmpl.family.getGfx(area.type);
                        ImageFile img = data.course.images.fromItemImage(itemGfx, area.type, data.itemBody.pageNum);
                        if (img != null)
                            exampleContent = img.render(tmpl.family.selected, area as TemplateAreaObject);
                        break;
                }
                if (exampleContent.Length > 0)
                    content = exampleContent;
            }

            if (content != null)
                area.renderDiv(res, this, host.MarkFoundPhrases(content));
            _renderedArea = area.type;
        }

        /// <summary>
        /// Appends the question div to text. In ITEM context, SELECT mode makes it clickable
        /// through edClick with a hand cursor. EDIT mode with the question selected makes it
        /// editable and highlighted, and marks it for focus after the write.
        /// </summary>
        protected virtual void renderDivQuestion()
        {
            text.Append("<div class=`question` id=`question`");
            if (__context == CONTEXT.ITEM)
            {
                if (_mode == MODE.SELECT)
                {
                    text.Append(" onclick=`edClick('question');`");
                    text.Append(" style=`cursor: hand;`");
                }
                if (_mode == MODE.EDIT && _selectedArea == AREATYPE.QUESTION)
                {
                    text.AppendFormat(" style=`background-color: {0};`", COLOR_EDIT_BACK);
                    text.Append(" contentEditable=`true`");
                    __focusElementId = "question";
                }
                // A blank question is replaced by the area placeholder in SELECT mode, or in EDIT
                // mode while another area is selected, so the empty area stays visible and
                // clickable. The area being edited keeps its real, possibly empty, content.
                if (_mode == MODE.SELECT || (_mode == MODE.EDIT && _selectedArea != AREATYPE.QUESTION))
                    if (question.Trim().Length == 0)
                        question = AreaType.toHTML(AREATYPE.QUESTION);
            }
            text.Append(">");
            text.Append(question);
            text.Append("</div>");
        }

        /// <summary>
        /// Works like renderDivQuestion for the answer div, including its placeholder rule and its
        /// focus id.
        /// </summary>
        protected void renderDivAnswer()
        {
            text.Append("<div class=`answer` id=`answer`");
            if (__context == CONTEXT.ITEM)
            {
                if (_mode == MODE.SELECT)
                {
                    text.Append(" onclick=`edClick('answer');`");
                    text.Append(" style=`cursor: hand;`");
                }
                if (_mode == MODE.EDIT && _selectedArea == AREATYPE.ANSWER)
                {
                    text.AppendFormat(" style=`background-color: {0};`", COLOR_EDIT_BACK);
                    text.Append(" contentEditable=`true`");
                    __focusElementId = "answer";
                }
                if (_mode == MODE.SELECT || (_mode == MODE.EDIT && _selectedArea != AREATYPE.ANSWER))
                    if (answer.Trim().Length == 0)
                        answer = AreaType.toHTML(AREATYPE.ANSWER);
            }
            text.Append(">");
            text.Append(answer);
            text.Append("</div>");
        }

        /// <summary>
        /// learn.js is always included, and edit.js only when the host is editable. The globalLoad,
        /// globalMouseMove and globalMouseUp bodies come from the calls that components registered.
        /// In template editing, the mv and si mouse handlers run before those calls.
        /// </summary>
        protected virtual String renderScript()
        {
            text.Length = 0;

            text.AppendLine("<script type=`text/javascript`>");

            text.AppendLine(data.storage.readFile("js/learn.js"));
            if (host.Editable)
                text.AppendLine(data.storage.readFile("js/edit.js"));

            text.AppendLine("function globalLoad()");
            text.AppendLine("{");
            text.AppendLine(scriptOnLoad.ToString());
            text.AppendLine("}");

            text.AppendLine("function globalMouseMove()");
            text.AppendLine("{");
            if (mode == MODE.EDIT && __context == CONTEXT.TEMPLATE)
            {
                text.AppendLine("mvMouseMove();");
                text.AppendLine("siMouseMove();");
            }
            text.AppendLine(scriptOnMouseMove.ToString());
            text.AppendLine("}");

            text.AppendLine("function globalMouseUp()");
            text.AppendLine("{");
            if (mode == MODE.EDIT && __context == CONTEXT.TEMPLATE)
            {
                text.AppendLine("mvMouseUp();");
                text.AppendLine("siMouseUp();");
            }
            text.AppendLine(scriptOnMouseUp.ToString());
            text.AppendLine("}");

            text.Append(headScript).AppendLine();

            text.AppendLine("</script>");

            return text.ToString();
        }

        /// <summary>
        /// Wraps the stored fragment in one root element so that text with several top-level nodes
        /// can be parsed. Null or empty input is returned unchanged, so null still reaches
        /// renderDivArea as null. Malformed markup shows a localized error with its line and
        /// position, and the method returns an empty string.
        /// </summary>
        protected virtual string renderComponents(string text)
        {
            try
            {
                if (text == null || text.Length == 0)
                    return text;
                compStyles = new List<string>();
                StringBuilder xml = new StringBuilder();
                xml.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                xml.AppendFormat("<element>{0}</element>", text);
                XmlDocument doc = new XmlDocument();
                doc.PreserveWhitespace = true;
                doc.LoadXml(xml.ToString());
                xml.Length = 0;
                // Walks only the root wrapper; the XML declaration node is skipped.
                foreach (XmlNode n in doc)
                    if (n.NodeType == XmlNodeType.Element && n.Name == "element")
                        renderComponents(n, xml);
                return xml.ToString();
            }
            catch (XmlException e)
            {
                Txt.MessageError(String.Format(Txt.get("import.error.xml"), e.Message, e.LineNumber, e.LinePosition));
                return "";
            }
        }

        /// <summary>
        /// Elements that ComponentFactory recognizes become components. Each is registered, gets
        /// any stored answers, adds its style once per tag name, and is rendered. Nested wrapper
        /// elements are unwrapped. Any other element is copied with its attributes.
        /// </summary>
        protected virtual void renderComponents(XmlNode parent, StringBuilder res)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                switch (node.NodeType)
                {
                    case XmlNodeType.Element:
                        AnyComponent comp = ComponentFactory.create(node);
                        if (comp != null)
                        {
                            usedComponents.Add(comp);
                            setComponentAnswer(comp);
                            // styles
                            if (!compStyles.Contains(node.Name))
                            {
                                compStyles.Add(node.Name);
                                var style = comp.renderStyle(this);
                                if (style != null)
                                    headStyle.AppendLine(style);
                            }
                            res.Append(comp.render(this));
                            comp = null;
                        }
                        else
                            if (node.Name == "element")
                            renderComponents(node, res);
                        else
                        {
                            String text = node.Name;
                            res.AppendFormat("<{0}", text);
                            if (node.Attributes != null)
                                foreach (XmlAttribute attr in node.Attributes)
                                    res.AppendFormat(" {0}=\"{1}\"", attr.Name, attr.Value);
                            // An empty div gets an explicit closing tag because HTML parsers do
                            // not treat <div/> as closed; other empty elements are written
                            // self-closed.
                            if (node.HasChildNodes)
                            {
                                res.Append(">");
                                renderComponents(node, res);
                                res.AppendFormat("</{0}>", text);
                            }
                            else if (text == "div")
                                res.AppendFormat("></{0}>", text);
                            else
                                res.Append("/>");
                        }
                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                        // Text is escaped again because XmlNode.Value holds it unescaped.
                        String s = node.Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
                        if (mode == MODE.EDIT)
                        {
                            // In edit mode, edge spaces of each text run become &#160; so they
                            // stay visible and editable. They go back to plain spaces when the
                            // content is read out of the page.
                            if (s.StartsWith(" "))
                                s = "&#160;" + s.TrimStart(' ');
                            // For example, "  a b  " becomes "&#160;a b&#160;": all spaces on one
                            // edge collapse into a single &#160;.
                            if (s.EndsWith(" "))
                                s = s.TrimEnd(' ') + "&#160;";
                        }
                        res.Append(s);
                        break;
                }
            }
        }
        /// <summary>
        /// Components only get stored answers when at least one has been retrieved.
        /// </summary>
        protected virtual void setComponentAnswer(AnyComponent comp)
        {
            if (answerList.Count > 0)
                comp.loadAnswer(answerList);
        }
        /// <summary>
        /// True only when the average score from retriveAnswersEx is exactly 100.
        /// </summary>
        public bool retriveAnswers()
        {
            return retriveAnswersEx() == 100;
        }
        /// <summary>
        /// Works only in QUESTION mode. It rebuilds answerList from the live page for each
        /// interactive component and averages the checkAnswer scores with integer division. For
        /// example, scores of 100, 100 and 0 give 200/3 = 66. With no interactive components the
        /// result is 0. Dictionary.Add throws if two components share an elementId.
        /// </summary>
        public byte retriveAnswersEx()
        {
            if (mode != MODE.QUESTION)
                return 0;
            int r = 0, c = 0;
            answerList.Clear();
            foreach (AnyComponent comp in usedComponents)
                if (comp.isInteractive)
                {
                    answerList.Add(comp.elementId, comp.retrieveAnswer((IHTMLDocument3)_doc));
                    r += comp.checkAnswer();
                    c += 1;
                }
            return (byte)(c > 0 ? r / c : 0);
        }
        public void clearAnswers()
        {
            if (answerList != null)
                answerList.Clear();
        }
        /// <summary>
        /// Every non-item context blocks selection and item EDIT mode allows it. Otherwise
        /// selection is blocked if any used component asks for it.
        /// </summary>
        protected bool shouldBlockSelect()
        {
            if (__context != CONTEXT.ITEM)
                return true;
            if (mode == MODE.EDIT)
                return false;
            foreach (AnyComponent comp in usedComponents)
                if (comp.disableTextSelecting)
                    return true;
            return false;
        }

        /// <summary>
        /// Works only in EDIT mode with ITEM context. It converts the selected area's page content
        /// back into component XML and stores it in the item body member for _selectedArea. XML
        /// errors are logged and the stored content stays unchanged.
        /// </summary>
        private void retriveComponents()
        {
            try
            {
                if (_mode != MODE.EDIT || __context != CONTEXT.ITEM)
                    return;
                XmlDocAndNodes xdn = getXmlContentAsDom();
                updateXmlContent(xdn.doc);
            }
            catch (XmlException e)
            {
                Txt.logException(e);
            }
        }

        /// <summary>
        /// A null document, such as the empty result of getXmlContentAsDom, changes nothing.
        /// Otherwise the inner XML of the first element named element is stored.
        /// </summary>
        private void updateXmlContent(XmlDocument xDoc)
        {
            if (xDoc == null) return;
            XmlNodeList list = xDoc.GetElementsByTagName("element");
            String content = list.Item(0).InnerXml;
            data.itemBody.setMember(_selectedArea, content);
        }

        /// <summary>
        /// Parses the component's ToString output as a fragment of the same document and swaps it
        /// in for the node recorded under its elementId. An unknown id shows an error instead.
        /// </summary>
        private void replaceDomElement(XmlDocAndNodes xdn, AnyComponent comp)
        {
            XmlDocumentFragment frag = xdn.doc.CreateDocumentFragment();
            frag.InnerXml = comp.ToString();
            if (xdn.nodeList.ContainsKey(comp.elementId))
            {
                XmlNode n = xdn.nodeList[comp.elementId];
                if (n != null)
                    n.ParentNode.ReplaceChild(frag, n);
            }
            else
                Txt.MessageError(Txt.get("component.error.incorrect-insert"));
        }

        /// <summary>
        /// Reads the selected area's div out of the page and has AnyComponent rebuild component
        /// markup from it into a new document, collecting component nodes by id along the way. It
        /// returns the empty struct outside EDIT mode or when the div is missing.
        /// </summary>
        private XmlDocAndNodes getXmlContentAsDom()
        {
            XmlDocAndNodes missing = new XmlDocAndNodes();
            if (_mode != MODE.EDIT)
                return missing;
            String areaId = AreaType.getAreaIdFromType(_selectedArea);
            XmlDocument xmlOld = getElementAsXmlDocument(areaId);
            XmlDocument xmlNew = new XmlDocument();
            xmlNew.PreserveWhitespace = true;
            if (xmlOld == null)
                return missing;
            AnyComponent.RevEngData redata = new AnyComponent.RevEngData();
            redata.doc = xmlNew;
            redata.usedComponents = usedComponents;
            redata.nodeList = new Dictionary<string, XmlNode>();
            AnyComponent.reverseEngineerText(xmlOld, xmlNew, redata);
            missing.doc = xmlNew;
            missing.nodeList = redata.nodeList;
            return missing;
        }

        /// <summary>
        /// Returns null when no element has the id. Otherwise it returns a document with a
        /// declaration, the nbsp subset and a root named element that holds the converted children;
        /// the root is appended only after all its children are built.
        /// </summary>
        private XmlDocument getElementAsXmlDocument(String elemId)
        {
            IHTMLDocument3 doc3 = (IHTMLDocument3)_doc;
            IHTMLElement htmlElem = doc3.getElementById(elemId);
            IHTMLDOMNode elemNode = (IHTMLDOMNode)htmlElem;
            XmlDocument xDoc = new XmlDocument();
            xDoc.PreserveWhitespace = true;
            if (elemNode == null)
                return null;
            XmlDeclaration xDecl = xDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xDoc.AppendChild(xDecl);
            // The internal subset declares the nbsp entity, so stored text that contains &nbsp;
            // can be parsed again as XML.
            XmlDocumentType xDtd = xDoc.CreateDocumentType("xsl:stylesheet", null, null, @"<!ENTITY nbsp ""&#160;"">");
            xDoc.AppendChild(xDtd);
            XmlNode xElement = xDoc.CreateElement("element");

            IHTMLDOMChildrenCollection domChildrenCollection = (IHTMLDOMChildrenCollection)elemNode.childNodes;
            for (int i = 0; i < domChildrenCollection.length; i++)
                getElementAsXmlDocumentParser(xElement, (IHTMLDOMNode)domChildrenCollection.item(i), xDoc);
            xDoc.AppendChild(xElement);
            return xDoc;
        }

        /// <summary>
        /// Converts one browser DOM node (type 1 element, type 3 text) and its subtree into XML
        /// under n. The u, strike, strong and em tags become styled spans, font becomes a span, and
        /// p adds no element: its children go straight into the parent, followed by two line
        /// breaks. Nodes of other types, and end-tag nodes whose names start with a slash or are
        /// empty, add nothing of their own.
        /// </summary>
        private void getElementAsXmlDocumentParser(XmlNode n, IHTMLDOMNode node, XmlDocument xDoc)
        {
            XmlNode xNode = null;
            XmlNode parent;
            string nodeValue;
            bool addNewLine = false;

            if (node.nodeType == 1)
            {
                if (node.nodeName.StartsWith("/") || node.nodeName == "")
                    return;
                xNode = xDoc.CreateElement(node.nodeName.ToLower());
                switch (xNode.Name)
                {
                    case "u":
                        xNode = createSpan(xDoc, "text-decoration: underline;");
                        break;
                    case "strike":
                        xNode = createSpan(xDoc, "text-decoration: line-through;");
                        break;
                    case "strong":
                        xNode = createSpan(xDoc, "font-weight: bold;");
                        break;
                    case "em":
                        xNode = createSpan(xDoc, "font-style: italic;");
                        break;
                    case "font":
                        int fontSize = 0;
                        string textColor = null;
                        string fontFamily = null;
                        foreach (IHTMLDOMAttribute attr in (IHTMLAttributeCollection)node.attributes)
                            if (attr.specified)
                            {
                                XmlAttribute xAttr = xDoc.CreateAttribute(attr.nodeName.ToLower());
                                switch (xAttr.Name)
                                {
                                    // Maps HTML font sizes 1 to 7 onto percentages; for example,
                                    // size 3 gives 100% and size 7 gives 300%. An unparsable size
                                    // leaves 0, so no font-size is written.
                                    case "size": int.TryParse(attr.nodeValue.ToString(), out fontSize);
                                        switch (fontSize)
                                        {
                                            case 1: fontSize = 60; break;
                                            case 2: fontSize = 80; break;
                                            case 3: fontSize = 100; break;
                                            case 4: fontSize = 120; break;
                                            case 5: fontSize = 150; break;
                                            case 6: fontSize = 200; break;
                                            case 7: fontSize = 300; break;
                                        }
                                        break;
                                    case "color": textColor = attr.nodeValue.ToString(); break;
                                    case "face": fontFamily = attr.nodeValue.ToString(); break;
                                }
                            }
                        StringBuilder fontStyle = new StringBuilder();
                        if (fontSize > 0)
                            fontStyle.AppendFormat("font-size: {0}%; ", fontSize);
                        if (textColor != null)
                            fontStyle.AppendFormat("color: {0}; ", textColor);
                        if (fontFamily != null)
                            fontStyle.AppendFormat("font-family: {0};", fontFamily);
                        xNode = createSpan(xDoc, fontStyle.ToString().Trim());
                        break;
                    case "p":
                        xNode = null;
                        addNewLine = true;
                        break;
                    default:
                        // Copies only specified attributes and normalises style through
                        // styleToString. Attributes the XML API rejects are skipped.
                        foreach (IHTMLDOMAttribute attr in (IHTMLAttributeCollection)node.attributes)
                        {
                            try
                            {
                                if (!attr.specified) continue;
                                XmlAttribute xAttr = xDoc.CreateAttribute(attr.nodeName.ToLower());
                                if (attr.nodeName == "style")
                                    xAttr.Value = styleToString(((IHTMLElement)node).style);
                                else xAttr.Value = attr.nodeValue.ToString();
                                // A mailto link turns into an underlined span. The break leaves
                                // the attribute loop, so none of the link's attributes are copied.
                                if (xNode.Name == "a" && xAttr.Name == "href" && xAttr.Value.StartsWith("mailto:"))
                                {
                                    xNode = createSpan(xDoc, "text-decoration: underline;");
                                    break;
                                }
                                else
                                    xNode.Attributes.Append(xAttr);
                            }
                            catch (XmlException) { }
                        }
                        break;
                }
            }
            else if (node.nodeType == 3)
            {
                nodeValue = node.nodeValue.ToString();
                // Non-breaking spaces from the browser are stored as plain spaces. In EDIT mode
                // the renderer turns leading and trailing spaces back into &#160; so the browser
                // does not collapse them.
                nodeValue = nodeValue.Replace('\u00A0', ' ');
                xNode = xDoc.CreateTextNode(nodeValue);
            }
            if (xNode != null)
            {
                parent = n.AppendChild(xNode);
                // After br, tbody, td and tr a newline text node is added to the parent to keep
                // the stored XML readable.
                switch (xNode.Name)
                {
                    case "br":
                    case "tbody":
                    case "td":
                    case "tr":
                        n.AppendChild(xDoc.CreateTextNode(Environment.NewLine)); break;
                }
            }
            else
                parent = n;
            IHTMLDOMChildrenCollection domChildrenCollection = (IHTMLDOMChildrenCollection)node.childNodes;
            for (int i = 0; i < domChildrenCollection.length; i++)
                getElementAsXmlDocumentParser(parent, (IHTMLDOMNode)domChildrenCollection.item(i), xDoc);
            if (addNewLine)
            {
                n.AppendChild(xDoc.CreateElement("br"));
                n.AppendChild(xDoc.CreateTextNode(Environment.NewLine));
                n.AppendChild(xDoc.CreateElement("br"));
                n.AppendChild(xDoc.CreateTextNode(Environment.NewLine));
            }
        }

        private XmlNode createSpan(XmlDocument xDoc, String style)
        {
            XmlNode xNode = xDoc.CreateElement("span");
            XmlAttribute xAttr = xDoc.CreateAttribute("style");
            xAttr.Value = style;
            xNode.Attributes.Append(xAttr);
            return xNode;
        }

        /// <summary>
        /// Rewrites cssText as lowercase property names with trimmed values; for example, "COLOR:
        /// red; FONT-WEIGHT: bold" becomes "color: red; font-weight: bold".
        /// </summary>
        private string styleToString(IHTMLStyle style)
        {
            StringBuilder res = new StringBuilder();
            String[] vals = style.cssText.Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            String[] keyVal;
            foreach (String v in vals)
            {
                if (res.Length > 0) res.Append("; ");
                keyVal = v.Trim().Split(new string[] { ":" }, StringSplitOptions.None);
                res.Append(keyVal[0].Trim().ToLower());
                res.Append(": ");
                res.Append(keyVal[1].Trim());
            }
            return res.ToString();
        }

        /// <summary>
        /// Converts the whole template div to XML, finds the element with the id, and walks up its
        /// ancestors to the nearest div whose id maps to an area type. The element itself is not
        /// checked. NONE means it was not found or no such div lies above it.
        /// </summary>
        public AREATYPE getElementParentArea(String elemId)
        {
            XmlDocument xDoc = getElementAsXmlDocument("template");
            XmlNode current = getElementParentId(xDoc, elemId);
            if (current == null) return AREATYPE.NONE;
            current = current.ParentNode;
            while (current != null)
            {
                if (current.Name.ToLower() == "div")
                {
                    XmlAttribute attribId = current.Attributes["id"];
                    if (attribId != null)
                    {
                        AREATYPE areaType = AreaType.getTypeFromAreaId(attribId.Value);
                        if (areaType != AREATYPE.NONE)
                            return areaType;
                    }
                }
                current = current.ParentNode;
            }
            return AREATYPE.NONE;
        }

        /// <summary>
        /// Depth-first search that returns the first node in document order carrying the id. The
        /// attribute name is compared case-insensitively and the value exactly.
        /// </summary>
        private XmlNode getElementParentId(XmlNode parent, String elemId)
        {
            XmlNode temp;
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.Attributes != null)
                    foreach (XmlAttribute attr in node.Attributes)
                        if (attr.Name.ToLower() == "id" && attr.Value == elemId)
                            return node;
                if (node.HasChildNodes)
                {
                    temp = getElementParentId(node, elemId);
                    if (temp != null) return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// When already editing, this quits editing in the host and steps backwards through the
        /// area types. It skips ANSWER when the item has no answer and stops at the first type the
        /// template contains. Otherwise it starts at QUESTION. Mode is set before selectedArea
        /// because the mode setter resets the area to NONE.
        /// </summary>
        public void editAreaPrev()
        {
            AREATYPE area = AREATYPE.QUESTION;
            if (mode == MODE.EDIT)
            {
                area = selectedArea;
                host.QuitEditing();
                do
                {
                    area = AreaType.getPrev(area);
                    if (area == AREATYPE.ANSWER && !data.itemNode.hasAnswer)
                        area = AreaType.getPrev(area);
                } while (!tmpl.existsArea(area));
            }
            mode = MODE.EDIT;
            selectedArea = area;
            host.UpdateSelectedArea(area);
            rerender();
        }

        /// <summary>
        /// Mirrors editAreaPrev but steps forward with AreaType.getNext.
        /// </summary>
        public void editAreaNext()
        {
            AREATYPE area = AREATYPE.QUESTION;
            if (mode == MODE.EDIT)
            {
                area = selectedArea;
                host.QuitEditing();
                do
                {
                    area = AreaType.getNext(area);
                    if (area == AREATYPE.ANSWER && !data.itemNode.hasAnswer)
                        area = AreaType.getNext(area);
                } while (!tmpl.existsArea(area));
            }
            mode = MODE.EDIT;
            selectedArea = area;
            host.UpdateSelectedArea(area);
            rerender();
        }

        /// <summary>
        /// Lets components render their nested markup with the same rules, registration and style
        /// handling.
        /// </summary>
        void IComponentHost.renderComponents(XmlNode parent, StringBuilder res)
        {
            renderComponents(parent, res);
        }
        /// <summary>
        /// Skips a call already present anywhere in the script by substring search. For example,
        /// "init();" is also skipped after "reinit();". The mouse-move and mouse-up variants below
        /// use the same rule, while footer HTML is added without any check.
        /// </summary>
        void IComponentHost.addOnLoadCall(string instr)
        {
            if (scriptOnLoad.ToString().IndexOf(instr) == -1)
                scriptOnLoad.AppendLine(instr);
        }
        void IComponentHost.addOnMouseMoveCall(string instr)
        {
            if (scriptOnMouseMove.ToString().IndexOf(instr) == -1)
                scriptOnMouseMove.AppendLine(instr);
        }
        void IComponentHost.addOnMouseUpCall(string instr)
        {
            if (scriptOnMouseUp.ToString().IndexOf(instr) == -1)
                scriptOnMouseUp.AppendLine(instr);
        }
        void IComponentHost.addFooterHtml(string html)
        {
            footerHtml.AppendLine(html);
        }

        /// <summary>
        /// These explicit implementations expose the private round-trip methods so components can
        /// read the edited area, replace their own node and store the result.
        /// </summary>
        XmlDocAndNodes IVisualizerXml.getXmlContentAsDom()
        {
            return getXmlContentAsDom();
        }
        void IVisualizerXml.replaceDomElement(XmlDocAndNodes xdn, AnyComponent comp)
        {
            replaceDomElement(xdn, comp);
        }
        void IVisualizerXml.updateXmlContent(XmlDocument xDoc)
        {
            updateXmlContent(xDoc);
        }
        void IVisualizerXml.retriveComponents()
        {
            retriveComponents();
        }

        void IDocHostUIHandler.EnableModeless(int fEnable)
        {
        }

        /// <summary>
        /// Ignores the data object the browser offers and returns one holding only the clipboard's
        /// current Unicode text, so formatting is dropped.
        /// </summary>
        void IDocHostUIHandler.FilterDataObject(MsHtmHstInterop.IDataObject pDO, out MsHtmHstInterop.IDataObject ppDORet)
        {
            ppDORet = null;
            System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
            System.Windows.Forms.DataObject obj = new System.Windows.Forms.DataObject();
            string txt = (string)data.GetData(System.Windows.Forms.DataFormats.UnicodeText);
            obj.SetData(System.Windows.Forms.DataFormats.UnicodeText, true, txt);
            ppDORet = new DataObjectHelper(obj);
        }

        void IDocHostUIHandler.GetDropTarget(MsHtmHstInterop.IDropTarget pDropTarget, out MsHtmHstInterop.IDropTarget ppDropTarget)
        {
            ppDropTarget = null;
        }

        /// <summary>
        /// Page scripts that use window.external reach the dispatcher object supplied by the host.
        /// </summary>
        void IDocHostUIHandler.GetExternal(out object ppDispatch)
        {
            ppDispatch = host.GetWebDispatcher();
        }

        /// <summary>
        /// Only dwFlags is written; the other fields of the structure keep the values the browser
        /// passed in.
        /// </summary>
        void IDocHostUIHandler.GetHostInfo(ref _DOCHOSTUIINFO pInfo)
        {
            pInfo.dwFlags = 0x0124001E;
        }

        void IDocHostUIHandler.GetOptionKeyPath(out string pchKey, uint dw)
        {
            pchKey = null;
        }

        void IDocHostUIHandler.HideUI()
        {
        }

        void IDocHostUIHandler.OnDocWindowActivate(int fActivate)
        {
        }

        void IDocHostUIHandler.OnFrameWindowActivate(int fActivate)
        {
        }

        void IDocHostUIHandler.ResizeBorder(ref MsHtmHstInterop.tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow)
        {
        }

        void IDocHostUIHandler.ShowContextMenu(uint dwID, ref MsHtmHstInterop.tagPOINT ppt,
            [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved, [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved)
        {
            // The host's own context menu opens at the point the browser reports, in place of the
            // browser's menu.
            host.OpenCtxMenu(ppt.x, ppt.y);
        }

        void IDocHostUIHandler.ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject,
            IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc)
        {
        }

        /// <summary>
        /// Handles only key-down messages with Control as the only modifier held, so Ctrl+Shift
        /// combinations do not match. The low byte of wParam is the virtual key. Ctrl+5, F, N, O
        /// and P go to the form's main menu, and Ctrl+Tab goes to the form. Every other key ends in
        /// WinAPI.ComResultFailure.
        /// </summary>
        void IDocHostUIHandler.TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID)
        {
            int WM_KEYDOWN = 0x0100;
            if (lpMsg.message != WM_KEYDOWN)
                WinAPI.ComResultFailure();
            uint virtKey = lpMsg.wParam & 0xff;
            if (Control.ModifierKeys == Keys.Control)
            {
                switch (virtKey)
                {
                    case 0x35: // 53: // VK_5
                    case 0x46: // 70: // F
                    case 0x4E: // 78: // N
                    case 0x4F: // 79: // O
                    case 0x50: // 80: // P
                        sendMessage(lpMsg, true);
                        return;
                    case 0x09: // 9: // Tab
                        sendMessage(lpMsg, false);
                        return;
                }
            }
            WinAPI.ComResultFailure();
        }

        void IDocHostUIHandler.TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut)
        {
        }

        void IDocHostUIHandler.UpdateUI()
        {
        }

        /// <summary>
        /// Rebuilds a WinForms Message from the native MSG and runs it through PreProcessMessage on
        /// the main menu strip or the form, so shortcuts bound there fire while the browser has
        /// focus. Menu messages fall back to the form when it has no main menu strip.
        /// </summary>
        private void sendMessage(tagMSG lpMsg, bool menu)
        {
            Message msg = new Message();
            msg.HWnd = lpMsg.hwnd;
            msg.LParam = (IntPtr)lpMsg.lParam;
            msg.Msg = (int)lpMsg.message;
            msg.WParam = (IntPtr)lpMsg.wParam;
            if (wb != null)
            {
                Form wp = wb.FindForm();
                if (menu && wp.MainMenuStrip != null)
                    wp.MainMenuStrip.PreProcessMessage(ref msg);
                else
                    wp.PreProcessMessage(ref msg);
            }
        }

        [Flags]
        public enum BROWSER_OPTIONS : uint
        {
            NONE = 0x00000000,
            // No Image Mode
            IMAGES = 0x00000010,
            // No Video Mode
            VIDEOS = 0x00000020,
            // No background Sound
            BACKGROUND_SOUNDS = 0x00000040,
            // No Scripting
            NO_SCRIPTS = 0x00000080,
            // No Java
            NO_JAVA = 0x00000100,
            // Don't run ActiveX
            DONT_RUN_ACTIVEX = 0x00000200,
            NO_FRAME_DOWNLOAD = 0x80000,
            // Don't Download ActiveX
            NO_ACTIVEX_DOWNLOAD = 0x00000400,
            // Don't Use caching
            IGNORE_CACHE = 0x00002000,
            // Don't use proxy
            IGNORE_PROXY = 0x00004000,
            NO_BEHAVIOURS = 0x00008000,
            // Encoding is UTF-8 
            UTF8 = 0x00040000,
            // No Character Sets
            NO_CHAR_SETS = 0x00010000,
            NO_CLIENT_PULL = 0x20000000,

            ALWAYS_OFFLINE = 1 << 28,
            OFFLINE_IF_NOT_CONNECTED = 1u << 31
        }

        [Flags]
        internal enum DOCHOSTUIFLAG : uint // "uint" for "~" to work
        {
            DOCHOSTUIFLAG_DIALOG = 0x00000001,
            DOCHOSTUIFLAG_DISABLE_HELP_MENU = 0x00000002,
            DOCHOSTUIFLAG_NO3DBORDER = 0x00000004,
            DOCHOSTUIFLAG_SCROLL_NO = 0x00000008,
            DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 0x00000010,
            DOCHOSTUIFLAG_OPENNEWWIN = 0x00000020,
            DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 0x00000040,
            DOCHOSTUIFLAG_FLAT_SCROLLBAR = 0x00000080,
            DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 0x00000100,
            DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 0x00000200,
            DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 0x00000400,
            DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 0x00000800,
            DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 0x00001000,
            DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 0x00002000,
            DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 0x00004000,
            DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 0x00010000,
            DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 0x00020000,
            DOCHOSTUIFLAG_THEME = 0x00040000,
            DOCHOSTUIFLAG_NOTHEME = 0x00080000,
            DOCHOSTUIFLAG_NOPICS = 0x00100000,
            DOCHOSTUIFLAG_NO3DOUTERBORDER = 0x00200000,
            DOCHOSTUIFLAG_DISABLE_EDIT_NS_FIXUP = 0x00400000,
            DOCHOSTUIFLAG_LOCAL_MACHINE_ACCESS_CHECK = 0x00800000,
            DOCHOSTUIFLAG_DISABLE_UNTRUSTEDPROTOCOL = 0x01000000,
            DOCHOSTUIFLAG_HOST_NAVIGATES = 0x02000000,
            DOCHOSTUIFLAG_ENABLE_REDIRECT_NOTIFICATION = 0x04000000,
            DOCHOSTUIFLAG_USE_WINDOWLESS_SELECTCONTROL = 0x08000000,
            DOCHOSTUIFLAG_USE_WINDOWED_SELECTCONTROL = 0x10000000,
            DOCHOSTUIFLAG_ENABLE_ACTIVEX_INACTIVATE_MODE = 0x20000000,
            DOCHOSTUIFLAG_DPI_AWARE = 0x40000000
        }
    }
}

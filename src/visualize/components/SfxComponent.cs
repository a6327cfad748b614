/*
 * Represents an <sfx/> tag in course content: a sound either named in the markup or added for a
 * question or answer area by a single-letter media id. Both render overloads resolve the file to a
 * path relative to temporary storage and then call base.render. renderQuestion, renderAnswer and
 * renderEdit append HTML to res, choosing between a Flash object and an image-based player button
 * sized by the display resolution. The component is never interactive and checkAnswer returns 100,
 * so it does not lower a score; checkDefinition reports media that cannot be found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using mshtml;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.visualize.components.framework;
using DORDANOR.visualize.helpers;
using DORDANOR.data.template.areas;
using DORDANOR.forms.player;
using DORDANOR.data.registry;

namespace DORDANOR.visualize.components
{
    // <sfx/>
    public class SfxComponent : AnyComponent
    {
        /// <summary>
        /// Tag name used both for the component's tag and in ToString.
        /// </summary>
        public const string TAG = "sfx";

        public string file;
        public int itemId;      // in item for the media file is used (or 0 meaning uses same item as component)
        public bool inline;     // In order to allow hidden player visualization
        
        protected int playerWidth;
        protected int playerHeight;
        protected string filePath;
        protected bool autoPlay;
        /// <summary>
        /// True when the component was set up by the media-id overload of render rather than from
        /// markup. Edit rendering uses it to choose click handlers.
        /// </summary>
        protected bool autoAdded;

        private string resLetter;
        private int resWidth2;
        private int resWidth1;
        /// <summary>
        /// Set by getSizeFromResolution before rendering: the image letter, the two button widths
        /// and the offset passed to the page script.
        /// </summary>
        private int resOffset;

        public SfxComponent()
        {
            // elementId is built from compId, giving each component its own player element id.
            elementId = string.Format("player{0}", compId);
            tag = TAG;
            file = null;
            playerWidth = 20;
            playerHeight = 20;
            itemId = 0;
            autoAdded = false;
            inline = false;
        }

        public SfxComponent(XmlNode node)
            : this()
        {
            if (node.Attributes != null)
            {
                XmlAttribute at = node.Attributes["item-id"];
                // Attributes are optional. XmlConvert throws on values that are not valid XML
                // integers or booleans, such as "abc".
                if (at != null) itemId = XmlConvert.ToInt32(at.Value);

                at = node.Attributes["file"];
                if (at != null) file = at.Value;

                at = node.Attributes["inline"];
                if (at != null) inline = XmlConvert.ToBoolean(at.Value);
            }
        }

        public SfxComponent(string fileId)
            : this()
        {
            file = fileId;
        }

        public SfxComponent(int itemId, string fileId)
            : this()
        {
            this.itemId = itemId;
            file = fileId;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}", tag);
            if (itemId > 0) sb.AppendFormat(" item-id=`{0}`", itemId);
            sb.AppendFormat(" file=`{0}`", file);
            if (inline) sb.Append(" inline=`true`");
            sb.Append("/>");
            // Backticks stand in for double quotes while building. For example, item 5 with file
            // a.mp3 gives <sfx item-id="5" file="a.mp3"/>; item-id is left out when it is 0 or
            // less.
            sb.Replace("`", "\"");
            return sb.ToString();
        }

        public override string GetLectorText()
        {
            return file;
        }

        public override string render(IComponentHost host)
        {
            // Media is looked up by name in the given item. A found file that is not audio is
            // replaced by null before being mapped to temporary storage.
            filePath = host.data.itemBody.seekForMedia(file, itemId);
            if (!Media.isAudioFile(filePath)) filePath = null;
            filePath = host.data.storage.getTempFileRelative(filePath, false);
            autoPlay = false;
            return base.render(host);
        }

        public string render(IComponentHost host, char mediaId, bool autoPlay)
        {
            // The single character becomes the file name, so 'q' searches for media "q". Unlike
            // the other overload, no audio-type check is made.
            file = mediaId.ToString();
            filePath = host.data.itemBody.seekForMedia(file);
            filePath = host.data.storage.getTempFileRelative(filePath, false);
            this.autoPlay = autoPlay;
            autoAdded = true;
            return base.render(host);
        }

        #region Component realization 

        protected override void renderQuestion()
        {
            // Nothing at all is rendered while the user's setting turns course sounds off,
            // including the SELECT-mode edit view reached through this method.
            if (!Reg.personal.playCourseSounds) return;

            getSizeFromResolution(this.host.resolution);
            if (this.host.mode == Visualizer.MODE.SELECT)
            {
                renderEdit();
                return;
            }

            if (filePath != null)
            {
                string fileExt = Path.GetExtension(filePath).ToLower();
                // With the Flash player only .mp3 and .media files play; any other extension shows
                // the 20×20 playNoFile image instead.
                if ((Reg.personal.mediaPlayer == PLAYER_TYPE.Flash))
                {
                    switch (fileExt)
                    {
                        case ".mp3":
                        case ".media":
                            renderQuestionFlash();
                            return;
                    }
                    TagImg tag = new TagImg(elementId, host.resolution);
                    tag.src = host.data.storage.getTempFileRelative("gadgets/playNoFile.gif");
                    tag.setSize(20, 20);
                    res.Append(tag.ToString());
                }
                else
                {
                    renderQuestionWMP();
                }
            }
        }

        private void renderQuestionWMP()
        {
            // Image 1 is used in CONTROL mode and image 2 otherwise. For example, at width 1024 in
            // CONTROL mode the button is gadgets/playerL1.gif with class sfx1L and width 26.
            int control = Player.Mode == Player.MODE.CONTROL ? 1 : 2;
            string fileName = string.Format("gadgets/player{0}{1}.gif", resLetter, control);
            int width = (control == 1 ? resWidth1 : resWidth2);

            res.AppendFormat("<img src=`{2}` class=`sfx{3}{1}` id=`{0}` style=`", elementId, resLetter, host.data.storage.getTempFileRelative("blank.gif"), control);
            res.AppendFormat("background-image: url('{0}');`", host.data.storage.getTempFileRelative(fileName));
            res.AppendFormat(" onclick=`return sfxClick('{0}', '{1}', {2}, event);`", elementId, Path.GetFileName(filePath), resOffset);
            res.AppendFormat(" onmousedown=`sfxMouseDown2('{0}', {1}, {2}, event);` onmouseup=`sfxMouseOver('{0}', {1});`", elementId, width, resOffset);
            res.AppendFormat(" onmouseover=`sfxMouseOver('{0}', {1});` onmouseout=`sfxMouseOut('{0}');`/>", elementId, width);

            // Autoplay starts playback right away using the absolute path in temporary storage,
            // unless the host interface is suspended.
            if (autoPlay && !host.host.SuspendInterface)
                Player.PlayHidden(Path.Combine(host.data.storage.tempPath, filePath));
        }

        private void renderQuestionFlash()
        {
            string swf = host.data.storage.getTempFileRelative("gadgets/play.swf");
            int width = 0, height = 0;
            // If the SWF cannot be read, width and height stay 0.
            using (ImageInfo ii = new ImageInfo(Path.Combine(host.data.storage.tempPath, swf)))
                if (ii.check()) { width = ii.Width; height = ii.Height; }

            // These apply only in SCORM output with autoplay. The answer-side player gets a fixed
            // id, is fully transparent and does not start by itself, while the question-side
            // player plays and gets its own fixed id.
            bool isAnswer = (host.type == Visualizer.TYPE.SCORM && autoPlay 
                && host.renderedArea == AREATYPE.ANSWER && host.mode == Visualizer.MODE.ANSWER);

            bool isQuestion = (host.type == Visualizer.TYPE.SCORM && autoPlay
                && host.renderedArea == AREATYPE.QUESTION && host.mode == Visualizer.MODE.QUESTION);

            TagFlash sound = new TagFlash(elementId, host.resolution);
            sound.transparent = true;
            sound.src = swf;
            sound.width = width;
            sound.height = height;
            sound.addArgument("url", filePath);
            if (!autoPlay || isAnswer) sound.addArgument("noplay", "true");
            if (isAnswer)
            {
                sound.id = "scormAnswerSWF";
                sound.style = " opacity: 0; filter:alpha(opacity = 0);";
            }
            else if (isQuestion)
            {
                sound.id = "scormQuestionSWF";
            }

            res.Append(sound.ToString());
        }

        protected override void renderAnswer()
        {
            // Answers render exactly like questions.
            renderQuestion();
        }

        protected override void renderEdit()
        {
            getSizeFromResolution(host.resolution);
            // A separate noFile image marks a component whose media was not found or was not
            // audio.
            string fileName = (filePath != null) ? "gadgets/player{0}1.gif" : "gadgets/player{0}1noFile.gif";

            res.AppendFormat("<img src=`{2}` class=`sfx1{1}` id=`{0}` style=`", elementId, resLetter, host.data.storage.getTempFileRelative("blank.gif"));
            res.AppendFormat("background-image: url('{0}');", host.data.storage.getTempFileRelative(string.Format(fileName, resLetter)));
            res.Append("`");
            // In SELECT mode, auto-added players route a click to their area: "q" goes to the
            // question media area and "a" to the answer media area. Other ids get no click
            // handler.
            if (autoAdded && host.mode == Visualizer.MODE.SELECT)
            {
                switch (this.file.ToLower())
                {
                    case "q" : res.AppendFormat(" onclick=`return edClick('{0}');`", AreaType.getAreaIdFromType(AREATYPE.MEDIA_Q));  break;
                    case "a" : res.AppendFormat(" onclick=`return edClick('{0}');`", AreaType.getAreaIdFromType(AREATYPE.MEDIA_A));  break;
                }
            }
            // Only players placed in markup open with a double-click in EDIT mode.
            if (!autoAdded && host.mode == Visualizer.MODE.EDIT)
                res.AppendFormat(" ondblclick=`return edDblClick('{0}');`", elementId);

            res.AppendFormat(" onmousedown=`sfxMouseDown1('{0}', {1});` onmouseup=`sfxMouseOver('{0}', {1});`", elementId, resWidth1);
            res.AppendFormat(" onmouseover=`sfxMouseOver('{0}', {1});` onmouseout=`sfxMouseOut('{0}');`/>", elementId, resWidth1);
        }

        public override bool isInteractive
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Search

        public override bool FindText(string pattern, System.Text.RegularExpressions.RegexOptions opts)
        {
            // A sound component has no searchable text.
            return false;
        }

        #endregion

        #region Learn specific functions

        public override DORDANOR.visualize.components.framework.ComponentAnswer retrieveAnswer(mshtml.IHTMLDocument3 doc)
        {
            // There is no answer to collect from the page.
            return null;
        }

        public override void setAnswerFirstCorrect()
        {
        }

        public override byte checkAnswer()
        {
            // Always full marks, so a sound never lowers a score.
            return 100;
        }

        #endregion

        #region Check

        public override string[] checkDefinition(ItemBody item, List<string> usedMediaFiles)
        {
            List<string> res = new List<string>();

            // Missing media adds an error message with the item's page number and the file name.
            // Found media is appended to the caller's usedMediaFiles list.
            string media = item.seekForMedia(file, itemId);
            if (media == null)
                res.Add(string.Format(Txt.get("validator.error.nomedia"), item.pageNum, file));
            else
                usedMediaFiles.Add(media);

            return res.ToArray();
        }

        #endregion

        #region Misc

        private void getSizeFromResolution(RESOLUTION res)
        {
            int width = Resolutions.getWidth(res);
            // Thresholds on the resolution's width: 1024 and above is large, 720 to 1023 is
            // medium, and below 720 is small. For example, 800 gives "M", widths 27 and 23, and
            // offset 16.
            if (width >= 1024)
            {
                resLetter = "L"; resWidth2 = 31; resWidth1 = 26; resOffset = 18;
            }
            else if (width >= 720)
            {
                resLetter = "M"; resWidth2 = 27; resWidth1 = 23; resOffset = 16;
            }
            else
            {
                resLetter = "S"; resWidth2 = 24; resWidth1 = 20; resOffset = 13;
            }
        }
        #endregion
    }
}

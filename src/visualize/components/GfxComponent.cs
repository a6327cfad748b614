/*
 * Represents an image element tagged "gfx" in course item XML. The XML constructor reads its
 * attributes and label children into public fields, and ToString writes the same attributes back
 * out. Rendering resolves the media file and appends an image tag with overlaid labels to res. The
 * question, answer and edit renderings all draw the same image, the component is not interactive
 * and always scores 100, and checkDefinition reports missing media and invalid labels while
 * recording the media files it found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using mshtml;
using System.Xml;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;
using System.IO;

using DORDANOR.data;
using DORDANOR.data.template.areas;
using DORDANOR.data.course;
using DORDANOR.visualize.helpers;
using System.Text.RegularExpressions;
using DORDANOR.forms.speech;
using DORDANOR.data.course.items;
using DORDANOR.forms.components.labels;

namespace DORDANOR.visualize.components
{
    public class GfxComponent : AnyComponent
    {
        public const string TAG = "gfx";
        /// <summary>
        /// Inline CSS for the float attribute. The 20px margin goes on the side that faces the
        /// surrounding text.
        /// </summary>
        private const string TO_RIGHT = "float: right; margin-left: 20px;";
        private const string TO_LEFT  = "float: left; margin-right: 20px;";
        
        public string @file;
        public string altFile;
        /// <summary>
        /// Key/value pairs parsed from the URL-escaped args attribute by setArguments and written
        /// back by getArguments.
        /// </summary>
        public Dictionary<string, string> args;
        /// <summary>
        /// Zero means unset for space, width, height and scaleBase. ToString leaves these out, and
        /// rendering uses the image's own size instead.
        /// </summary>
        public int    space;
        public bool   border;
        public int    width;
        public int    height;
        public int    scaleBase;        
        public int itemId;
        public ALIGN  align;
        public LabelTagCollection labels;

        public GfxComponent() : base()
        {
            // The same id is passed to TagLabeledImg and to the edDblClick script calls made when
            // rendering.
            elementId = String.Format("image{0}", compId);
            tag       = TAG;
            @file     = null;
            altFile   = null;
            args      = new Dictionary<string, string>();
            space     = 0;
            border    = false;
            width     = 0;
            height    = 0;
            scaleBase    = 0;
            itemId    = 0;
            align     = ALIGN.DEFAULT;
            labels    = new LabelTagCollection();            
        }

        public GfxComponent(XmlNode node) : this()
        {            
            // Each attribute is optional and keeps its default when absent. A number or boolean
            // that is present but malformed makes XmlConvert throw, which aborts construction.
            if (node.Attributes != null)
            {
                XmlAttribute attr = null;

                attr = node.Attributes["item-id"];

                if (attr != null)
                    itemId = XmlConvert.ToInt32(attr.Value);

                attr = node.Attributes["file"];

                if (attr != null)
                    @file = attr.Value;

                attr = node.Attributes["altfile"];

                if (attr != null)
                    altFile = attr.Value;

                attr = node.Attributes["args"];

                if (attr != null)
                    setArguments(attr.Value);

                attr = node.Attributes["space"];

                // space is parsed as a 16-bit value, so text outside -32768..32767 fails even
                // though the field is an int.
                if (attr != null)
                    space = XmlConvert.ToInt16(attr.Value);

                attr = node.Attributes["border"];

                if (attr != null)
                    border = XmlConvert.ToBoolean(attr.Value);

                attr = node.Attributes["width"];

                if (attr != null)
                    width = XmlConvert.ToInt32(attr.Value);

                attr = node.Attributes["height"];

                if (attr != null)
                    height = XmlConvert.ToInt32(attr.Value);

                attr = node.Attributes["scale-base"];

                if (attr != null)
                    scaleBase = XmlConvert.ToInt32(attr.Value);

                attr = node.Attributes["float"];

                if (attr != null)
                    align = Align.FromString(attr.Value);
            }

            // Only child elements named label are read and other children are ignored. Labels that
            // fail IsValid are dropped rather than reported.
            foreach (XmlNode n in node.ChildNodes)
            {
                switch (n.Name)
                {
                    case "label":
                        TagLabel label = new TagLabel(n);
                        if (label.IsValid() == true)
                            labels.Add(label);
                        break;
                }
            }
        }

        public void setArguments(String value)
        {
            // The whole attribute is unescaped before splitting, so an escaped & or = inside it
            // acts as a separator. This matches getArguments, which escapes the joined string as a
            // whole.
            value = Uri.UnescapeDataString(value);

            args.Clear();

            String[] argList = value.Split(new Char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            String[] arg;
            
            foreach (String argStr in argList)
            {
                // Splits at the first = only, so "a=b=c" gives key a and value "b=c". Pieces with
                // no = are skipped, and a repeated key makes Dictionary.Add throw.
                arg = argStr.Split(new Char[] { '=' }, 2);

                if (arg.Length >= 2)
                    args.Add(arg[0], arg[1]);
            }
        }

        /// <summary>
        /// Serialises back to the gfx XML form that the constructor reads, writing only the
        /// attributes that differ from their defaults.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();

            result.AppendFormat("<{0}", tag);

            if (itemId > 0)
                result.AppendFormat(" item-id=`{0}`", itemId);

            if (file != null)
                result.AppendFormat(" file=`{0}`", file);

            if (altFile != null)
                result.AppendFormat(" altfile=`{0}`", altFile);

            if (args.Count > 0)
                result.AppendFormat(" args=`{0}`", getArguments());                        

            if (space > 0)
                result.AppendFormat(" space=`{0}`", space);

            if (border == true)
                result.Append(" border=`true`");

            if (width > 0)
                result.AppendFormat(" width=`{0}`", width);

            if (height > 0)
                result.AppendFormat(" height=`{0}`", height);

            if (scaleBase > 0)
                result.AppendFormat(" scale-base=`{0}`", scaleBase);

            if (align != ALIGN.DEFAULT)
                result.AppendFormat(" float=`{0}`", Align.ToString(align));

            // With no labels the element is self-closing. Otherwise each label becomes a label
            // child element carrying its coordinates, its non-default styling attributes and its
            // escaped text.
            if (labels.Count() == 0)
            {
                result.Append("/>");
            }
            else
            {
                result.Append(">");

                foreach (TagLabel label in labels)
                {
                    result.AppendLine();
                    result.AppendFormat("<{0} x=`{1}` y=`{2}`",    "label",  label.X, label.Y);

                    if (label.Padding > 0) result.AppendFormat( " padding=`{0}`" , label.Padding);
                    if (label.Border > 0) result.AppendFormat( " border=`{0}`"   , label.Border);
                    if (label.BgColor != String.Empty) result.AppendFormat(" bg-color=`{0}`"    , label.BgColor);
                    if (label.Opacity < 100) result.AppendFormat(" opacity=`{0}`"    , label.Opacity);
                    if (label.BorderColor != String.Empty) result.AppendFormat(" border-color=`{0}`" , label.BorderColor);
                    if (label.BgTransparent == true) result.Append(" bg-transparent=`true`");
                    if (label.ArrowType != LabelArrow.TYPE.NONE) result.AppendFormat(" arrow=`{0}`"      , LabelArrow.TypeToString(label.ArrowType));

                    result.AppendFormat(">{0}</{1}>", DORDANOR.data.files.helpers.XmlHelper.escapeEntities(label.Text), "label");
                }

                result.AppendFormat("</{0}>", tag);
            }

            
            // Attribute values are written between backticks and every backtick is turned into a
            // double quote here, so a backtick inside a file name, argument or label value also
            // ends up as a double quote.
            return result.Replace("`", "\"").ToString();
        }

        private String getArguments()
        {
            StringBuilder result = new StringBuilder();

            if (args.Count <= 0)
                return null;

            foreach (KeyValuePair<string, string> arg in args)
            {
                if (result.Length > 0)
                    result.Append("&");

                result.AppendFormat("{0}={1}", arg.Key, arg.Value);
            }

            // For example, {a:1, b:2} is joined as "a=1&b=2" and returned as "a%3D1%26b%3D2",
            // which setArguments turns back into the same pairs.
            return Uri.EscapeDataString(result.ToString());
        }

        protected override void renderQuestion()
        {            
            Boolean editMode = host.isModeEdit;            
            
            // seekForMedia resolves the file name for this item, and a null result means no media
            // was found. Otherwise the path is made relative to the temporary storage folder.
            String imgFile = host.data.itemBody.seekForMedia(file, itemId);

            if (imgFile != null)
                imgFile = host.data.storage.getTempFileRelative(imgFile, false);
            
            String altImgFile = null;

            // The preview file is only resolved, not made relative, because only its file name is
            // passed to the PreviewImage call.
            if (altFile != null)
                altImgFile = host.data.itemBody.seekForMedia(altFile, itemId);            
            
            // Output depends on Media.isImageFile accepting the resolved path. When it does not,
            // nothing is appended to res.
            if (Media.isImageFile(imgFile))
                renderQuestionImg(imgFile, altImgFile, editMode);
        }                
        
        /// <summary>
        /// Chooses one of four renderings: a clickable preview image, a plain image, a preview icon
        /// when only the preview file exists, or a missing-file icon. In edit mode every variant
        /// gets a double-click hook, and the preview click is not set.
        /// </summary>
        private void renderQuestionImg(String filePath, String altFileName, Boolean edit)
        {         
            TagLabeledImg tag = new TagLabeledImg(elementId, host, labels);  
          
            if (align == ALIGN.RIGHT)
                tag.style = TO_RIGHT;            
            else if (align == ALIGN.LEFT)
                tag.style = TO_LEFT;

            tag.border = border;
            tag.space  = space;

            if (filePath != null)
            {
                // Fallback size used when ImageInfo cannot read the file. origImgWidth and
                // origImgHeight are set only when it can.
                int w = 320;
                int h = 240;
                string fullFilePath = System.IO.Path.Combine(host.data.storage.tempPath, filePath);
                using (ImageInfo imgInfo = new ImageInfo(fullFilePath))
                {
                    if (imgInfo.check() == true)
                    {
                        w = imgInfo.Width;
                        h = imgInfo.Height;
                        tag.origImgWidth = w;
                        tag.origImgHeight = h;
                    }

                    // Explicit attributes override each dimension on its own without keeping the
                    // aspect ratio. For example, an 800x600 image with width 400 and no height
                    // gets the size 400x600.
                    if (width > 0) w = width;
                    if (height > 0) h = height;
                }
                               
                if (altFileName != null)
                { //图片可预览
                    tag.setSize(w, h);
                    tag.scaleBase = scaleBase;
                    tag.src    = filePath;
                    tag.class2 = "gfxLink";                    
                    tag.alt    = Txt.get("component.info.showpreview", host.data.course.languageSource);
                                       
                    if (edit)
                        tag.ondblclick = String.Format("edDblClick('{0}');", elementId);
                    else
                        tag.onclick = String.Format("window.external.PreviewImage('{0}');", Path.GetFileName(altFileName));                    
                }
                else
                { //普通图片
                    tag.setSize(w, h);
                    tag.scaleBase = scaleBase;
                    tag.src    = filePath;
                    tag.class2 = GfxComponent.TAG;
                    
                    if (edit)
                        tag.ondblclick = String.Format("edDblClick('{0}');", elementId);
                }
            }
            else
            {
                if (altFileName != null)
                { //图片可预览，无原图
                    // Without a main image, a 19x16 icon from the gadgets folder is shown in its
                    // place.
                    tag.setSize(19, 16);
                    tag.src    = host.data.storage.getTempFileRelative("gadgets/imageShow.gif");
                    tag.class2 = "gfxLink";                    
                    tag.alt    = Txt.get("component.info.showpreview", host.data.course.languageSource);

                    if (edit)
                        tag.ondblclick = String.Format("edDblClick('{0}');", elementId);
                    else
                        tag.onclick = String.Format("window.external.PreviewImage('{0}');", Path.GetFileName(altFileName));
                }
                else
                { //插图片没有文件
                    tag.setSize(19, 16);
                    tag.src    = host.data.storage.getTempFileRelative("gadgets/imageNoFile.gif");
                    tag.class2 = GfxComponent.TAG; 
                    tag.alt    = String.Format(Txt.get("global.error.nofile"), altFile);

                    if (edit)
                        tag.ondblclick = String.Format("edDblClick('{0}');", elementId);
                }
            }

            // Centering wraps the tag in a div only outside edit mode. In edit mode the image is
            // appended on its own.
            if (align == ALIGN.CENTER && host.mode != Visualizer.MODE.EDIT)
            {
                res.Append("<div style=`text-align: center;`>");
                res.Append(tag);
                res.Append("</div>");
            }
            else
            {
                res.Append(tag);
            }
        }

        protected override void renderAnswer()
        {            
            renderQuestion();
        }

        protected override void renderEdit()
        {
            renderQuestion();
        }

        public override Boolean isInteractive
        {
            get { return false; }
        }

        public override Boolean FindText(String pattern, RegexOptions opts)
        {              
            return false;
        }

        public override ComponentAnswer retrieveAnswer(IHTMLDocument3 doc)
        {          
            return null;
        }

        public override void setAnswerFirstCorrect()
        {

        }

        /// <summary>
        /// The component is not interactive, so it always reports a full score of 100 and has no
        /// answer to retrieve.
        /// </summary>
        public override byte checkAnswer()
        {
            return 100;
        }

        /// <summary>
        /// Each missing media reference adds one error naming the page number and file, and each
        /// file that is found is appended to the caller's usedMediaFiles list. Each invalid label
        /// adds its own error.
        /// </summary>
        public override String[] checkDefinition(ItemBody item, List<String> usedMediaFiles)
        {
            List<String> errorList = new List<String>();
            if (this.file != null)
            {
                String resultFile = item.seekForMedia(this.file, this.itemId);
                if (resultFile == null)
                    errorList.Add(String.Format(Txt.get("validator.error.nomedia"), item.pageNum, this.file));
                else
                    usedMediaFiles.Add(resultFile);
            }

            if (this.altFile != null)
            {
                String resultFile = item.seekForMedia(this.altFile, this.itemId);
                if (resultFile == null)
                    errorList.Add(String.Format(Txt.get("validator.error.nomedia"), item.pageNum, this.altFile));
                else
                    usedMediaFiles.Add(resultFile);
            }

            if (labels.Count() > 0)
            {
                foreach (TagLabel label in labels)
                    if (label.IsValid() == false)
                        errorList.Add(String.Format(Txt.get("validator.error.incorrect-label"), item.pageNum));
            }

            return errorList.ToArray();
        }
    }
}

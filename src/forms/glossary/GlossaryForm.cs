/*
 * Shows a two-language glossary as a virtual list with a search box, and renders the selected
 * entry as an HTML page in an embedded browser. The radio buttons set the translation direction
 * through lang_CheckedChanged, which re-sorts and rebuilds the list. Typing in the search box
 * selects the index that Seek returns, which fires SelectedIndexChanged and renders the page. A
 * page is built by startHtml, renderPhrase and endHtml in that order, sharing playerNum to number
 * the sound buttons. Script in the page calls back into PlayPhrase through window.external.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DORDANOR.data.course.glossary;
using DORDANOR.data.files;
using DORDANOR.data.registry;
using DORDANOR.visualize.helpers;
using DORDANOR.forms.player;

namespace DORDANOR.forms.glossary 
{
    
    [ComVisible(true)]
    public partial class GlossaryForm : CustomForm
    {
        Glossary glossary;
        Storage storage;
        /// <summary>
        /// The phrase last shown in the browser; PlayFile plays its media.
        /// </summary>
        Phrase  ph;
        /// <summary>
        /// Counter for player element ids; startHtml resets it to 1 and renderPlayButton
        /// post-increments it, so ids run sfx1, sfx2, and so on within one page.
        /// </summary>
        int playerNum;
        /// <summary>
        /// Zero means no entry to open; GlossaryForm_Shown acts only on values above zero.
        /// </summary>
        int initialId;
        public GlossaryForm(Glossary glos, Storage stor)
        {
            glossary = glos;
            storage = stor;
            InitializeComponent();
            InitializeForm(panel);
            
            // Необходимо для доступа к внешним методам
            translation.ObjectForScripting = this;
            
            // Count is read once under each direction, so each radio button is enabled only if
            // Count is above zero for its direction. Checking lang1 afterwards can raise
            // lang_CheckedChanged, which sets the direction it stands for.
            glossary.Direction = Glossary.DIRECTION.LANG1_LANG2;
            lang1.Enabled = glossary.Count>0;
            glossary.Direction = Glossary.DIRECTION.LANG2_LANG1;
            lang2.Enabled = glossary.Count>0;
            lang1.Checked  = true;
            initialId = 0;
            translation.Navigate("about:blank");
        }

        /// <summary>
        /// Opens the form on one entry. Checking lang2 unchecks lang1, and lang1's CheckedChanged
        /// handler then switches to the second-to-first direction. The entry itself is looked up
        /// later, in GlossaryForm_Shown.
        /// </summary>
        public GlossaryForm(Glossary glos, Storage stor, int phraseId) : this(glos, stor)
        {
            initialId = phraseId;
            lang2.Checked = true;
        }

        /// <summary>
        /// Rebuilds the virtual list for the current sort and direction. Rows are not stored;
        /// listView_RetrieveVirtualItem builds them on demand from glossary indices.
        /// </summary>
        void redrawList()
        {
			listView.SuspendLayout();

			// Scrolls to the top while the old size is still valid, before the size changes.
			if (listView.VirtualListSize>0)
			{
				listView.EnsureVisible(0);
			}
            // ListView refuses to enter virtual mode while it still holds items, so they are
            // cleared first; once virtual, it holds none and refuses the clearing.
            if (!listView.VirtualMode) listView.Items.Clear();
            // VirtualListSize is set from Count before VirtualMode is turned on.
            listView.VirtualListSize = glossary.Count;
            listView.VirtualMode = true;
            listView.ResumeLayout(true);
            lang1.Text = glossary.Lang1Name;
            lang2.Text = glossary.Lang2Name;
            
            phrase.Focus();
        }

        /// <summary>
        /// Each row holds the phrase key and the GlossaryGroup text for the phrase at that index of
        /// the glossary's current order.
        /// </summary>
        void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            Phrase ph = glossary[e.ItemIndex];
            GlossaryGroup gr = new GlossaryGroup(ph);
            string[] item = {ph.key, gr.ToString()};
            e.Item = new ListViewItem(item);
        }

        /// <summary>
        /// Clicking column 1 sorts by lessons; any other column sorts normally.
        /// Glossary.sortByLessons is static, so the flag is shared by every Glossary. The search
        /// box is disabled while the lesson sort is active.
        /// </summary>
        void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            Glossary.sortByLessons = e.Column==1;
            phrase.Enabled = e.Column!=1;
            glossary.Sort();
            if (listView.VirtualListSize>0)
            {
                listView.RedrawItems(0, listView.VirtualListSize-1, false);
                listView.EnsureVisible(0);
                // Selecting row 0 raises SelectedIndexChanged, so the first entry is rendered.
                listView.Items[0].Selected = true;
            }
        }
        
        /// <summary>
        /// Stores the selected phrase in ph and replaces the whole browser document with the page
        /// built for it.
        /// </summary>
        void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView.SelectedIndices!=null && listView.SelectedIndices.Count>0)
            {
                int i = listView.SelectedIndices[0];
                ph = glossary[i];
                StringBuilder buf = startHtml();
                
                renderPhrase(ph, buf); 
                
                translation.DocumentText = endHtml(buf);
            }
        }
        
        /// <summary>
        /// Builds the page head. It uses backticks for attribute quotes, and endHtml turns them
        /// into double quotes. It also resets playerNum.
        /// </summary>
        StringBuilder startHtml()
        {
            StringBuilder buf = new StringBuilder();

            playerNum = 1;
            buf.AppendLine("<html xmlns=`http://www.w3.org/1999/xhtml` xml:lang=`en`>"); 
            buf.AppendLine("<head>");
            buf.AppendLine("  <title>SyroTro</title>");
            buf.AppendLine("  <meta http-equiv=`Content-Type` content=`text/html; charset=utf-16`/>");
            // The base href turns the temp path into a URL-style folder. For example, C:\Temp\x
            // becomes C:/Temp/x/, so relative image and swf paths resolve inside the temp folder.
            String path = storage.tempPath.Replace("\\", "/");
            if (!path.EndsWith("/"))
                path += "/";
            buf.AppendFormat("  <base href=`{0}`/>", path).AppendLine();
            
            buf.Append("<style type=`text/css`>");
            // The CSS text is read from storage and placed inline in the page.
            buf.Append(storage.readFile("css/learn.css"));
            buf.Append("</style>");
            
            buf.AppendLine("<script type=`text/javascript`>");
            // The three functions move the button's background sprite to show its states: 0px
            // normal, -20px hover, -40px pressed.
            buf.AppendLine("function sfxMouseOver1(id)");
            buf.AppendLine("{");
            buf.AppendLine("  var elem = document.getElementById(id);");
            buf.AppendLine("  elem.style.backgroundPosition = '-20px';");
            buf.AppendLine("}");
            buf.AppendLine("function sfxMouseOut(id)");
            buf.AppendLine("{");
            buf.AppendLine("  var elem = document.getElementById(id);");
            buf.AppendLine("  elem.style.backgroundPosition = '0px';");
            buf.AppendLine("}");
            buf.AppendLine("function sfxMouseDown1(id)");
            buf.AppendLine("{");
            buf.AppendLine("  var elem = document.getElementById(id);");
            buf.AppendLine("  elem.style.backgroundPosition = '-40px';");
            buf.AppendLine("}");
            buf.AppendLine("</script>");
            
            buf.AppendLine("  <style type=`text/css`>");
            buf.AppendLine("  body");
            buf.AppendLine("  {");
            buf.AppendLine("    margin: 5px 5px 5px 5px;");
            buf.AppendLine("    padding: 0px 0px 0px 0px;");
            buf.AppendLine("    background-color: #FAFAFA;");
            buf.AppendLine("    font-family: Arial;");
            buf.AppendLine("    font-size: 10pt;");
            buf.AppendLine("  }");
            buf.AppendLine("  span");
            buf.AppendLine("  {");
            buf.AppendLine("    font-size: 12pt;");
            buf.AppendLine("    font-weight: bold;");
            buf.AppendLine("  }");
            buf.AppendLine("  p");
            buf.AppendLine("  {");
            buf.AppendLine("    margin-top: 0px;");
            buf.AppendLine("    margin-bottom: 0.5em;");
            buf.AppendLine("    margin-left: 1em;");
            buf.AppendLine("  }");
            buf.AppendLine("  .player");
            buf.AppendLine("  {");
            buf.AppendLine("    display: inline;");
            buf.AppendLine("    vertical-align: middle;");
            buf.AppendLine("    margin-left: 10px;");
            buf.AppendLine("  }");
            buf.AppendLine("  </style>");
            buf.Append("</head><body>");
            return buf;
        }
        
        /// <summary>
        /// Writes the main phrase as a larger span, then each sub-item from GetSubItems as bold
        /// text. Each gets its type, its bracketed type2 when present, a play button, and its value
        /// in a paragraph.
        /// </summary>
        void renderPhrase(Phrase ph, StringBuilder buf)
        {
            buf.AppendFormat("<span>{0}</span>", ph.key); 
            if (ph.type!=null)
                buf.AppendFormat("&nbsp;<i>{0}</i>", ph.type);
            if (ph.type2!=null)
                buf.AppendFormat("&nbsp;<i>({0})</i>", ph.type2);
            renderPlayButton(ph, buf);
            buf.AppendFormat("<p>{0}</p>", ph.value); 
            
            List<Phrase> ps = glossary.GetSubItems(ph.id);
            foreach (Phrase p in ps)
            {
                buf.AppendFormat("<b>{0}</b>", p.key);
                if (p.type!=null)
                    buf.AppendFormat("&nbsp;<i>{0}</i>", p.type);
                if (p.type2!=null)
                    buf.AppendFormat("&nbsp;<i>({0})</i>", p.type2);
                renderPlayButton(p, buf);
                buf.AppendFormat("<p>{0}</p>", p.value);
            }
        }
        
        void renderPlayButton(Phrase ph, StringBuilder buf)
        {
            // No button is written if course sounds are off in the settings or the phrase has no
            // media file.
            if (!Reg.personal.playCourseSounds)
                return;
            
            string fn = glossary.getMediaFileAbsolute(ph);
            if (fn==null)
                return;
            
            string name = String.Format("sfx{0}", playerNum++);
            
            // Any player setting other than Flash gets a clickable image that runs script. Only
            // the Flash setting embeds the swf player below.
            if (Reg.personal.mediaPlayer!=PLAYER_TYPE.Flash)
            {
                buf.AppendFormat("&nbsp;");
                buf.AppendFormat("<img src=`{0}` class=`sfx1S` id=`{1}` style=`", storage.getTempFileRelative("blank.gif"), name);
                buf.AppendFormat("background-image: url('{0}');`", storage.getTempFileRelative(@"gadgets/playerS1.gif"));
                // window.external reaches PlayPhrase on this form because it is the
                // ObjectForScripting. Each button passes the id of the phrase it was drawn for,
                // so sub-items play their own media.
                buf.AppendFormat(" onclick=`window.external.PlayPhrase({0});`", ph.id);
                buf.AppendFormat(" onmousedown=`sfxMouseDown1('{0}', event);` onmouseup=`sfxMouseOver1('{0}');`", name); 
                buf.AppendFormat(" onmouseover=`sfxMouseOver1('{0}');` onmouseout=`sfxMouseOut('{0}');`/>", name);
                return;
            }
            
            // Плеер
            String swfPath = storage.getTempFileRelative(@"gadgets/play.swf");
            
            // Определение размера swf-ролика
            int width = 0;
            int height = 0;
            // If ImageInfo cannot read the swf, width and height stay 0 and are passed to TagFlash
            // unchanged.
            using (ImageInfo info = new ImageInfo(System.IO.Path.Combine(storage.tempPath, swfPath)))
            {
                if (info.check())
                {
                    width = info.Width;
                    height = info.Height;
                }
            }
            
            // Отображение плеера
            TagFlash flash = new TagFlash(name, RESOLUTION.RES_512);
            flash.transparent = true;
            flash.src = swfPath;
            flash.width = width;
            flash.height = height;
            // The player receives the absolute media path, and noplay=true is also passed to it.
            flash.addArgument("url", fn);
            flash.addArgument("noplay", "true");
            flash.class2 = "player";
            buf.Append(flash.ToString());
        }

        /// <summary>
        /// Closes the page and converts every backtick to a double quote. This includes any
        /// backtick inside phrase text.
        /// </summary>
        String endHtml(StringBuilder buf)
        {
            buf.Append("</body></html>");
            return buf.ToString().Replace("`", "\"");
        }
        
        /// <summary>
        /// lang2 has no handler of its own. Checking either button changes lang1, so this one
        /// handler covers both directions.
        /// </summary>
        void lang_CheckedChanged(object sender, EventArgs e)
        {
            if (lang1.Checked)
                glossary.Direction = Glossary.DIRECTION.LANG1_LANG2;
            else
                glossary.Direction = Glossary.DIRECTION.LANG2_LANG1;
            // Leaves the lesson sort and re-enables the search box before sorting in the new
            // direction.
            Glossary.sortByLessons = false;
            phrase.Enabled = true;
            glossary.Sort();
            redrawList();
            if (listView.VirtualListSize>0)
            {
                listView.RedrawItems(0, listView.VirtualListSize-1, false);
                listView.EnsureVisible(0);
                listView.Items[0].Selected = true;
                // Searches again for the current text so the typed phrase is found in the new
                // direction.
                phrase_TextChanged(sender, e);
            }
        }

        /// <summary>
        /// The row is selected only when the list is not empty and the index from Seek is below
        /// VirtualListSize.
        /// </summary>
        void phrase_TextChanged(object sender, EventArgs e)
        {
            int i = glossary.Seek(phrase.Text);
            if (listView.VirtualListSize>0 && i<listView.VirtualListSize)
            {
                listView.EnsureVisible(i);
                listView.Items[i].Selected = true;
            }
        }

        void GlossaryForm_Activated(object sender, EventArgs e)
        {
            phrase.Focus();
        }

        /// <summary>
        /// Putting the key into the box raises TextChanged only if the text actually changes. The
        /// explicit call also selects the entry when the text is already the same.
        /// </summary>
        void GlossaryForm_Shown(object sender, EventArgs e)
        {
            if (initialId>0)
            {
                Phrase ph = glossary.GetFromId(initialId);
                phrase.Text = ph.key;
                phrase_TextChanged(sender, e);
            }
        }
        
        /// <summary>
        /// Called from page script through window.external with the id written into the button, so
        /// each sub-item plays its own media in the background.
        /// </summary>
        public void PlayPhrase(int id)
        {
            Phrase p = glossary.GetFromId(id);
            Player.PlayBackground(glossary.getMediaFileAbsolute(p));
        }
        
        /// <summary>
        /// Plays the media of ph, the phrase last selected in the list.
        /// </summary>
        public void PlayFile() 
        {
            string fn = glossary.getMediaFileAbsolute(ph);
            Player.PlayBackground(fn);
        }
    }
}

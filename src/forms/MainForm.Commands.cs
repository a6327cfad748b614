/*
 * Main window command handlers: context-menu searches, course and item menus, text-edit and insert
 * commands, and note-window control. A text search fills the ctxSinsSearch menu from two sources.
 * searchInGlossary looks in the current course glossary, and searchInSins looks in sentences found
 * by metaMgr. Both share a list of already-shown ids, so an entry never appears twice; click
 * handlers then open the glossary or jump to the sentence. Edit commands go straight to the
 * visualizer's HTML document, and insert commands go through ComponentFactory. The note helpers
 * keep the note window and the bNote button icon in step with the learning stage and current item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DORDANOR.controllers;
using DORDANOR.controllers.interfaces;
using DORDANOR.forms.backup;
using DORDANOR.forms.controls;
using DORDANOR.forms.glossary;
using DORDANOR.forms.note;
using DORDANOR.forms.settings;
using DORDANOR.forms.speech;

using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.glossary;
using DORDANOR.data.course.items;
using DORDANOR.data.learn;
using DORDANOR.data.registry;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;
using DORDANOR.data.files;
using System.Windows.Forms.VisualStyles;
using DORDANOR.visualize.interfaces;
using ICSharpCode.SharpZipLib.Zip;

namespace DORDANOR.forms
{
    /// <summary>
    /// ************************************************************************
    /// Nazwa:         **** MainForm
    /// Typ:           **** klasa
    /// Opis:          **** Gİwne okno programu
    /// ************************************************************************
    /// </summary>
    public partial class MainForm : Form, IVisualizerHost, speech.ISpeechHost, IMessageFilter, backup.IBackupHost
    {
        #region Glossary search

        #region Search

        /// <summary>
        /// Sprawdza czy poszukiwana fraza
        /// istnieje w słowniczku; jeżeli
        /// tak umieszcza znalezione hasła
        /// w podręcznym menu programu
        /// </summary>
        /// <param name="txt">poszukiwany tekst</param>
        /// <returns>czy cokolwiek znaleziono</returns>
        private bool searchInGlossary(string txt, List<int> found)
        {
            // Matching is case-insensitive: both the query and each phrase key are lowered before
            // comparing.
            txt = txt.ToLower();
            ToolStripItem cur;
            List<Phrase> lst;
            bool separatorAdded;
            bool result = false;
            // Queries shorter than three characters need an exact key match. Sub-items and child
            // searches are skipped for them, so a one- or two-letter query yields at most exact
            // hits.
            bool oneChar = txt.Length < 3;

            // jeżeli w lekcji jest słowniczek
            if (mgr.course.isGlossary)
            {
                Glossary glo = mgr.course.glossary;
                // Searches are always run in this direction, whatever direction the glossary had
                // before.
                glo.Direction = Glossary.DIRECTION.LANG2_LANG1;

                // szuka pozycji pasujących do frazy
                int rawRes = glo.Seek(txt);

                // Starts at the index Seek returns and examines at most six consecutive entries,
                // counting non-matching ones too. A negative Seek result skips the loop entirely.
                // Example: Seek returns 10, so only indices 10 to 15 are checked.
                for (int i = rawRes, found_nr = 0; i >= 0 && i < glo.Count && found_nr < 6; i++, found_nr++)
                {
                    Phrase phrase = glo[i];
                    if (phrase.key.ToLower().Contains(txt))
                    {
                        // For a long query, any key containing the text is accepted. For a short
                        // one, only a key equal to the text is. Example: "ab" matches key "ab" but
                        // not "abc".
                        if (!oneChar || phrase.key.ToLower() == txt)
                        {
                            if (!found.Contains(phrase.id))
                            {
                                cur = ctxSinsSearch.Items.Add(phrase.ToStringLong(glo));
                                cur.Click += new EventHandler(ctxSearchGlossary_Click);
                                cur.Tag = phrase.id;
                                found.Add(phrase.id);
                                result = true;
                            }
                        }

                        // Each matching long-query phrase also brings its sub-items into the menu.
                        if (!oneChar)
                        {
                            lst = glo.GetSubItems(phrase.id);
                            foreach (Phrase subPhrase in lst)
                            {
                                if (!found.Contains(subPhrase.id))
                                {
                                    cur = ctxSinsSearch.Items.Add(subPhrase.ToStringLong(glo));
                                    cur.Click += new EventHandler(ctxSearchGlossary_Click);
                                    // Sub-item entries carry the matching phrase's id in Tag, so
                                    // clicking one opens the glossary at that phrase. They also do
                                    // not set result.
                                    cur.Tag = phrase.id;
                                    found.Add(subPhrase.id);
                                }
                            }
                        }
                    }
                }

                // A second pass asks the glossary for child phrases containing the text. New hits
                // are placed after a separator.
                if (!oneChar)
                {
                    lst = glo.SearchChildren(txt);
                    separatorAdded = false;
                    foreach (Phrase phrase in lst)
                    {
                        if (!found.Contains(phrase.id))
                        {
                            if (!separatorAdded)
                            {
                                // The separator is added only if earlier entries exist and at
                                // least one new child is about to be added, so the menu never
                                // starts with a separator.
                                if (found.Count > 0)
                                {
                                    ctxSinsSearch.Items.Add(new ToolStripSeparator());
                                }
                                separatorAdded = true;
                            }

                            cur = ctxSinsSearch.Items.Add(phrase.ToStringLong(glo));
                            cur.Click += new EventHandler(ctxSearchGlossary_Click);
                            // Child entries use the parent id as Tag, so the glossary opens at the
                            // parent phrase.
                            cur.Tag = phrase.parentId;
                            found.Add(phrase.id);
                            result = true;
                        }
                    }
                }
            }

            // True only if a direct match or child phrase was added to the menu this call.
            return result;
        }

        #endregion

        #region SinsSearch

        /// <summary>
        /// Sprawdza czy poszukiwana fraza znajduje
        /// się w zdaniach tego kursu; jeżeli tak
        /// umieszcza znalezione tłumaczenia w menu Podpowiedzi
        /// </summary>
        /// <param name="txt">poszukiwany tekst</param>
        /// <param name="orig">slowo uzywane w SinSearch, jako "Znaczenia slowa"</param>
        /// <returns>czy cokolwiek znaleziono</returns>
        private bool searchInSins(string txt, string orig, List<int> found)
        {
            txt = txt.ToLower();
            ToolStripItem it;
            bool oneChar = txt.Length < 3;

            // A trailing '%' is appended to queries of three or more characters, unless the text
            // already contains '_' or '%'. Example: "hou" is sent as "hou%".
            if (!oneChar && !txt.Contains("_") && !txt.Contains("%"))
            {
                txt += '%';
            }

            bool anyResult = false;
            // anyResult is true only when at least one returned sentence is not already in found.
            List<PhrasesManager.Found> rawRes = metaMgr.search(txt);
            foreach (PhrasesManager.Found sin in rawRes)
            {
                if (!found.Contains(sin.unique))
                {
                    anyResult = true;
                }
            }

            // tłumaczenia są w innym kursie - trzeba je
            // znaleźć tam

            // dla każdej pozycji znalezionej w metaCourse znajduje
            // odpowiadające jej tłumaczenie w docelowym kursie
            // i umieszcza w podręcznym menu aplikacji
            // najpierw znalezione wyrażenia, potem tłumaczenia
            if (rawRes.Count > 0)
            {
                // The submenu header is created on first use and kept in ctxFoundSins; later
                // searches add to the same submenu.
                if (ctxFoundSins == null)
                {
                    ctxFoundSins = new ToolStripMenuItem(Txt.get("glossary.info.search-sins" + "-" + Language.ToString(mgr.course.languageTaught)));
                    ctxFoundSins.Font = new Font(ctxFoundSins.Font, FontStyle.Bold);
                    ctxFoundSins.Image = DORDANOR.Properties.Resources.GoNext;
                    ctxFoundSins.ImageTransparentColor = Color.Fuchsia;
                    ctxSinsSearch.Items.Add(ctxFoundSins);
                }
                else if (anyResult)
                {
                    // When the submenu already exists and new sentences arrive, a separator keeps
                    // them apart from earlier results.
                    ctxFoundSins.DropDown.Items.Add(new ToolStripSeparator());
                }

                foreach (PhrasesManager.Found sin in rawRes)
                {
                    if (!found.Contains(sin.unique))
                    {
                        it = ctxFoundSins.DropDown.Items.Add(sin.ToString());
                        it.Click += new EventHandler(ctxSearchSins_Click);
                        it.Tag = sin;

                        // Sentences whose phrase equals orig are shown in bold to mark the exact
                        // word.
                        it.Font = new Font(it.Font, sin.phrase == orig ? FontStyle.Bold : FontStyle.Regular);

                        found.Add(sin.unique);
                    }
                }
            }

            // The submenu header can be created even when every sentence is a duplicate, yet the
            // method returns false in that case.
            return anyResult;
        }

        #endregion

        #region Search_Events

        private void ctxSearchGlossary_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (mgr.course.isGlossary && item != null)
            {
                // The Tag set by searchInGlossary is an int phrase id, and the glossary window
                // opens on it.
                using (GlossaryForm msf = new GlossaryForm(mgr.course.glossary, mgr.storage, (int)item.Tag))
                {
                    msf.ShowDialog(this);
                }
            }
        }

        private void ctxSearchSins_Click(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null)
            {
                PhrasesManager.Found sin = item.Tag as PhrasesManager.Found;
                if (sin != null)
                {
                    // Learning is suspended before the sentence view is shown, and the
                    // round-phrases toggle is then checked to match the new view.
                    mgr.suspendLearnBeforePhrases();
                    metaMgr.show(sin.cid, sin.pageNum);
                    roundPhrases.Checked = true;
                }
            }
        }

        private void ctxSearchGoogle_Click(object sender, EventArgs e)
        {
            // Uses the current selection in the visualizer's document; with nothing selected, the
            // method does nothing.
            mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)vis.doc.selection.createRange();
            if (!string.IsNullOrEmpty(range.text))
            {
                try
                {
                    // Placeholder {0} is the taught language and {1} the interface language, which
                    // is used for both the page language and the target. {2} is the trimmed
                    // selected text.
                    string url = string.Format("http://translate.google.pl/?hl={1}&tab=wT#{0}|{1}|{2}",
                        Language.ToString(this.mgr.course.languageTaught),
                        Language.ToString(Reg.personal.uiLang),
                        range.text.Trim());
                    // Building an absolute Uri rejects malformed addresses before Process.Start
                    // hands the address to the system's default handler. Any failure is shown to
                    // the user and logged.
                    var uri2 = new Uri(url, System.UriKind.Absolute);
                    System.Diagnostics.Process.Start(uri2.AbsoluteUri);
                }
                catch (Exception ex)
                {
                    Txt.MessageError(ex.Message);
                    Txt.logException(ex);
                }
            }

        }
        #endregion


        #endregion

        #region Course Context

        private void ctxCourse_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // On the start stage there is no course loaded, so properties and table-of-contents
            // commands are disabled.
            bool welcome = mgr.stage == LearnManager.STAGE.START;

            ctxCourseProperties.Enabled = !welcome;
            ctxCourseTOC.Enabled = !welcome;
            ctxCourseTOC.Checked = mViewTOC.Checked;
            // The repetitions-panel item is enabled only when the table of contents is visible.
            // Both items mirror their main-menu check states.
            ctxCourseRepsPanel.Enabled = !welcome & mViewTOC.Checked;
            ctxCourseRepsPanel.Checked = mViewRepsPanel.Checked;
        }

        #endregion

        #region Exercises and repetitions

        private bool exerciseConfigurationAvailable()
        {
            // Needs a current item with a body, a memo course, a vocabulary course and an item
            // body that has parts.
            if (mgr.itemNode != null && mgr.itemBody != null && mgr.memoCourse != null
                && mgr.course.isVocabulary && mgr.itemBody.HasParts)
            {
                Subtype subtype = mgr.memoCourse.getSubtype(mgr.itemNode.subtypeId);
                // A missing subtype, a subtype id of zero or a subtype without parts leaves
                // nothing to configure.
                if (subtype == null || subtype.id == 0 || subtype.parts.Count == 0)
                {
                    return false;
                }

                // Only the four learning stages allow configuration; every other stage returns
                // false.
                switch (mgr.stage)
                {
                    case LearnManager.STAGE.REPETITIONS:
                    case LearnManager.STAGE.NEW_MATERIAL:
                    case LearnManager.STAGE.DRILLS:
                    case LearnManager.STAGE.REVIEW:
                        return true;
                }
            }
            return false;
        }

        private void ctxConfigureExercise_Configure_Click(object sender, EventArgs e)
        {
            using (DORDANOR.forms.sins.VocabularySettingsForm form = new DORDANOR.forms.sins.VocabularySettingsForm(mgr.memoCourse))
            {
                if (DialogResult.OK == form.ShowDialog())
                {
                    vis.rerender();
                }
            }
        }

        #endregion Exercises and repetitions

        #region sItem context menu

        private void sItemQMedia_Click(object sender, EventArgs e)
        {
            // The new state comes from the menu check mark. It is written to the item body, saved
            // and then rendered, so the view reflects the stored value.
            bool c = !sItemQMedia.Checked;
            mgr.itemBody.questionAudio = c;
            sItemQMedia.Checked = c;
            // Saved immediately, so the toggle persists without a separate save step.
            mgr.itemBody.save();
            vis.rerender();
        }

        private void sItemAMedia_Click(object sender, EventArgs e)
        {
            bool c = !sItemAMedia.Checked;
            mgr.itemBody.answerAudio = c;
            sItemAMedia.Checked = c;
            mgr.itemBody.save();
            vis.rerender();
        }

        #endregion sItem context menu

        #region Edit buttons

        private void sEditBold_Click(object sender, EventArgs e)
        {
            // execCommand applies to the current selection in the visualizer document. The same
            // pattern is used by every formatting and list command below.
            vis.doc.execCommand("Bold", false, null);  //convert for managed code
        }

        private void sEditItalic_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("Italic", false, null);  //convert for managed code
        }

        private void sEditUnderline_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("Underline", false, null);  //convert for managed code
        }

        private void sEditStrikeThrough_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("StrikeThrough", false, null);  //convert for managed code
        }

        private void sEditSuperscript_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("Superscript", false, null);  //convert for managed code
        }

        private void sEditSubscript_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("Subscript", false, null);  //convert for managed code
        }

        private void sEditRemoveFormat_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("RemoveFormat", false, null);  //convert for managed code
        }

        private void mInsertOrderedList_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("InsertOrderedList", false, null);  //convert for managed code
        }

        private void mInsertUnorderedList_Click(object sender, EventArgs e)
        {
            vis.doc.execCommand("InsertUnorderedList", false, null);  //convert for managed code
        }

        private void mInsertTable_Click(object sender, EventArgs e)
        {
            // Each insert command passes a component key to ComponentFactory together with the
            // visualizer it inserts into.
            ComponentFactory.insert("table", vis);
        }

        private void mInsertSfx_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("sfx", vis);
        }

        private void mInsertGfx_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("gfx", vis);
        }

        private void mInsertSpellpad_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("spellpad", vis);
        }

        private void mInsertSingleSelect_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("radio", vis);
        }

        private void mInsertMultiSelect_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("checkbox", vis);
        }

        private void mInsertDropList_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("droplist", vis);
        }

        private void mInsertTrueFalse_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("true-false", vis);
        }

        private void sInsertTranslation_Click(object sender, EventArgs e)
        {
            ComponentFactory.insert("text", vis);
        }

        #endregion Edit buttons

        #region ToolKit Forms and Managers

        private void showNoteForm(bool showEmpty)
        {
            if (noteForm != null)
            {
                // The note is shown only during the four learning stages for an enabled current
                // item; otherwise the note window is hidden.
                bool ok = (mgr.stage == LearnManager.STAGE.REPETITIONS
                    || mgr.stage == LearnManager.STAGE.REVIEW
                    || mgr.stage == LearnManager.STAGE.NEW_MATERIAL
                    || mgr.stage == LearnManager.STAGE.DRILLS);
                // showEmpty is passed through to ShowNote; the button icon is then refreshed to
                // the new visibility and content.
                if (ok && mgr.memoItem != null && !mgr.memoItem.disabled)
                {
                    noteForm.ShowNote(mgr.memoItem, showEmpty);
                    setNoteButtonIcon();
                }
                else
                {
                    noteForm.Visible = false;
                }
            }
        }

        private void hideNoteForm()
        {
            if (noteForm != null && noteForm.Visible)
            {
                noteForm.Visible = false;
                setNoteButtonIcon();
            }
        }

        private void closeNoteForm()
        {
            if (noteForm != null)
            {
                noteForm.CloseNote();
                setNoteButtonIcon();
            }
        }

        private void setNoteButtonIcon()
        {
            if (noteForm != null)
            {
                // The icon depends on visibility and emptiness. Hidden with text gives "show",
                // hidden and empty gives "add", and visible with text gives "hide". Visible and
                // empty leaves the previous icon unchanged.
                bool empty = noteForm.IsEmptyNote();
                if (!noteForm.Visible)
                {
                    if (!empty)
                    {
                        bNote.ToolTipText = Txt.get("note.show");
                        bNote.Image = DORDANOR.Properties.Resources.note_show_normal;
                        bNote.imageNormal = DORDANOR.Properties.Resources.note_show_normal;
                        bNote.imageHover = DORDANOR.Properties.Resources.note_show_hover;
                        bNote.imageCheckedHover = DORDANOR.Properties.Resources.note_show_hover;
                        bNote.imageDisabled = DORDANOR.Properties.Resources.note_show_hover;
                        bNote.imageDown = DORDANOR.Properties.Resources.note_show_hover;
                    }
                    else
                    {
                        bNote.ToolTipText = Txt.get("note.add");
                        bNote.Image = DORDANOR.Properties.Resources.note_add_normal;
                        bNote.imageNormal = DORDANOR.Properties.Resources.note_add_normal;
                        bNote.imageHover = DORDANOR.Properties.Resources.note_add_hover;
                        bNote.imageCheckedHover = DORDANOR.Properties.Resources.note_add_hover;
                        bNote.imageDisabled = DORDANOR.Properties.Resources.note_add_hover;
                        bNote.imageDown = DORDANOR.Properties.Resources.note_add_hover;
                    }
                }
                else
                {
                    // Every image state of the button, including hover, down and disabled, is set
                    // together so the icon stays consistent in all states.
                    if (!empty)
                    {
                        bNote.ToolTipText = Txt.get("note.hide");
                        bNote.Image = DORDANOR.Properties.Resources.note_hide_normal;
                        bNote.imageNormal = DORDANOR.Properties.Resources.note_hide_normal;
                        bNote.imageHover = DORDANOR.Properties.Resources.note_hide_hover;
                        bNote.imageCheckedHover = DORDANOR.Properties.Resources.note_hide_hover;
                        bNote.imageDisabled = DORDANOR.Properties.Resources.note_hide_hover;
                        bNote.imageDown = DORDANOR.Properties.Resources.note_hide_hover;
                    }
                }
            }
        }

        #endregion Toolkit Forms and Managers

        #region Forms location and behaviour

        /// <summary>
        /// Updates forms to follow main form
        /// </summary>
        private void refreshNoteFormLocation()
        {
            if (noteForm != null)
            {
                // Called so the note window follows the main form when it moves.
                noteForm.RefreshLocation(true);
            }
        }

        #endregion Forms location and behaviour
    }
}

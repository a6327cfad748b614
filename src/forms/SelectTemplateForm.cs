/*
 * Lets the user pick a new item type and a template family for the current course item, and
 * returns the choice through public fields. The constructor sets default results, enables and
 * checks the type buttons from the current node's type and children, then fills the list with the
 * item's current template preselected. Selecting a template renders a preview image and shows it.
 * OK or a double-click copies the checked type and the selected template into the fields, which
 * the caller reads once the dialog closes.
 */
using System;
using System.Windows.Forms;
using DORDANOR.controllers.interfaces;
using DORDANOR.data.course.items;
using DORDANOR.visualize.helpers;
using DORDANOR.data.template;
using System.IO;

namespace DORDANOR.forms
{
    public partial class SelectTemplateForm : CustomForm
    {
        private ICourseData data;

        /// <summary>
        /// If no row is selected, newTemplateId stays 0. If no button is checked, newType stays
        /// EXERCISE_REPEATIBLE.
        /// </summary>
        public ITEM_TYPE newType;
        public int newTemplateId;
        /// <summary>
        /// Set only by the chapter button, which returns PRESENTATION together with this flag.
        /// </summary>
        public bool newChapter;

        public SelectTemplateForm(ICourseData data)
        {
            InitializeComponent();
            InitializeForm(panel1);
            this.data = data;

            newTemplateId = 0;
            newType = ITEM_TYPE.EXERCISE_REPEATIBLE;
            newChapter = false;
            updateAvailableItemTypes();
            selectItemType();
            buildTemplateList(data.itemBody.templateId);
        }

        /// <summary>
        /// For exercises, presentations and exam groups, the three non-chapter types are allowed
        /// only when the node has no children, while chapter is always allowed. An exam definition
        /// allows all four only without children. Exam tests and exam presentations allow none. Any
        /// other type keeps the designer's enabled state.
        /// </summary>
        private void updateAvailableItemTypes()
        {
            bool hasChildren = data.itemNode.hasChildren;
            switch (data.itemNode.type)
            {
                case ITEM_TYPE.EXERCISE_REPEATIBLE:
                case ITEM_TYPE.EXERCISE_ONCE:
                case ITEM_TYPE.PRESENTATION:
                case ITEM_TYPE.EXAM_GROUP:
                    typeExerciseRepeatible.Enabled = !hasChildren;
                    typeExerciseOnce.Enabled = !hasChildren;
                    typePresentation.Enabled = !hasChildren;
                    typeChapter.Enabled = true;
                    break;
                case ITEM_TYPE.EXAM_DEFINITION:
                    typeExerciseRepeatible.Enabled = !hasChildren;
                    typeExerciseOnce.Enabled = !hasChildren;
                    typePresentation.Enabled = !hasChildren;
                    typeChapter.Enabled = !hasChildren;
                    break;
                case ITEM_TYPE.EXAM_TEST:
                    typeExerciseRepeatible.Enabled = false;
                    typeExerciseOnce.Enabled = false;
                    typePresentation.Enabled = false;
                    typeChapter.Enabled = false;
                    break;
                case ITEM_TYPE.EXAM_PRESENTATION:
                    typeExerciseRepeatible.Enabled = false;
                    typeExerciseOnce.Enabled = false;
                    typePresentation.Enabled = false;
                    typeChapter.Enabled = false;
                    break;
                case ITEM_TYPE.EVALUATION:
                case ITEM_TYPE.RANDOM_EXERCISE:
                case ITEM_TYPE.INTRODUCTION:
                    break;
            }
        }

        /// <summary>
        /// A presentation with children counts as a chapter. For any other type no button is
        /// checked.
        /// </summary>
        private void selectItemType()
        {
            switch (data.itemNode.type)
            {
                case ITEM_TYPE.EXERCISE_REPEATIBLE:
                    typeExerciseRepeatible.Checked = true;
                    break;
                case ITEM_TYPE.EXERCISE_ONCE:
                    typeExerciseOnce.Checked = true;
                    break;
                case ITEM_TYPE.PRESENTATION:
                    if (data.itemNode.hasChildren )
                        typeChapter.Checked = true;
                    else
                        typePresentation.Checked = true;
                    break;
            }
        }

       

        /// <summary>
        /// Each row is tagged with its family id, and the row whose id equals selectedId is marked
        /// selected.
        /// </summary>
        private void buildTemplateList(int selectedId)
        {
            tmplList.BeginUpdate();
            tmplList.Items.Clear();
            foreach (TemplateFamily t in data.course.templates)
            {
                ListViewItem item = new ListViewItem(t.name);
                item.Tag = t.id;
                if (t.id == selectedId)
                {
                    item.Selected = true;
                }
                tmplList.Items.Add(item);
            }
            tmplList.EndUpdate();
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog, because a double-click does not pass
        /// through the OK button's own DialogResult.
        /// </summary>
        private void tmplList_DoubleClick(object sender, EventArgs e)
        {
            bOK_Click(sender, e);
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The checks run in order, so a later checked button would override an earlier one.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            if (tmplList.SelectedItems.Count > 0)
            {
                newTemplateId = (int)tmplList.SelectedItems[0].Tag;
            }
            if (typeExerciseRepeatible.Checked == true)
            {
                newType = ITEM_TYPE.EXERCISE_REPEATIBLE;
            }
            if (typeExerciseOnce.Checked == true)
            {
                newType = ITEM_TYPE.EXERCISE_ONCE;
            }
            if (typePresentation.Checked == true)
            {
                newType = ITEM_TYPE.PRESENTATION;
            }
            if (typeChapter.Checked == true)
            {
                newType = ITEM_TYPE.PRESENTATION;
                newChapter = true;
            }
        }

        /// <summary>
        /// Deselection events, which leave no row selected, are ignored. The chosen family becomes
        /// current, its first defined member is rendered with the current item body at RES_512, and
        /// the returned name is joined to the temporary path for the picture box.
        /// </summary>
        private void tmplList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tmplList.SelectedItems.Count <= 0)
                return;
            int family = (int)tmplList.SelectedItems[0].Tag;
            data.course.templates.selectFamily(family);
            TemplateMember tmpl = data.course.templates.family.selectFirstDefined();
            BackgroundRenderer renderer = new BackgroundRenderer(
                data.itemBody, tmpl, data.storage, data.course.images, RESOLUTION.RES_512);
            string path = renderer.render();
            path = Path.Combine(data.storage.tempPath, path);
            tmplBox.ImageLocation = path;
        }
    }
}

/*
 * Lets the user edit a course's vocabulary filter: all items or a single exam subset, the sort
 * order, and which exercise subtypes are enabled. The constructor fills the exam list from the
 * Subsets table and sets the controls from mc.Filter and mc.getSubtypes. The event handlers link
 * cbExam's enabled state to rbExam and disable bOK when no subtype is checked. Nothing is saved
 * until bOK_Click, which writes the subtypes and the filter back to the course.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SQLite;
using DORDANOR.data.database;
using DORDANOR.data.learn;
using DORDANOR.data.learn.items;
using DORDANOR.data.course.items;

using DORDANOR.data.learn.course;
using DORDANOR.data.learn.course.filters;
using DORDANOR.data.course;

namespace DORDANOR.forms.sins
{
	public partial class VocabularySettingsForm : CustomForm
	{
		MemoCourse mc;

		/// <summary>
		/// Holds the subtypes shown in ExerciseTypes. The list holds these same objects, so
		/// bOK_Click edits them in place before passing the array back.
		/// </summary>
		Subtype[] tab = null;

		public VocabularySettingsForm( MemoCourse mc )
		{
			InitializeComponent();
			InitializeForm(this.panel1);

			this.mc = mc;

			getExamNames();

			switch(mc.Filter.sorting)
			{
				case COURSE_SORTING.FREQUENCY:
					rbMostFreqFirst.Checked = true;
					break;
				case COURSE_SORTING.ALPHABETICALLY:
					rbAlphabetical.Checked = true;
					break;
				default:
					rbCategory.Checked = true;
					break;
			}


			// Checking rbExam fires rbExam_CheckedChanged, which selects the first exam; the loop
			// below then replaces that choice with the exam whose id matches the filter.
			ExamFilter ef = mc.Filter as ExamFilter;
			if (ef != null)
			{
				rbExam.Checked = true;
				foreach(ExamName item in cbExam.Items)
					if (item.id == ef.id)
						cbExam.SelectedItem = item;
			}


			tab = mc.getSubtypes();
			ExerciseTypes.BeginUpdate();
			ExerciseTypes.Items.Clear();
			foreach(Subtype t in tab)
				ExerciseTypes.Items.Add(t, t.enabled);

			ExerciseTypes.EndUpdate();

		}

		class ExamName
		{
			public string name;
			public int id;

			public ExamName(int id, string name)
			{
				this.id = id;
				this.name = name;
			}

			public override string ToString()
			{
				return this.name;
			}
		}

		private void getExamNames()
		{
			SQLite db = SQLite.getInstance();
			db.prepareQuery("SELECT SubsetNum, Name FROM Subsets S, Courses C WHERE S.CourseId = C.Id AND C.Id = $cid ORDER BY Name");
			db.addParam("cid", this.mc.id);
			using (SQLiteDataReader reader = db.executeReader())
			{
				cbExam.BeginUpdate();
				cbExam.Items.Clear();

				while (reader.Read())
				{
					cbExam.Items.Add(new ExamName(reader.GetInt32(0), reader.GetString(1)));
				}

				cbExam.EndUpdate();

				// With no subsets for the course, exam mode cannot be chosen.
				rbExam.Enabled = (cbExam.Items.Count > 0);
			}
		}

		private void rbAll_CheckedChanged(object sender, EventArgs e)
		{
			// rbAll and rbExam share groupBox3, so this handler runs whenever the choice between
			// them changes.
			cbExam.Enabled = rbExam.Checked;
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			AnyFilter.MODE mode = (rbExam.Checked)? AnyFilter.MODE.EXAM : AnyFilter.MODE.LEVEL;

			COURSE_SORTING sorting = COURSE_SORTING.CATEGORY;
			if (rbMostFreqFirst.Checked)
				sorting = COURSE_SORTING.FREQUENCY;
			else if (rbAlphabetical.Checked)
				sorting = COURSE_SORTING.ALPHABETICALLY;

			ExamName ename = (ExamName)cbExam.SelectedItem;

			// Every flag is cleared first so that subtypes left unchecked in the list end up
			// disabled.
			for(int i=0; i<tab.Length; i++)
				tab[i].enabled = false;

			foreach(object item in ExerciseTypes.CheckedItems)
			{
				Subtype st = item as Subtype;
				if (st != null)
					st.enabled = true;
			}

			mc.updateSubtypes(tab, false);
			// When no exam is selected, the filter gets id 0.
			mc.setFilter(mode, sorting, ename != null ? ename.id : 0);

		}

		private void ExerciseTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			bOK.Enabled = ExerciseTypes.CheckedItems.Count > 0;
		}

		private void rbExam_CheckedChanged(object sender, EventArgs e)
		{
			if (rbExam.Checked && cbExam.Items.Count > 0)
				cbExam.SelectedIndex = 0;
		}
	}
}

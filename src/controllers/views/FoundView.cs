/*
 * Handles searches in vocabulary courses of the taught language. A search first looks for an item
 * whose keywords equal the phrase, then for each form the language's stemmer makes of it, and a
 * hit is handed on as a PHRASE_SHOW command with the item's page and course id. Without a hit,
 * vocabulary courses fall through to a paged, sortable LIKE search on accent-stripped keywords,
 * rendered as HTML. lastSearch keeps the phrase so that later offset and sorting commands can
 * render it again.
 */
using System.Net;
using DORDANOR.data;
using DORDANOR.data.database;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.visualize;
using DORDANOR.visualize.components.framework;
using DORDANOR.controllers.stemming;

namespace DORDANOR.controllers.views
{
	public class FoundView : AbstractView
	{
		public FoundView(LearnManager mgr, IComponentHost host)
			: base(mgr, host)
		{
			order = COURSE_SORTING.ALPHABETICALLY;
		}

		/// <summary>
		/// Returns true when vd holds a rendered page. Returns false when cmd, arg1 and arg2 have
		/// been rewritten for another view, when cmd is set to EXIT because a non-vocabulary course
		/// had no exact hit, and for unhandled commands.
		/// </summary>
		public override bool executeCommand(ref COMMAND cmd, ref int arg1, ref int arg2, string phrase, out VisualizerData vd)
		{
			vd = null;

			switch (cmd)
			{
				case COMMAND.FOUND_SHOW_HIT:
					// A null phrase becomes empty, which both searchExactMatch and render treat as
					// no result.
					if (phrase == null) phrase = "";
					phrase = phrase.Trim();
					lastSearch = phrase;

					int cid = 0;
					// An index of 0 means no match, because searchExactMatch returns 0 when it
					// reads no row.
					int idx = searchExactMatch(phrase, out cid);

					if (idx > 0)
					{
						cmd = COMMAND.PHRASE_SHOW;
						arg1 = idx;
						arg2 = cid;
						return false;
					}

					// can this word be reduced to something that matches exactly?
					IStemming stemming = StemmingFactory.create(mgr.storage, mgr.course.languageTaught);
					string[] words = stemming.process(phrase);

					foreach (string word in words)
					{
						idx = searchExactMatch(word, out cid);
						if (idx > 0)
						{
							cmd = COMMAND.PHRASE_SHOW;
							arg1 = idx;
							arg2 = cid;
							return false;
						}
					}

					// no exact match
					if (mgr.course.isVocabulary)
					{
						// Jumps to the partial search with the trimmed phrase, so the list shows
						// the same text that is stored in lastSearch.
						goto case COMMAND.FOUND_SHOW_PARTLY;
					}

					cmd = COMMAND.EXIT;
					break;

				case COMMAND.FOUND_SHOW_PARTLY:
					lastSearch = phrase;
					vd = render(phrase, 0);
					return true;

				// Paging reuses lastSearch with the new offset from arg1, while a sorting change
				// starts again at offset 0.
				case COMMAND.FOUND_OFFSET:
					vd = render( lastSearch, arg1 );
					return true;

				case COMMAND.FOUND_SORTING:
					order = (COURSE_SORTING)arg1;
					vd = render(lastSearch, 0);
					return true;
			}

			return false;
		}

		private VisualizerData render(string search, int offset)
		{
			// An empty search renders nothing, so the caller gets a null vd.
			if (search == null || search.Length < 1) return null;

			res.Length = 0;
			res.AppendFormat("<p><strong>{0}:</strong></p>", data.Txt.get("vocabulary.search.results"));

			// Wraps the accent-stripped phrase in % wildcards so it matches anywhere in Keywords2.
			string pattern = "%" + data.Txt.removeAccents(search) + "%";

			// The count uses the same filters as the page query. offset is passed by ref so the
			// navigation helper can change it before the query uses it.
			int total = getTotal(pattern);

			if (total > 0)
			{
				renderNavigationTop(COMMAND.FOUND_OFFSET, ref offset, total);

				SQLite db = SQLite.getInstance();
				// Joins each matching item to its course and to the item in the same course whose
				// PageNum equals its ParentId, which supplies the parent's page number and name.
				db.prepareQuery("SELECT I.PageNum, I.Keywords, I.PartOfSpeech, I.Status, I.Frequency, I2.PageNum, I2.Name, C.Id, C.Title FROM Items I, Courses C, Items I2 WHERE C.Type = $ctype AND C.LangTaught = $lang AND I.CourseId = C.Id AND I.Type = $itype AND I.Subtype = $subtype AND I.Keywords2 like $search AND I2.CourseId = I.CourseId AND I2.PageNum = I.ParentId " + getOrderBy() + "LIMIT $limit OFFSET $offset");

				db.addParam("search", pattern);
				db.addParam("itype", ITEM_TYPE.PRESENTATION);
				db.addParam("subtype", 1000);
				db.addParam("ctype", COURSE_TYPE.VOCABULARY);
				db.addParam("lang", mgr.course.languageTaught);
				db.addParam("limit", entriesPerPage);
				db.addParam("offset", offset);

				using  (var reader = db.executeReader()) {
					renderPhrasesFromReader( reader, search, COMMAND.FOUND_SORTING, 0);
				}

				renderNavigationBottom(COMMAND.FOUND_OFFSET, offset, total);
				renderPhraseListOptions(false);
			}
			else
			{
				// The user's phrase is HTML-encoded before it goes into the not-found message.
				search = string.Format("<strong>{0}</strong>", WebUtility.HtmlEncode(search));
				string msg = string.Format(data.Txt.get("vocabulary.search.not-found"), search);
				res.AppendFormat("<p><em>{0}</em></p>", msg);
			}

			return finishRendering();
		}

		private int searchExactMatch(string phrase, out int cid)
		{
			int idx = 0;
			cid = 0;

			if (string.IsNullOrEmpty(phrase)) return 0;

			SQLite db = SQLite.getInstance();
			// Both Keywords and the parameter are lowercased. Only the first row, the one with the
			// lowest Frequency, is used.
			db.prepareQuery("SELECT I.PageNum, C.Id FROM Items I, Courses C WHERE I.CourseId = C.Id AND I.Type = $itype AND I.Subtype = $subtype AND C.Type = $ctype AND C.LangTaught = $lang AND LOWER(I.Keywords) = $search ORDER BY I.Frequency ");
			db.addParam("search", phrase.ToLower());
			db.addParam("itype", ITEM_TYPE.PRESENTATION);
			db.addParam("subtype", 1000);
			db.addParam("ctype", COURSE_TYPE.VOCABULARY);
			db.addParam("lang", mgr.course.languageTaught);

			using (var reader = db.executeReader()) {
				if (reader.Read()) {
					idx = reader.GetInt32(0);
					cid = reader.GetInt32(1);
				}
			}

			return idx;
		}

		private int getTotal(string pattern)
		{
			SQLite db = SQLite.getInstance();
			db.prepareQuery("SELECT COUNT(*) FROM Items I, Courses C WHERE C.Type = $ctype AND C.LangTaught = $lang AND I.CourseId = C.Id AND I.Type = $itype AND I.Subtype = $subtype AND I.Keywords2 like $search");

			db.addParam("search", pattern);
			db.addParam("itype", ITEM_TYPE.PRESENTATION);
			db.addParam("subtype", 1000);
			db.addParam("ctype", COURSE_TYPE.VOCABULARY);
			db.addParam("lang", mgr.course.languageTaught);

			return db.executeInt();
		}
	}
}

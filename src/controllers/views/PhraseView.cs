/*
 * Builds the HTML page for one vocabulary phrase from the current memo course and its course item.
 * executeCommand opens the course named in the command if it is not already open, then render
 * writes the page into the shared res builder. parseItem fills the shared fields (phrase, part,
 * definition, search and the split question and answer) from an item body, and render reads them.
 * render then lists other vocabulary items with the same keywords, and it adds related phrases
 * taken from an XML file via getRelatedPhrases. The body field is only valid inside render's using
 * block, and parseItem and renderExampleSfx both depend on it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Xml;
using System.Data.SQLite;

using DORDANOR.controllers;
using DORDANOR.controllers.views;
using DORDANOR.data;
using DORDANOR.data.registry;
using DORDANOR.data.database;
using DORDANOR.data.files.helpers;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.course;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.visualize;
using DORDANOR.visualize.components;
using DORDANOR.visualize.components.framework;

namespace DORDANOR.controllers.views
{
	public class PhraseView : AbstractView
	{
		/// <summary>
		/// Question and answer bodies split on "&lt;small&gt;". Element 0 is the heading, and each
		/// later element is one example block.
		/// </summary>
		private string[] qSplit, aSplit;

		private string part;
		private string phrase;
		private string definition;
		private string search;

		private SfxComponent sfx;

		/// <summary>
		/// Item body loaded by parseItem. It is assigned and disposed inside render, so parseItem
		/// and renderExampleSfx can only use it while render is running.
		/// </summary>
		private ItemBody body;

		private string[] separator1 = new string[] { "<small>" };

		public PhraseView(LearnManager mgr, IComponentHost host) : base(mgr, host)
		{
		}

		/// <summary>
		/// Only PHRASE_SHOW is handled, with arg1 as the page number and arg2 as the course id.
		/// When the id is unknown, the method returns false and leaves cmd unchanged. When opening
		/// the course fails, it sets cmd to EXIT. When render cannot parse the item, vd stays null
		/// but the method still returns true.
		/// </summary>
		public override bool executeCommand(ref COMMAND cmd, ref int arg1, ref int arg2, string phrase, out VisualizerData vd)
		{
			vd = null;

			switch(cmd)
			{
				case COMMAND.PHRASE_SHOW:
					if(mgr.memoCourse == null || mgr.memoCourse.id != arg2)
					{
						MemoCourse mc = mgr.getMemoCourseById(arg2);
						if(mc == null)
						{
							return false;
						}

						if(!mgr.openCourse(mc))
						{
							cmd = COMMAND.EXIT;
							return false;
						}
					}

					vd = render(arg1);
					break;
				default:
					return false;
			}

			return true;
		}

		// Renders definition
		private VisualizerData render(int pageNum)
		{
			// Clears the shared builder so that output from a previous page does not carry over.
			res.Length = 0;
			string icon;

			using(body = new ItemBody(mgr.storage))
			{
				// Parse and show item
				if(mgr.memoCourse == null || !parseItem(pageNum, mgr.memoCourse.id))
				{
					return null;
				}

				// show icons
				res.AppendFormat("<div class=`pending`>");
				// The pending add and remove link is only offered for items that have not been
				// revised yet. Which of the two links appears depends on the prioritized flag.
				MemoItem curMemoItem = mgr.memoCourse.GetMemoItem(pageNum);
				if(!curMemoItem.isRevised)
				{
					if(!curMemoItem.isPrioritized)
					{
						icon = "gadgets/sins/big_pending_add.png";
						icon = string.Format("<img src=`{0}`><br/>{1}", mgr.storage.getTempFileRelative(icon, false), Txt.get("vocabulary.info.pending-add").Replace("|", "<br/>"));
						res.Append(renderLink(COMMAND.ADD_PENDING, icon, pageNum, mgr.memoCourse.id));
					}
					else
					{
						icon = "gadgets/sins/big_pending_remove.png";
						icon = string.Format("<img src=`{0}`><br/>{1}", mgr.storage.getTempFileRelative(icon, false), Txt.get("vocabulary.info.pending-remove").Replace("|", "<br/>"));
						res.Append(renderLink(COMMAND.REMOVE_PENDING, icon, pageNum, mgr.memoCourse.id));
					}
				}

				res.Append("</div>");

				// render table
				res.Append("<table class=`definition`><tr>");

				// render sfx button for the definition table
				sfx = new SfxComponent(body.pageNum, "a");
				res.AppendFormat("<td class=`sfx`>{0}</td>", sfx.render(host));

				// render phrase
				res.AppendFormat("<td class=`phrase`>{0}</td>", phrase);
				res.Append("</tr></table>");
				res.Append("<ul><li>");

				// render question in bold
				res.Append("<table class=`definition`><tr>");

				// render sfx button for the definition table
				sfx = new SfxComponent(body.pageNum, "q");
				res.AppendFormat("<td class=`sfx`>{0}</td>", sfx.render(host));
				res.AppendFormat("<td class=`part`>({0})</td>", part);
				res.AppendFormat("<td>{0}</td>", definition);
				res.Append("</tr></table>");
				res.Append("<br/>");

				// Answer - it begins from second element because the first is the heading
				for(int ii = 1; ii < aSplit.Length; ii++)
				{
					// Split removed every "<small>" separator, so it is put back in front of each
					// example block before the block's sfx tags and translations are rendered.
					res.AppendFormat("<small>{0}", renderExampleSfx(aSplit[ii]));
				}

				res.Append("<br/>");

				// Question
				for(int ii = 1; ii < qSplit.Length; ii++)
				{
					res.AppendFormat("<small>{0}", renderExampleSfx(qSplit[ii]));
				}
				res.Append("<br/>");

				// Other occurences in the vocabulary
				SQLite sql = SQLite.getInstance();
				// Finds all vocabulary presentation items in the taught language whose keywords
				// exactly match the current phrase, including the item being shown. Its filters
				// are the same as the command in getRelatedPhrases.
				sql.prepareQuery("SELECT I.PageNum, I.PartOfSpeech, C.Id, C.Title FROM Items I, Courses C WHERE I.CourseId = C.id AND C.Type = $ctype AND C.LangTaught = $lang AND I.Type = $itype AND I.Subtype = $subtype AND I.Keywords = $search");
				sql.addParam("ctype", COURSE_TYPE.VOCABULARY);
				sql.addParam("lang", mgr.course.languageTaught);
				sql.addParam("itype", ITEM_TYPE.PRESENTATION);
				sql.addParam("subtype", 1000);
				sql.addParam("search", search);

				using(System.Data.SQLite.SQLiteDataReader reader = sql.executeReader())
				{
					int ii = 0;

					while(reader.Read())
					{
						// ii counts every row, including the current page, so the meaning numbers
						// follow the order of the result set. For example, if rows hold pages 5, 9
						// and 12 and page 9 is shown, the links read meaning 1 and meaning 3.
						ii++;

						int	cId = reader.GetInt32(2),
							pid = reader.GetInt32(0);

						if(pid != pageNum)
						{
							// parseItem overwrites phrase, part, definition and the splits, which
							// is why the main item was fully rendered before this loop. A row from
							// another course fails here and shows the course title in place of a
							// definition.
							if(!parseItem(pid, cId))
							{
								definition = string.Format(Txt.get("vocabulary.info.external-definition"), reader.GetString(3));
								definition = string.Format("<em>... {0}</em>", definition);
							}
							else
							{
								// Why having 55 chars and only 50 visible ?
								// The reason is that labels that end with full stop.
								// If the text is exactly 50 chars it will be cut with additional "..." that looks ugly.
								// With 55 chars only 50 (or less) chars will be shown - no cutting.
								// At least this is for English labels.
								definition = Txt.getFirstNChars(definition, 55);
							}

							// part is replaced by the database column, whatever parseItem
							// extracted.
							part = reader.GetString(1);

							res.Append("<li>");

							res.Append("<table class=`definition`><tr>");
							res.AppendFormat("<td>{0}:</td>", renderLink(COMMAND.PHRASE_SHOW, string.Format(Txt.get("vocabulary.info.meaning"), ii) , pid, cId));
							res.AppendFormat("<td class=`part`>({0})</td>", part);
							res.AppendFormat("<td>{0}</td>", definition);
							res.Append("</tr></table>");

							res.Append("</li>");
						}
					}
				}

				// Render a link for partly matching phrases
				res.Append("<p>");
				icon = renderIcon("gadgets/sins/small_related.png", Txt.get("vocabulary.info.partly-matching1"));
				icon = renderLink(COMMAND.FOUND_SHOW_PARTLY, icon, 0, search);
				res.AppendFormat("{0} {1}<br/>", icon, Txt.get("vocabulary.info.partly-matching2"));
				res.AppendLine("</p>");

				// Render related phrases
				string[] relatedPhrases = getRelatedPhrases(pageNum, 50);
				if(relatedPhrases.Length > 0)
				{
					// Related links
					string relUpTag = mgr.storage.getTempFileRelative("gadgets/sins/icon_related_up.png", false);
					string relDownTag = mgr.storage.getTempFileRelative("gadgets/sins/icon_related_down.png", false);

					res.Append("<p>");
					res.AppendFormat("<a href=`#` onclick=`expandCollapse('phrasesList','{0}','{1}');`><img src=`{1}` class=`icon` id=`upDownIcon`/></a>", relUpTag, relDownTag);
					res.AppendFormat("<span>  {0}:<br /> </span>", Txt.get("vocabulary.info.related"));

					res.Append("<em>");

					// Display the first 20 related phrases
					res.Append("<span>");
					res.Append(joinRelatedPhrases(relatedPhrases, 0, 20));

					// Display the rest of the phrases (if any) as hidden text following the first 20 ones
					if(relatedPhrases.Length > 20)
					{
						res.Append("<span class=`hiddenText` id=`phrasesList`>");
						res.Append(", ");
						res.Append(joinRelatedPhrases(relatedPhrases, 20, 50));
						res.Append("</span>");
					}

					res.Append("</span>");

					res.Append("</em>");
					res.Append("</p>");
				}

				// back to the definition block
				res.Append("</li></ul>");
			}

			return finishRendering();
		}

		/// <summary>
		/// Reads the XML file linked to pageNum and returns a rendered link for each phrase there
		/// that is not the current search text and is found as a vocabulary item in the taught
		/// language. Reading stops once limit links are collected. If no file exists, an empty
		/// array is returned.
		/// </summary>
		private string[] getRelatedPhrases(int pageNum, int limit)
		{
			string path = Related.getRelatedName(pageNum);
			if(!mgr.storage.fileExists(path))
			{
				return new string[0];
			}

			// Open DB
			SQLite sql = SQLite.getInstance();
			// The command is built once, and only its Keywords value changes for each phrase. Only
			// the first matching row supplies the target course and page.
			SQLiteCommand command = new SQLiteCommand("SELECT C.id, I.PageNum FROM Items I, Courses C WHERE C.id = I.courseId AND C.Type = $ctype AND I.Type = $itype AND I.Subtype = $subtype AND C.LangTaught = $lang AND I.Keywords = $Keywords", sql.Connection);
			command.Parameters.AddWithValue("ctype", COURSE_TYPE.VOCABULARY);
			command.Parameters.AddWithValue("itype", ITEM_TYPE.PRESENTATION);
			command.Parameters.AddWithValue("subtype", 1000);
			command.Parameters.AddWithValue("lang", mgr.course.languageTaught);
			command.Parameters.AddWithValue("Keywords", string.Empty);

			// XML parsing
			List<string> res = new List<string>();
			using(XmlTextReader reader = new XmlTextReader(mgr.storage.getInputStream(path, false)))
			{
				// Turns off resolution of external resources referenced by the XML.
				reader.XmlResolver = null;

				while(reader.Read())
				{
					// break if limit
					if(res.Count == limit)
					{
						break;
					}

					if(reader.Name.Equals("phrase"))
					{
						string pName = reader["name"];
						if(!pName.Equals(search))
						{
							command.Parameters["Keywords"].Value = pName;
							using(SQLiteDataReader sr = command.ExecuteReader())
							{
								// if found
								if(sr.Read())
								{
									// add a new phrase link
									res.Add(renderLink(COMMAND.PHRASE_SHOW, pName, sr.GetInt32(1), sr.GetInt32(0)));
								}
							}
						}
					}
				}
			}

			return res.ToArray();
		}

		/// <summary>
		/// Joins phrases[from..upto) with ", " after clamping the bounds to the array. For example,
		/// ["a","b","c"] with 0 and 20 gives "a, b, c": the loop builds "a, b, c, " and the last ",
		/// " is cut off. An empty range returns an empty string.
		/// </summary>
		private string joinRelatedPhrases(string[] phrases, int from, int upto)
		{
			// just check and return empty string when something goes wrong
			from = Math.Max(0, from);
			upto = Math.Min(upto, phrases.Length);

			// in case from is greater than upto
			if(from > upto)
			{
				return string.Empty;
			}

			// build the comma-separated string
			StringBuilder builder = new StringBuilder();
			for(int ii = from; ii < upto; ii++)
			{
				builder.AppendFormat("{0}, ", phrases[ii]);
			}

			// prepare result and return
			string res = builder.ToString();
			if(res.Length > 0)
			{
				return res.Substring(0, res.LastIndexOf(", "));
			}

			return res;
		}

		/// <summary>
		/// The fields are reset to "-" so that a failed parse leaves visible placeholders. Items
		/// from another course are rejected because the lookup only searches the items of the open
		/// course.
		/// </summary>
		private bool parseItem(int pageNum, int courseId)
		{
			phrase = "-";
			part = "-";
			definition = "-";

			if(courseId != mgr.memoCourse.id)
			{
				return false;
			}

			ItemNode itemNode = mgr.course.items.FindNode(pageNum);
			if(itemNode == null || itemNode.FirstNode == null)
			{
				return false;
			}

			// The text comes from the node's first child and not from the node itself.
			body.load(itemNode.FirstNode.pageNum);
			qSplit = body.question.Split(separator1, StringSplitOptions.RemoveEmptyEntries);
			aSplit = body.answer.Split(separator1, StringSplitOptions.RemoveEmptyEntries);

			if(aSplit.Length <= 0 || qSplit.Length <= 0)
			{
				return false;
			}

			// part must be empty before the headings are parsed, because stripPartOfSpeech only
			// captures an <em> section when part is empty. The answer heading is handled first, so
			// its <em> wins over the question's.
			part = string.Empty;
			phrase = stripNewLine(replaceTranslation(aSplit[0]));
			definition = stripDefinition(qSplit[0]);
			search = itemNode.keywords;

			return true;
		}

		/// <summary>
		/// Replaces each
		/// &lt;text&gt;&lt;sentence&gt;…&lt;/sentence&gt;&lt;translation…&gt;…&lt;/translation&gt;&lt;/text&gt;
		/// block with a span that shows the sentence and carries one translation as its title. The
		/// UI language is preferred, then a translation with no lang attribute (key -1), and
		/// otherwise the title is empty.
		/// </summary>
		private string replaceTranslation(string text)
		{
			text = stripPartOfSpeech(text);

			// replace extended tags with native labels
			MatchCollection all = Regex.Matches(text, @"<text><sentence>(.+)</sentence>(<translation.*>.+</translation>)?</text>", RegexOptions.IgnoreCase);
			foreach(Match m in all)
			{
				if(m.Success)
				{
					// original
					string orig = m.Groups[1].Value;

					// fill dictionary with existing languages
					Dictionary<int, string> langs = new Dictionary<int, string>();
					MatchCollection translations = Regex.Matches(m.Groups[2].Value, @"<translation(.*?)>(.+?)</translation>", RegexOptions.IgnoreCase);
					foreach(Match tr in translations)
					{
						int lng = getLang(tr.Groups[1].Value);
						// When a language appears more than once, the first translation for it is
						// kept.
						if(!langs.ContainsKey(lng))
						{
							langs.Add(lng, tr.Groups[2].Value);
						}
					}

					// decide which trnaslation to show
					string trTxt = string.Empty;
					if(langs.ContainsKey(Reg.personal.uiLang))
					{
						trTxt = langs[Reg.personal.uiLang];
					}
					else if(langs.ContainsKey(-1))
					{
						trTxt = langs[-1];
					}

					// build translation
					trTxt = string.Format("<span title=`{0}`>{1}</span>", trTxt, orig);
					text = text.Replace(m.Groups[0].Value, trTxt);
				}
			}

			return text;
		}

		/// <summary>
		/// When &lt;strong&gt; text is present, everything from the first &lt;strong&gt; to the
		/// last &lt;/strong&gt; becomes the short definition, and then all HTML tags are stripped.
		/// </summary>
		private string stripDefinition(string text)
		{
			// strip part of speech
			text = stripPartOfSpeech(text);

			// use bold text as shorter definition under condition
			string rx = @"<strong>(.+)</strong>";
			Match m = Regex.Match(text, rx, RegexOptions.IgnoreCase);
			if(m.Success)
			{
				text = m.Value;
			}

			// strip html tags
			return XmlHelper.stripHtml(text);
		}

		private string stripNewLine(string text)
		{
			return text.Replace("<br/>", string.Empty).Replace("<br />", string.Empty).Replace("\r\n", string.Empty);
		}

		/// <summary>
		/// Captures the whole &lt;em&gt;…&lt;/em&gt; match, tags included, into part with
		/// parentheses removed, because render adds its own parentheses. The match is removed from
		/// the text. Nothing is done once part is set.
		/// </summary>
		private string stripPartOfSpeech(string text)
		{
			// strip part of speech from definition
			if(part.Length <= 0)
			{
				string rx = @"<em>(.+)</em>";
				Match m = Regex.Match(text, rx, RegexOptions.IgnoreCase);
				if(m.Success)
				{
					part = m.Value;
					part = part.Replace("(", string.Empty).Replace(")", string.Empty);

					// strip xml tags
					text = text.Replace(m.Groups[0].Value, string.Empty);
				}
			}

			return text;
		}

		/// <summary>
		/// Returns -1 when the attribute text has no lang="…", and otherwise the result of
		/// Language.FromString.
		/// </summary>
		private int getLang(string text)
		{
			int lng = -1;

			Match m = Regex.Match(text, @"lang=""(.+)""", RegexOptions.IgnoreCase);
			if(m.Success)
			{
				lng = Language.FromString(m.Groups[1].Value);
			}

			return lng;			
		}

		/// <summary>
		/// Line breaks become spaces, and each &lt;sfx file="x"/&gt; tag whose file value is one
		/// letter or empty becomes an inline sound button for the loaded body's page. Translations
		/// are applied last.
		/// </summary>
		private string renderExampleSfx(string text)
		{
			// remove line breaks
			text = Regex.Replace(text, @"<br\s*/>", " ");

			// render example sfx buttons
			string rx = @"<sfx\s+file\s*=\s*""([a-z]?)"".*/>";
			MatchCollection all = Regex.Matches(text, rx, RegexOptions.IgnoreCase);
			foreach(Match m in all)
			{
				if(m.Success)
				{
					string num = m.Groups[1].Value;
					sfx = new SfxComponent(body.pageNum, num);
					sfx.inline = true;
					text = text.Replace(m.Groups[0].Value, sfx.render(host));
				}
			}

			return replaceTranslation(text);
		}
	}
}

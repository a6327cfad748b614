/*
 * Holds one RSS item. The XmlNode constructor reads its child elements by name, save writes them
 * back as an item element, and render turns the entry into an HTML paragraph. The url given at
 * parse time turns a relative enclosure path into an absolute image address.
 */
using System;
using System.Net;
using System.Xml;
using System.Text.RegularExpressions;

namespace DORDANOR.data.rss
{
	public class RssEntry
	{
		public string title;
		public string description;
		public string guid;
		public Uri link;
		public string enclosure;
		public DateTime publishDate;

		string url;

		public RssEntry() { }

		/// <summary>
		/// Unknown child elements are ignored. A link that is not an absolute URI makes the Uri
		/// constructor throw.
		/// </summary>
		public RssEntry(XmlNode item, string url)
		{
			foreach (XmlNode node in item.ChildNodes)
			{
				switch (node.Name)
				{
					case "title":
						title = node.InnerText;
						break;

					case "link":
						link = new Uri(node.InnerText);
						break;

					case "description":
						description = node.InnerText;
						break;

					case "guid":
						guid = node.InnerText;
						break;

					case "enclosure":
						XmlAttribute aurl = node.Attributes["url"];
						if (aurl != null) enclosure = aurl.Value;
						break;

					case "pubDate":
						try
						{
							// Cuts the five-character "ddd, " prefix and the six-character "
							// +0000" suffix of the format that save writes, then parses the rest.
							// Any failure, such as a shorter text, gives MinValue.
							String val = node.InnerText.Substring(5, node.InnerText.Length - 11);
							publishDate = XmlConvert.ToDateTime(val, "d MMM yyyy H:mm:ss");
						}
						catch (Exception)
						{
							publishDate = DateTime.MinValue;
						}
						break;
				}
			}

			this.url = url;
		}

		public void save(XmlTextWriter xml)
		{
			xml.WriteStartElement("item");
			xml.WriteElementString("title", title);
			xml.WriteElementString("link", link.ToString());
			xml.WriteElementString("description", description);
			xml.WriteStartElement("enclosure");
			xml.WriteAttributeString("url", enclosure);
			xml.WriteEndElement();
			xml.WriteElementString("pubDate", XmlConvert.ToString(publishDate, "ddd, d MMM yyyy H:mm:ss +0000"));
			xml.WriteStartElement("guid");
			xml.WriteAttributeString("isPermaLink", "false");
			xml.WriteString(guid);
			xml.WriteEndElement();
			xml.WriteEndElement();
		}

		public string render()
		{
			// An enclosure without an http or https scheme is joined to url with a slash, and a
			// missing enclosure falls back to the link.
			string img = enclosure;
			if (!String.IsNullOrEmpty(img))
			{
				if (!img.StartsWith("http://") && !img.StartsWith("https://"))
				{
					img = this.url + "/" + img;
				}
			}
			else
			{
				img = link.ToString();
			}

			// MinValue marks an unparsed date and is shown as a non-breaking space.
			String date = (publishDate != DateTime.MinValue) ? publishDate.ToShortDateString() : "&nbsp;";

			string descr = description;
			string expr = "<a href=\"(.*)\">(.*)</a>";
			// Removes anchors with the greedy pattern, which spans from the first opening tag to
			// the last closing tag on a line. It then strips p and br tags and raquo entities and
			// turns any remaining a tags into apostrophes.
			string d2 = Regex.Replace(descr, expr, "");

			d2 = Regex.Replace(d2, @"</?p>", "");
			d2 = Regex.Replace(d2, @"</?a(.*?)>", "'");
			d2 = Regex.Replace(d2, @"&raquo;", "" );
			d2 = Regex.Replace(d2, @"<br/?>", "");

			// What is left is text: its entities are decoded and the whole is encoded again, so a
			// feed's markup is shown, not run.
			return String.Format("<p><span class=`pubDate`>{3}</span><br/><a href=\"{2}\" target=\"_blank\">{0}</a><br/><span class=`small`>{1}</span><br/>&nbsp;</p>", WebUtility.HtmlEncode(title), WebUtility.HtmlEncode(WebUtility.HtmlDecode(d2.Trim())), WebUtility.HtmlEncode(img), date);
		}
	}
}

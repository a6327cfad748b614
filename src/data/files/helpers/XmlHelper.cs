using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace DORDANOR.data.files.helpers
{
	/// <summary>
	/// Writing of course XML elements, and the entity and tag handling of texts kept in them.
	/// </summary>
	public static class XmlHelper
	{
		public static void ToXml(XmlTextWriter writer, string name, string value)
		{
			writer.WriteElementString(name, value ?? String.Empty);
		}

		/// <summary>
		/// Dates are kept as yyyy-MM-dd, the form the readers parse.
		/// </summary>
		public static void ToXml(XmlTextWriter writer, string name, DateTime value)
		{
			writer.WriteElementString(name, value.ToString("yyyy-MM-dd"));
		}

		/// <summary>
		/// Writes html as the inner XML of the element, read back with ReadInnerXml.
		/// </summary>
		public static void ToXmlFromHtml(XmlTextWriter writer, string name, string html)
		{
			writer.WriteStartElement(name);
			writer.WriteRaw(HTMLHelper.EntityNamesToEntityNumbers(html ?? String.Empty));
			writer.WriteEndElement();
		}

		public static string escapeEntities(string text)
		{
			return text == null ? null : HttpUtility.HtmlEncode(text);
		}

		public static string unescapeEntities(string text)
		{
			return text == null ? null : HttpUtility.HtmlDecode(text);
		}

		public static string stripHtml(string html)
		{
			return html == null ? null : Regex.Replace(html, "<[^>]*>", String.Empty);
		}
	}
}

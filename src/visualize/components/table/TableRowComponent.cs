using System.Security;
using System.Text;

namespace DORDANOR.visualize.components.table
{
    /// <summary>
    /// Provides <tr> opening tag generation for table component
    /// </summary>
    public class TableRowComponent
    {
        #region Properties

        /// <summary>
        /// Inline CSS style for row tag
        /// </summary>
        public string style = null;

        /// <summary>
        /// CSS class for row tag
        /// </summary>
        public string className = null;

        /// <summary>
        /// "align" attribute for row tag
        /// </summary>
        public string align = null;

        /// <summary>
        /// "valign" attribute for row tag
        /// </summary>
        public string valign = null;

        #endregion Properties

        /// <summary>
        /// Generates <tr> opening tag
        /// </summary>
        /// <returns>A string representation of table row in HTML</returns>
        public override string ToString()
        {
            // Builds only the opening tag; each attribute appears only when it is not null, and
            // backticks are left for the caller to turn into quotes, so values are escaped first.
            StringBuilder res = new StringBuilder();
            res.Append("<tr");

            if (align != null) res.AppendFormat(" align=`{0}`", EscapeAttr(align));
            if (valign != null) res.AppendFormat(" valign=`{0}`", EscapeAttr(valign));
            if (style != null) res.AppendFormat(" style=`{0}`", EscapeAttr(style));
            if (className != null) res.AppendFormat(" class=`{0}`", EscapeAttr(className));

            res.Append(">");
            return res.ToString();
        }

        private static string EscapeAttr(string value)
        {
            return SecurityElement.Escape(value).Replace("`", "&#96;");
        }
    }
}

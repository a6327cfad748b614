/*
 * Supplies per-language data for a character pad: a relative GIF path, the list of supported
 * languages, and an HTML image map whose rectangles call script functions with HTML character
 * references. The three sources cover the same ten Language constants and must be kept in step,
 * because FillCharPadLanguageComboBox lists languages from GetLanguagesWithCharPad, while the
 * other two return null or an empty string for anything else. Map markup is written with backticks
 * in place of double quotes and converted once at the end. The combo box gets an unset entry
 * first, then one entry per supported language.
 */
using System;
using System.Windows.Forms;
using System.Text;

using DORDANOR.data;

namespace DORDANOR.visualize.helpers {
  public static class CharPad {
    /// <summary>
    /// Maps a Language constant to a relative image path; the paths share a prefix and differ only
    /// in a three-letter suffix. Languages without a pad fall to the default and yield null, so
    /// callers must check before loading.
    /// </summary>
    public static string GetMapFileName(int lang) {
      switch (lang) {
        case Language.English:
          return "gadgets/kbrd/misc_kbrd_eng.gif";
        case Language.French:
          return "gadgets/kbrd/misc_kbrd_fre.gif";
        case Language.German:
          return "gadgets/kbrd/misc_kbrd_ger.gif";
        case Language.Italian:
          return "gadgets/kbrd/misc_kbrd_ita.gif";
        case Language.Polish:
          return "gadgets/kbrd/misc_kbrd_pol.gif";
        case Language.Spanish:
          return "gadgets/kbrd/misc_kbrd_spa.gif";
        case Language.Russian:
          return "gadgets/kbrd/misc_kbrd_rus.gif";
        case Language.Danish:
          return "gadgets/kbrd/misc_kbrd_dan.gif";
        case Language.Norwegian:
          return "gadgets/kbrd/misc_kbrd_nor.gif";
        case Language.Swedish:
          return "gadgets/kbrd/misc_kbrd_swe.gif";
        default:
          return null;
      }
    }

    /// <summary>
    /// Returns a new array on each call, in the same order as the switch cases; a combo box filled
    /// by FillCharPadLanguageComboBox shows these languages at indexes 1 through 10 in this order,
    /// because index 0 holds the unset entry.
    /// </summary>
    public static int[] GetLanguagesWithCharPad() {
      // This order fixes the combo-box positions; adding a language means adding a case to
      // GetMapFileName and GetAreaMap too, or it would appear in the list with no image path and
      // an empty map.
      return new int[] {
        Language.English,
        Language.French,
        Language.German,
        Language.Italian,
        Language.Polish,
        Language.Spanish,
        Language.Russian,
        Language.Danish,
        Language.Norwegian,
        Language.Swedish
      };
    }
  

    /// <summary>
    /// Builds the HTML map for one language: a header rectangle across the top that calls
    /// spMouseOut, then one cell per character on a 19-pixel pitch. A single click calls keyLC with
    /// the cell's character reference and a double click calls keyUC. Coordinates follow the HTML
    /// rect form left,top,right,bottom in pixels, and the map name is Language.ToString of the
    /// language.
    /// </summary>
    public static string GetAreaMap(int lang) {
      // Every case appends to this one builder; a language with no case leaves it empty, so the
      // method returns an empty string rather than null, unlike GetMapFileName.
      StringBuilder sb = new StringBuilder();
      switch(lang) {
        case Language.English:
          // Cell grid shared by every case: column n spans x 19n to 19n + 18 and row r spans y 14
          // + 19r to 32 + 19r, leaving a one-pixel gap between cells and the strip y 0..13 for the
          // header. Example: the second English cell, column 1 in row 0, gives 19,14,37,32. The
          // header's right edge matches the widest row, here 37 for two columns.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,37,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#233;')` onDblClick=`return keyUC('&#233;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#239;')` onDblClick=`return keyUC('&#239;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("</map>");
          break;
        case Language.French:
          // French uses five columns, so the header reaches x 94 (4 × 19 + 18) and rows begin at y
          // 14, 33 and 52; the last row stops after four cells, at 57..75.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,94,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#233;')` onDblClick=`return keyUC('&#233;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#232;')` onDblClick=`return keyUC('&#232;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#234;')` onDblClick=`return keyUC('&#234;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#235;')` onDblClick=`return keyUC('&#235;')` shape=`rect` coords=`57,14,75,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#224;')` onDblClick=`return keyUC('&#224;')` shape=`rect` coords=`76,14,94,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#226;')` onDblClick=`return keyUC('&#226;')` shape=`rect` coords= `0,33,18,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#251;')` onDblClick=`return keyUC('&#251;')` shape=`rect` coords=`19,33,37,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#249;')` onDblClick=`return keyUC('&#249;')` shape=`rect` coords=`38,33,56,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#252;')` onDblClick=`return keyUC('&#252;')` shape=`rect` coords=`57,33,75,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#238;')` onDblClick=`return keyUC('&#238;')` shape=`rect` coords=`76,33,94,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#239;')` onDblClick=`return keyUC('&#239;')` shape=`rect` coords= `0,52,18,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#231;')` onDblClick=`return keyUC('&#231;')` shape=`rect` coords=`19,52,37,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#339;')` onDblClick=`return keyUC('&#339;')` shape=`rect` coords=`38,52,56,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#244;')` onDblClick=`return keyUC('&#244;')` shape=`rect` coords=`57,52,75,70`>")
            .AppendLine("</map>");
          break;
        case Language.German:
          // German has three columns and two rows; the first cell of the second row has only
          // onClick, so double-clicking it calls no keyUC handler.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,56,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#228;')` onDblClick=`return keyUC('&#228;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#246;')` onDblClick=`return keyUC('&#246;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#252;')` onDblClick=`return keyUC('&#252;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#223;')` shape=`rect` coords=`0,33,18,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#233;')` onDblClick=`return keyUC('&#233;')` shape=`rect` coords=`19,33,37,51`>")
            .AppendLine("</map>");
          break;
        case Language.Italian:
          // Italian has three columns and three rows, the last row holding a single cell at
          // 0,52,18,70.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,56,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#224;')` onDblClick=`return keyUC('&#224;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#232;')` onDblClick=`return keyUC('&#232;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#233;')` onDblClick=`return keyUC('&#233;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#236;')` onDblClick=`return keyUC('&#236;')` shape=`rect` coords= `0,33,18,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#242;')` onDblClick=`return keyUC('&#242;')` shape=`rect` coords=`19,33,37,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#243;')` onDblClick=`return keyUC('&#243;')` shape=`rect` coords=`38,33,56,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#249;')` onDblClick=`return keyUC('&#249;')` shape=`rect` coords= `0,52,18,70`>")
            .AppendLine("</map>");
          break;
        case Language.Polish:
          // Polish fills a full three-by-three grid of nine cells, with the header to x 56.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,56,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#261;')` onDblClick=`return keyUC('&#261;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#263;')` onDblClick=`return keyUC('&#263;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#281;')` onDblClick=`return keyUC('&#281;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#322;')` onDblClick=`return keyUC('&#322;')` shape=`rect` coords= `0,33,18,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#324;')` onDblClick=`return keyUC('&#324;')` shape=`rect` coords=`19,33,37,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#243;')` onDblClick=`return keyUC('&#243;')` shape=`rect` coords=`38,33,56,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#347;')` onDblClick=`return keyUC('&#347;')` shape=`rect` coords= `0,52,18,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#378;')` onDblClick=`return keyUC('&#378;')` shape=`rect` coords=`19,52,37,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#380;')` onDblClick=`return keyUC('&#380;')` shape=`rect` coords=`38,52,56,70`>")
            .AppendLine("</map>");
          break;
        case Language.Spanish:
          // Spanish also has nine cells in three rows of three.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,56,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#225;')` onDblClick=`return keyUC('&#225;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#233;')` onDblClick=`return keyUC('&#233;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#237;')` onDblClick=`return keyUC('&#237;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#241;')` onDblClick=`return keyUC('&#241;')` shape=`rect` coords= `0,33,18,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#243;')` onDblClick=`return keyUC('&#243;')` shape=`rect` coords=`19,33,37,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#250;')` onDblClick=`return keyUC('&#250;')` shape=`rect` coords=`38,33,56,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#252;')` onDblClick=`return keyUC('&#252;')` shape=`rect` coords= `0,52,18,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#161;')` onDblClick=`return keyUC('&#161;')` shape=`rect` coords=`19,52,37,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#191;')` onDblClick=`return keyUC('&#191;')` shape=`rect` coords=`38,52,56,70`>")
            .AppendLine("</map>");
          break;
        case Language.Russian:
          // Russian calls keyLC2 and keyUC2 instead, and its double click passes a different
          // character reference from its single click. Seven columns put the widest cell at
          // 114..132 and the header edge at 133; five rows reach down to y 108, the last row
          // holding five cells, 33 in all.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,133,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1072;')` onDblClick=`return keyUC2('&#1040;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1073;')` onDblClick=`return keyUC2('&#1041;')` shape=`rect` coords= `19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1074;')` onDblClick=`return keyUC2('&#1042;')` shape=`rect` coords= `38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1075;')` onDblClick=`return keyUC2('&#1043;')` shape=`rect` coords= `57,14,75,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1076;')` onDblClick=`return keyUC2('&#1044;')` shape=`rect` coords= `76,14,94,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1077;')` onDblClick=`return keyUC2('&#1045;')` shape=`rect` coords= `95,14,113,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1105;')` onDblClick=`return keyUC2('&#1025;')` shape=`rect` coords= `114,14,132,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1078;')` onDblClick=`return keyUC2('&#1046;')` shape=`rect` coords= `0,33,18,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1079;')` onDblClick=`return keyUC2('&#1047;')` shape=`rect` coords= `19,33,37,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1080;')` onDblClick=`return keyUC2('&#1048;')` shape=`rect` coords= `38,33,56,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1081;')` onDblClick=`return keyUC2('&#1049;')` shape=`rect` coords= `57,33,75,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1082;')` onDblClick=`return keyUC2('&#1050;')` shape=`rect` coords= `76,33,94,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1083;')` onDblClick=`return keyUC2('&#1051;')` shape=`rect` coords= `95,33,113,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1084;')` onDblClick=`return keyUC2('&#1052;')` shape=`rect` coords= `114,33,132,51`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1085;')` onDblClick=`return keyUC2('&#1053;')` shape=`rect` coords= `0,52,18,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1086;')` onDblClick=`return keyUC2('&#1054;')` shape=`rect` coords= `19,52,37,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1087;')` onDblClick=`return keyUC2('&#1055;')` shape=`rect` coords= `38,52,56,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1088;')` onDblClick=`return keyUC2('&#1056;')` shape=`rect` coords= `57,52,75,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1089;')` onDblClick=`return keyUC2('&#1057;')` shape=`rect` coords= `76,52,94,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1090;')` onDblClick=`return keyUC2('&#1058;')` shape=`rect` coords= `95,52,113,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1091;')` onDblClick=`return keyUC2('&#1059;')` shape=`rect` coords= `114,52,132,70`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1092;')` onDblClick=`return keyUC2('&#1060;')` shape=`rect` coords= `0,71,18,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1093;')` onDblClick=`return keyUC2('&#1061;')` shape=`rect` coords= `19,71,37,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1094;')` onDblClick=`return keyUC2('&#1062;')` shape=`rect` coords= `38,71,56,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1095;')` onDblClick=`return keyUC2('&#1063;')` shape=`rect` coords= `57,71,75,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1096;')` onDblClick=`return keyUC2('&#1064;')` shape=`rect` coords= `76,71,94,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1097;')` onDblClick=`return keyUC2('&#1065;')` shape=`rect` coords= `95,71,113,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1098;')` onDblClick=`return keyUC2('&#1066;')` shape=`rect` coords= `114,71,132,89`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1099;')` onDblClick=`return keyUC2('&#1067;')` shape=`rect` coords= `0,90,18,108`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1100;')` onDblClick=`return keyUC2('&#1068;')` shape=`rect` coords= `19,90,37,108`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1101;')` onDblClick=`return keyUC2('&#1069;')` shape=`rect` coords= `38,90,56,108`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1102;')` onDblClick=`return keyUC2('&#1070;')` shape=`rect` coords= `57,90,75,108`>")
            .AppendLine("<area href=`#` onClick=`return keyLC2('&#1103;')` onDblClick=`return keyUC2('&#1071;')` shape=`rect` coords= `76,90,94,108`>")
            .AppendLine("</map>");
          break;
        case Language.Danish:
          // Danish has three cells in one row, and each passes a different reference to keyUC than
          // to keyLC.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,56,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#230;')` onDblClick=`return keyUC('&#198;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#248;')` onDblClick=`return keyUC('&#216;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#229;')` onDblClick=`return keyUC('&#197;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("</map>");
          break;
        case Language.Norwegian:
          // Norwegian repeats the three Danish cells and adds a fourth at 57..75 that passes the
          // same reference to both handlers, so the header widens to 75.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,75,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#230;')` onDblClick=`return keyUC('&#198;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#248;')` onDblClick=`return keyUC('&#216;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#229;')` onDblClick=`return keyUC('&#197;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#233;')` onDblClick=`return keyUC('&#233;')` shape=`rect` coords=`57,14,75,32`>")
            .AppendLine("</map>");
          break;
        case Language.Swedish:
          // Swedish has three cells in one row, each with distinct click and double-click
          // references.
          sb.AppendFormat("<map name=`{0}`>", Language.ToString(lang)).AppendLine()
            .AppendLine("<area href=`#` onClick=`spMouseOut();` shape=`rect` coords=`0,0,56,13`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#229;')` onDblClick=`return keyUC('&#197;')` shape=`rect` coords= `0,14,18,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#228;')` onDblClick=`return keyUC('&#196;')` shape=`rect` coords=`19,14,37,32`>")
            .AppendLine("<area href=`#` onClick=`return keyLC('&#246;')` onDblClick=`return keyUC('&#214;')` shape=`rect` coords=`38,14,56,32`>")
            .AppendLine("</map>");
          break;
      }
      // Converts every backtick to a double quote in one pass, which lets the literals above avoid
      // escaping quotes.
      sb.Replace("`", "\"");
      return sb.ToString();
    }

    /// <summary>
    /// Fills a combo box with an unset entry followed by the international name of each pad
    /// language; a null control is ignored.
    /// </summary>
    public static void FillCharPadLanguageComboBox(ComboBox ctrl) {
      if(ctrl == null) return;
      // BeginUpdate and EndUpdate keep the control from redrawing while it is cleared and
      // refilled.
      ctrl.BeginUpdate();
      ctrl.Items.Clear();
      // Index 0 holds the localized unset text from Txt.get, so a selected index i > 0 maps to
      // GetLanguagesWithCharPad()[i - 1].
      ctrl.Items.Add(Txt.get("global.unset"));
      foreach(int lang in GetLanguagesWithCharPad()) {
        // Items are display strings, not Language values, so turning a selection back into a
        // language has to go through its index.
        ctrl.Items.Add(Language.ToInternationalString(lang));
      }
      ctrl.EndUpdate();
    }
  }
}

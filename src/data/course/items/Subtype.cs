/*
 * Holds one subtype definition for course items: a numeric id, a base name, optional Polish,
 * German, English and French names, an enabled flag and a SubtypeParts set. An instance is built
 * either directly or from the reader's current XML element, and save writes it back. Reading and
 * writing match, because save omits exactly what the reader treats as absent, such as enabled when
 * false. ToString picks the name to display from the user's interface language.
 */
using System;
using System.Xml;

namespace DORDANOR.data.course.items
{
	public class Subtype
	{
		public const int DEFAULT		= 0;
		public const int PREDEFINED		= 1000;
		public const int EXERCISE_GROUP	= 1000;


		public int id;
		public string name;
		public string name_pl;
		public string name_de;
		public string name_en;
		public string name_fr;
    public bool enabled;
    /// <summary>
    /// Both constructors create this with the subtype's id, so it is never null after construction,
    /// and save can read parts.Count without a check.
    /// </summary>
    public SubtypeParts parts;

		/// <summary>
		/// Builds a subtype in code. No parts are added here.
		/// </summary>
		public Subtype(int id, string name, bool enabled, string name_en, string name_pl, string name_de, string name_fr) 
		{
			this.id = id;
			this.name = name;
			this.name_en = name_en;
			this.name_pl = name_pl;
			this.name_de = name_de;
			this.name_fr = name_fr;
			this.enabled = enabled;
			this.parts = new SubtypeParts(this.id);
		}

		/// <summary>
		/// Reads the attributes of the reader's current element. The id is required, since
		/// XmlConvert.ToInt32 throws on a missing or non-numeric value. Name attributes are trimmed
		/// when present and stay null when absent, and enabled stays false unless the attribute is
		/// given.
		/// </summary>
		public Subtype(XmlReader reader) 
		{
			this.id = XmlConvert.ToInt32(reader.GetAttribute("id"));
			this.name = reader.GetAttribute("name");
			if (this.name != null) 
			{
				this.name = this.name.Trim();
			}
			this.name_pl = reader.GetAttribute("name_pl");
			if (this.name_pl != null) 
			{
				this.name_pl = this.name_pl.Trim();
			}
			this.name_de = reader.GetAttribute("name_de");
			if (this.name_de != null) 
			{
				this.name_de = this.name_de.Trim();
			}
			this.name_en = reader.GetAttribute("name_en");
			if (this.name_en != null) 
			{
				this.name_en = this.name_en.Trim();
			}
			this.name_fr = reader.GetAttribute("name_fr");
			if (this.name_fr != null) 
			{
				this.name_fr = this.name_fr.Trim();
			}

			string value = reader.GetAttribute("enabled");
			if (value != null) 
			{
				this.enabled = XmlConvert.ToBoolean(value);
			}
			
      // When the element has children, the reader advances to the first subtype-parts descendant,
      // so the caller finds it positioned inside the element rather than on its start tag. Each
      // flag attribute present there adds one part with its boolean value, absent flags add
      // nothing, and a non-boolean value makes XmlConvert.ToBoolean throw.
      this.parts = new SubtypeParts(this.id);
      if (!reader.IsEmptyElement) 
      {
        if (reader.ReadToDescendant("subtype-parts")) 
        {
          value = reader.GetAttribute("keyword");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.KEYWORD, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("part_of_speech");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.PART_OF_SPEECH, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("translations_default");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.TRANSLATIONS_DEFAULT, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("translations_onmouseover");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.TRANSLATIONS_ONMOUSEOVER, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("definition_text");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.DEFINITION_TEXT, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("definition_example");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.DEFINITION_EXAMPLE, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("additional_examples");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.ADDITIONAL_EXAMPLES, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("extras");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.EXTRAS, XmlConvert.ToBoolean(value));
          }
          value = reader.GetAttribute("gfx");
          if (value != null) 
          {
            this.parts.AddPart(SubtypePart.TYPE.GFX, XmlConvert.ToBoolean(value));
          }
        }
      }
    }

		/// <summary>
		/// Writes the subtype as a define-subtype element. Optional names are written only when
		/// non-null, and enabled only when true, which matches the reader's default of false.
		/// </summary>
		public void save(System.Xml.XmlTextWriter xml) 
		{
			xml.WriteStartElement("define-subtype");
			xml.WriteAttributeString("id", XmlConvert.ToString(id));
      xml.WriteAttributeString("name", name);
			if (this.name_pl != null) 
			{
				xml.WriteAttributeString("name_pl", name_pl);
			}
			if (this.name_de != null) 
			{
				xml.WriteAttributeString("name_de", name_de);
			}
			if (this.name_en != null) 
			{
				xml.WriteAttributeString("name_en", name_en);
			}
			if (this.name_fr != null) 
			{
				xml.WriteAttributeString("name_fr", name_fr);
			}

			if (this.enabled) 
			{
				xml.WriteAttributeString("enabled", XmlConvert.ToString(enabled));
			}

			// Parts become attributes of a single subtype-parts child, each named by the part's
			// ToString. Reading them back needs those names to equal the attribute names the
			// constructor looks for, such as keyword or gfx.
			if (this.parts.Count > 0) 
			{
				xml.WriteStartElement("subtype-parts");
				foreach (SubtypePart part in this.parts) 
				{
          xml.WriteAttributeString(part.ToString(), XmlConvert.ToString(part.Enabled));
				}
				xml.WriteEndElement();
			}

			xml.WriteEndElement();
		}


		/// <summary>
		/// Returns the name for the current interface language, falling back to the base name when
		/// the localized name is null or empty. Any language other than Polish, German or French
		/// uses name_en. For example, with the UI in German and name_de empty, the result is name.
		/// </summary>
		public override string ToString() 
		{
			string result = name;
			switch(DORDANOR.data.registry.Reg.personal.uiLang) 
			{
				case Language.Polish:
                    if (!string.IsNullOrEmpty(this.name_pl))
                    {
						result = this.name_pl;
					}
					break;
				case Language.German:
                    if (!string.IsNullOrEmpty(this.name_de))
                    {
                        result = this.name_de;
                    }
					break;
				case Language.French:
                    if (!string.IsNullOrEmpty(this.name_fr))
                    {
                        result = this.name_fr;
                    }
					break;
				default:
                    if (!string.IsNullOrEmpty(this.name_en))
                    {
                        result = this.name_en;
                    }
					break;
			}
			return result;
		}
	}
}

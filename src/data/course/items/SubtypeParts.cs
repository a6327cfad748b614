using System.Collections.Generic;

namespace DORDANOR.data.course.items
{
	/// <summary>
	/// Which parts of a vocabulary page an exercise subtype shows.
	/// </summary>
	public class SubtypePart
	{
		public enum TYPE
		{
			KEYWORD,
			PART_OF_SPEECH,
			TRANSLATIONS_DEFAULT,
			TRANSLATIONS_ONMOUSEOVER,
			DEFINITION_TEXT,
			DEFINITION_EXAMPLE,
			ADDITIONAL_EXAMPLES,
			EXTRAS,
			GFX
		}

		public TYPE Type;
		public bool Enabled;

		public SubtypePart(TYPE type, bool enabled)
		{
			Type = type;
			Enabled = enabled;
		}

		/// <summary>
		/// The lower-case name of the part: the attribute name in course.xml and the name kept in
		/// the learning database.
		/// </summary>
		public override string ToString()
		{
			return Type.ToString().ToLower();
		}
	}

	public class SubtypeParts : List<SubtypePart>
	{
		public readonly int subtypeId;

		public SubtypeParts(int subtypeId)
		{
			this.subtypeId = subtypeId;
		}

		/// <summary>
		/// A part given again takes the new setting.
		/// </summary>
		public void AddPart(SubtypePart.TYPE type, bool enabled)
		{
			SubtypePart part = GetPart(type);
			if (part != null)
			{
				part.Enabled = enabled;
			}
			else
			{
				Add(new SubtypePart(type, enabled));
			}
		}

		public SubtypePart GetPart(SubtypePart.TYPE type)
		{
			return Find(p => p.Type == type);
		}

		/// <summary>
		/// Default parts for a course level from 1 (beginners: pictures and translations shown)
		/// to 4 (advanced: definitions and examples, translations only on demand).
		/// </summary>
		public void SetDefaultForLevel(int level)
		{
			Clear();
			AddPart(SubtypePart.TYPE.KEYWORD, true);
			AddPart(SubtypePart.TYPE.PART_OF_SPEECH, true);
			AddPart(SubtypePart.TYPE.GFX, level <= 2);
			AddPart(SubtypePart.TYPE.TRANSLATIONS_DEFAULT, level <= 2);
			AddPart(SubtypePart.TYPE.TRANSLATIONS_ONMOUSEOVER, level > 2);
			AddPart(SubtypePart.TYPE.DEFINITION_TEXT, level > 1);
			AddPart(SubtypePart.TYPE.DEFINITION_EXAMPLE, level > 1);
			AddPart(SubtypePart.TYPE.ADDITIONAL_EXAMPLES, level > 2);
			AddPart(SubtypePart.TYPE.EXTRAS, level > 3);
		}
	}
}

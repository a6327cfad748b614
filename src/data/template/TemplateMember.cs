/*
 * Describes one template layout for a given size: its dimensions, its background, its question and
 * answer fonts, and up to eleven areas stored in a slot array indexed by AREATYPE. Typed accessors
 * read those slots, and setArea and clearArea write them. The change flag combines this object's
 * own flag with those of its background, areas and fonts. A new member starts with only a primary
 * area sized from the resolution and ends with all flags cleared, while the copy constructor
 * clones each part from a prototype and the class also serves as the comparer that orders its
 * areas by z-index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORDANOR.data.template;
using DORDANOR.data.template.pieces;
using DORDANOR.visualize.helpers;
using DORDANOR.data.template.areas;

namespace DORDANOR.data.template
{
	public class TemplateMember : IComparer<TemplateArea>
	{
		/// <summary>
		/// Public, and no setter here changes it; the first constructor sets it false and the copy
		/// constructor copies the prototype's value.
		/// </summary>
		public bool defined;
		bool _changed = false;
		int _width;
		int _height;
		TemplateBackground _background = null;
		/// <summary>
		/// One slot per area type; the index is the integer value of AREATYPE, and empty slots stay
		/// null.
		/// </summary>
		TemplateArea[] _area = new TemplateArea[11];

		TemplateFont _fontQuestion = null;
		TemplateFont _fontAnswer = null;
		TemplateFamily _family;

		public bool changed
		{
			// Reports true if this member or any non-null background, area or font has its own
			// flag set.
			get
			{
				bool b = _changed;
				if (_background != null && _background.changed)
					b = true;
				for (int i = 0; i < 11; i++)
				{
					if (_area[i] != null && _area[i].changed)
						b = true;
				}
				if (_fontQuestion != null && _fontQuestion.changed)
					b = true;
				if (_fontAnswer != null && _fontAnswer.changed)
					b = true;	
				return b;
			}

			set
			{
				// Setting true marks only this member; setting false also clears the flags of
				// every non-null part, so the getter then returns false.
				_changed = value;
				if (value == false)
				{
					if (_background != null)
						_background.changed = false;
					for (int i = 0; i < 11; i++)
					{
						if (_area[i] != null)
							_area[i].changed = false;
					}
					if (_fontQuestion != null)
						_fontQuestion.changed = false;
					if (_fontAnswer != null)
						_fontAnswer.changed = false;
				}
			}
		}

		public int width { get { return _width; } set { _width = value; _changed = true; } }
		public int height { get { return _height; } set { _height = value; _changed = true; } }
		/// <summary>
		/// Subtracts the frame thickness from both sides, so width 800 with thickness 5 gives 790;
		/// it reads background, which must not be null.
		/// </summary>
		public int realWidth { get { if (background.frame == null) return _width; return _width - background.frame.thickness*2; } }
		public int realHeight { get { if (background.frame == null) return _height; return _height - background.frame.thickness * 2; } }
		
		
		public TemplateBackground background { get { return _background; } set { _background = value; _changed = true; } }

		/// <summary>
		/// The as casts give null when the slot is empty or holds another kind of area.
		/// </summary>
		public TemplateAreaText areaPrimary { get { return _area[(int)AREATYPE.PRIMARY] as TemplateAreaText; } }
		public TemplateAreaText areaSecondary { get { return _area[(int)AREATYPE.SECONDARY] as TemplateAreaText; } }
		public TemplateAreaText areaCommand { get { return _area[(int)AREATYPE.COMMAND] as TemplateAreaText; } }
		public TemplateAreaText areaTitle { get { return _area[(int)AREATYPE.TITLE] as TemplateAreaText; } }
		public TemplateAreaText areaLesson { get { return _area[(int)AREATYPE.LESSON] as TemplateAreaText; } }
		public TemplateAreaText areaChapter { get { return _area[(int)AREATYPE.CHAPTER] as TemplateAreaText; } }

		public TemplateAreaObject areaMediaQ { get { return _area[(int)AREATYPE.MEDIA_Q] as TemplateAreaObject; } }
		public TemplateAreaObject areaMediaA { get { return _area[(int)AREATYPE.MEDIA_A] as TemplateAreaObject; } }
		public TemplateAreaObject areaGfx1 { get { return _area[(int)AREATYPE.GFX1] as TemplateAreaObject; } }
		public TemplateAreaObject areaGfx2 { get { return _area[(int)AREATYPE.GFX2] as TemplateAreaObject; } }
		public TemplateAreaObject areaGfx3 { get { return _area[(int)AREATYPE.GFX3] as TemplateAreaObject; } }

		public TemplateFont fontQuestion { get { return _fontQuestion; } set { _fontQuestion = value; _changed = true; } }
		public TemplateFont fontAnswer { get { return _fontAnswer; } set { _fontAnswer = value; _changed = true; } }
		public TemplateFamily family { get { return _family; } set { _family = value; } }

		public TemplateMember(TemplateFamily family, RESOLUTION res)
		{
			defined = false;
			background = new TemplateBackground();
			// Width and height are set before the primary area is sized from them: at 800 x 600 it
			// sits at offset 10,10 from the top-left corner and measures 760 x 550.
			setArea(TemplateArea.create(AREATYPE.PRIMARY));
			width = Resolutions.getWidth(res);
			height = Resolutions.getHeight(res);
			areaPrimary.location.offsetX = 10;
			areaPrimary.location.offsetY = 10;
			areaPrimary.location.corner = TemplateLocation.CORNER.LEFT_TOP;
			areaPrimary.size.width = width-40;
			areaPrimary.size.height = height-50;

			fontQuestion = new TemplateFont();
			fontAnswer = new TemplateFont();
			_family = family;
			// The setters above marked everything as changed; clearing the flag here makes a new
			// member start unchanged.
			changed = false;
		}

		public TemplateMember(TemplateMember prototype)
		{
			// Fields are written directly rather than through the setters, so this member's own
			// change flag is not set.
			_width = prototype.width;
			_height = prototype.height;
			defined = prototype.defined;
			if (prototype.background != null)
				_background = new TemplateBackground(prototype.background);
			if (prototype.areaPrimary != null)
				_area[(int)AREATYPE.PRIMARY] = TemplateArea.clone(prototype.areaPrimary);
			if (prototype.areaSecondary != null)
				_area[(int)AREATYPE.SECONDARY] = TemplateArea.clone(prototype.areaSecondary);
			if (prototype.areaCommand != null)
				_area[(int)AREATYPE.COMMAND] = TemplateArea.clone(prototype.areaCommand);
			if (prototype.areaTitle != null)
				_area[(int)AREATYPE.TITLE] = TemplateArea.clone(prototype.areaTitle);
			if (prototype.areaLesson != null)
				_area[(int)AREATYPE.LESSON] = TemplateArea.clone(prototype.areaLesson);
			if (prototype.areaChapter != null)
				_area[(int)AREATYPE.CHAPTER] = TemplateArea.clone(prototype.areaChapter);

			if (prototype.areaMediaQ != null)
				_area[(int)AREATYPE.MEDIA_Q] = TemplateArea.clone(prototype.areaMediaQ);
			if (prototype.areaMediaA != null)
				_area[(int)AREATYPE.MEDIA_A] = TemplateArea.clone(prototype.areaMediaA);
			if (prototype.areaGfx1 != null)
				_area[(int)AREATYPE.GFX1] = TemplateArea.clone(prototype.areaGfx1);
			if (prototype.areaGfx2 != null)
				_area[(int)AREATYPE.GFX2] = TemplateArea.clone(prototype.areaGfx2);
			if (prototype.areaGfx3 != null)
				_area[(int)AREATYPE.GFX3] = TemplateArea.clone(prototype.areaGfx3);

			if (prototype.fontQuestion != null)
				_fontQuestion = new TemplateFont(prototype.fontQuestion);
			if (prototype.fontAnswer != null)
				_fontAnswer = new TemplateFont(prototype.fontAnswer);

			// The family is shared with the prototype, not copied.
			_family = prototype.family;
		}

		/// <summary>
		/// Assumes the background, the primary area and both fonts exist, as the first constructor
		/// creates them.
		/// </summary>
		public void init()
		{
			background.color = new HtmlColor("#FFFFFF");

			areaPrimary.margins.left = 10;
			areaPrimary.margins.right = 10;
			areaPrimary.margins.top = 10;
			areaPrimary.margins.bottom = 10;

			fontQuestion.init();
			fontQuestion.color = new HtmlColor("#000260");
			fontAnswer.init();
			fontAnswer.color = new HtmlColor("#7E859C");
		}

		public TemplateArea getArea(AREATYPE type)
		{
			// An AREATYPE value outside the eleven slots gives null instead of throwing.
			try						{	return _area[(int)type];	}
			catch(IndexOutOfRangeException)
			{	return null;	}
		}

		public void setArea(TemplateArea area)
		{
			try
			{
				// The slot comes from the area's own type and replaces any area already there; a
				// type outside the array is ignored, but a null area throws
				// NullReferenceException, which is not caught.
				_area[(int)area.type] = area;
				_changed = true;
			}
			catch (IndexOutOfRangeException) { }
		}

		public void clearArea(AREATYPE type)
		{
			try
			{
				_area[(int)type] = null;
				_changed = true;
			}
			catch (IndexOutOfRangeException) { }
		}

		public bool existsArea(AREATYPE type)
		{
			// BGND has no slot and reports false, while QUESTION and ANSWER share the primary
			// area's slot; other types are indexed without a range check.
			if (type == AREATYPE.BGND)
				return false;
			if (type == AREATYPE.QUESTION || type == AREATYPE.ANSWER)
				type = AREATYPE.PRIMARY;
			return _area[(int)type] != null;
		}


		public List<TemplateArea> listAreasByIndex()
		{
			List<TemplateArea> res = new List<TemplateArea>();
			for (int i = 0; i < _area.Length; i++)
				if (_area[i] != null)
					res.Add(_area[i]);
			// The result is ordered by zIndex, lowest first, through this class's Compare;
			// List.Sort is not stable, so areas with equal zIndex may come in any order.
			res.Sort(this);
			return res;
		}

		int IComparer<TemplateArea>.Compare(TemplateArea x, TemplateArea y)
		{
			// Nulls sort first, although listAreasByIndex never passes any.
			if (x == null)
				return -1;
			if (y == null)
				return 1;
			return x.zIndex.CompareTo(y.zIndex);
		}

		public override string ToString()
		{
			// A zero dimension gives null; otherwise the result reads, for example, "800 x 600".
			if (width == 0 || height == 0)
				return null;
			return width + " x " + height;
		}
	}
}

/*
 * Base class for one rectangular area of a template layout. It holds the area's geometry and style
 * pieces (location, size, frame, color, alpha, margins, shadow and a subclass-supplied font) and
 * sums up their change flags. `create` and `clone` pick the concrete subclass by area type or XML
 * tag name, and `getXmlName` maps the type back to its tag. `load` and `save` handle the XML
 * attributes. `renderCommonStyle` emits the shared CSS and leaves the computed box in protected
 * fields that subclasses read after calling it.
 */
using System;
using System.Text;
using System.Xml;

using DORDANOR.data.template.pieces;
using DORDANOR.visualize.interfaces;

using DORDANOR.data.registry;
using DORDANOR.visualize;

namespace DORDANOR.data.template.areas {
	/* TemplateArea: Beschreibt den Aufbau eines Layout-Teils in XML
	 */

	public abstract class
	TemplateArea {
		/// <summary>
		/// Written by `renderCommonStyle` on each render; subclasses read `l` and `t` only after
		/// that call.
		/// </summary>
		protected int l, t, w, h, w2, h2;	// area rendering temp
		
		protected Boolean _changed;			// changeable values
		
		protected string _name;				// attribute name
		protected int    _zIndex;			// attribute z-index
		
		private TemplateLocation _location;	// element location
		protected TemplateSize _size;		// element size
		protected TemplateFrame _frame;		// element frame
		protected int _alpha;				// element alpha

		private HtmlColor _color;			// element color
		protected TemplateMargins _margins;	// element margins (padding-*)
		private TemplateShadow _shadow;		// element shadow

		private AREATYPE _type;				// type of area, read-only


		//// abstract ////

		public abstract TemplateFont font { get; set; }

		public abstract void renderStyle(StringBuilder buf, ITemplateHost host);
		public abstract void renderDiv(StringBuilder buf, ITemplateHost host, string content);

		//// changes ////

		public Boolean
		changed { get {
			// True when the area's own flag or any non-null piece reports a change.
			Boolean ch = _changed;

			if (location != null && location.changed) ch = true;
			if (size != null && size.changed) ch = true;
			if (shadow != null && shadow.changed) ch = true;
			if (frame != null && frame.changed) ch = true;
			if (margins != null && margins.changed) ch = true;
			if (font != null && font.changed) ch = true;

			return ch;
		} set {
			_changed = value;

			// Setting false also clears every piece's flag; setting true marks only the area
			// itself.
			if (value == false) {
				if (location != null) location.changed = false;
				if (size != null) size.changed = false;
				if (shadow != null) shadow.changed = false;
				if (frame != null) frame.changed = false;
				if (margins != null) margins.changed = false;
				if (font != null) font.changed = false;
			}
		}}

		//// properties ////

		public String name {
			get { return _name; }
			set { _name = value; _changed = true; }
		}

		public int zIndex {
			get { return _zIndex; }
			// Clamped to 0..100, so 150 becomes 100. Rendering multiplies by 10 to leave room for
			// a companion div at one step below.
			set { if(value > 100) {_zIndex = 100;}
			      else if (value < 0) {_zIndex = 0;}
			      else {_zIndex = value;} _changed = true; }
		}

		public TemplateLocation location {
			get { return _location; }
			set { _location = value; _changed = true; }
		}

		public virtual TemplateSize size {
			get { return _size; }
			set { _size = value; _changed = true; }
		}

		public TemplateFrame frame {
			get { return _frame; }
			set { _frame = value; _changed = true; }
		}

		public int alpha {
			get { return _alpha; }
			// Clamped to 0..100; 100 means opaque and is the constructor default.
			set { if(value > 100) {_alpha = 100;}
			      else if (value < 0) {_alpha = 0;}
			      else {_alpha = value;} _changed = true; }
		}

		public HtmlColor color {
			get { return _color; }
			set { _color = value; _changed = true; }
		}

		public TemplateMargins margins {
			get { return _margins; }
			set { _margins = value; _changed = true; }
		}

		public TemplateShadow shadow {
			get { return _shadow; }
			set { _shadow = value; _changed = true; }
		}

		public AREATYPE type { get { return _type; }}

		//// pseudo properties ////

		public int realWidth { get {
			// Inner size once the frame is taken off both sides: width 200 with thickness 3 gives
			// 194.
			if (frame==null) return _size.width;
			else return _size.width - frame.thickness * 2;
		}}

		public int realHeight { get {
			if (frame==null) return _size.height;
			else return _size.height - frame.thickness * 2;
		}}

		//// constructor ////

		protected TemplateArea(AREATYPE t) {
			this._type = t;

			// Frame, color and shadow stay null until set, so every use of them checks for null
			// first.
			this._zIndex = 1;

			this._location = new TemplateLocation();
			this._size = new TemplateSize();

			this._alpha = 100;

			this._margins = new TemplateMargins();

			this._name = null;
		}

		public static TemplateArea
		clone(TemplateArea prototype) {
			TemplateArea area = create(prototype.type);

			// The setters mark the copy as changed; the `changed = false` at the end clears that
			// and all piece flags, so a fresh clone counts as unchanged.
			area.name = prototype.name;
			area.zIndex = prototype.zIndex;
			area.alpha = prototype.alpha;

			if (prototype.location != null)
				area.location = new TemplateLocation(prototype.location);

			if (prototype.size != null)
				area.size = new TemplateSize(prototype.size);

			if (prototype.frame != null)
				area.frame = new TemplateFrame(prototype.frame);

			if (prototype.color != null)
				area.color = new HtmlColor(prototype.color);

			if (prototype.shadow != null)
				area.shadow = new TemplateShadow(prototype.shadow);

			if (prototype.margins != null)
				area.margins = new TemplateMargins(prototype.margins);

			// Subclasses whose font setter ignores the value end up without a font.
			if (prototype.font != null)
				area.font = new TemplateFont(prototype.font);

			area.changed = false;
			return area;
		}

		//// Factory ////

		public static TemplateArea
		create(AREATYPE type) {
			TemplateArea area;

			// The six listed types become text areas, and every other type becomes an object area.
			switch (type) {
				case AREATYPE.PRIMARY:
				case AREATYPE.SECONDARY:
				case AREATYPE.COMMAND:
				case AREATYPE.TITLE:
				case AREATYPE.LESSON:
				case AREATYPE.CHAPTER:
					area = new TemplateAreaText(type); break;
				default:
					area = new TemplateAreaObject(type); break;
			}

			return area;
		}

		public static TemplateArea
		create(string tagName) {
			// The reverse of `getXmlName`; an unknown tag returns null.
			switch (tagName) {
				case "primary":
					return create(AREATYPE.PRIMARY);
				case "secondary":
					return create(AREATYPE.SECONDARY);
				case "command":
					return create(AREATYPE.COMMAND);
				case "title":
					return create(AREATYPE.TITLE);
				case "chapter":
					return create(AREATYPE.CHAPTER);
				case "lesson":
					return create(AREATYPE.LESSON);
				case "media-question":
					return create(AREATYPE.MEDIA_Q);
				case "media-answer":
					return create(AREATYPE.MEDIA_A);
				case "gfx-1":
					return create(AREATYPE.GFX1);
				case "gfx-2":
					return create(AREATYPE.GFX2);
				case "gfx-3":
					return create(AREATYPE.GFX3);

				default: return null;
			}
		}

		//// Formate ////

		///// Load /////

		public void
		load(XmlReader reader) {
			// Reads only name, color, alpha and z-index. The name bypasses its setter and is not
			// marked as changed, but the other three go through setters, which clamp the values
			// and set `_changed`.
			_name = reader.GetAttribute("name");

			String s = reader.GetAttribute("color");
			if (s != null) {
				this.color = new HtmlColor(s);
			}

			s = reader.GetAttribute("alpha");
			if (s != null) {
				// XmlConvert throws on text that is not a valid Int16.
				this.alpha = XmlConvert.ToInt16(s);
			}

			s = reader.GetAttribute("z-index");
			if (s != null) {
				this.zIndex = XmlConvert.ToInt16(s);
			}
		}

		///// Save /////

		public void
		save(XmlTextWriter xml) {
			xml.WriteStartElement(getXmlName());

			if (this.name != null)
				xml.WriteAttributeString("name", this._name);

			if (this.color != null)
				this.color.save(xml);

			// Alpha is written only below 100, which matches the default of 100 set in the
			// constructor.
			if (this.alpha<100)
				xml.WriteAttributeString("alpha",
					XmlConvert.ToString(this.alpha));

			xml.WriteAttributeString("z-index",
				XmlConvert.ToString(this.zIndex));

			saveAddons(xml);

			xml.WriteEndElement();
		}

		protected virtual void
		saveAddons(XmlTextWriter xml) {
			// Location is saved without a null check, so it must be set, which the constructor
			// ensures.
			location.save(xml, size);
			if (margins!=null)
				margins.save(xml);
			if (frame!=null)
				frame.save(xml);
			if (shadow!=null)
				shadow.save(xml);
			// Only the types accepted by `hasFont` write their font.
			if (font!=null && this.hasFont())
				font.save(xml, "text");
		}

		/// basic rendering routines ////

		protected void
		renderCommonStyle(StringBuilder buf, ITemplateHost host, string id) {
			// The area counts as selected only when the host is in edit mode and this area's type
			// is the selected area.
			Boolean selected = host.mode==Visualizer.MODE.EDIT
								&& host.selectedArea == this.type;

			// Appends property lines to a block the caller has already opened with a selector and
			// "{", and closes it with "}".
			buf.Append("  position: absolute;");

			// Offsets are measured from the chosen corner. For RIGHT_TOP with template width 800,
			// offsetX 20 and realWidth 194, left = 800 - 20 - 194 = 586.
			switch (location.corner) {
				default:
					l = location.offsetX;
					t = location.offsetY;
					break;

				case TemplateLocation.CORNER.RIGHT_TOP:
					l = host.tmpl.width - location.offsetX - realWidth;
					t = location.offsetY;
					break;
				case TemplateLocation.CORNER.LEFT_BOTTOM:
					l = location.offsetX;
					t = host.tmpl.height - location.offsetY - realHeight;
					break;
				case TemplateLocation.CORNER.RIGHT_BOTTOM:
					l = host.tmpl.width - location.offsetX - realWidth;
					t = host.tmpl.height - location.offsetY - realHeight;
					break;
			}

			if (l > host.tmpl.width) l = host.tmpl.width;
			buf.AppendFormat("  left: {0}px;", l);

			w = realWidth;
			// Cut to the space left inside the template, so the area never runs past its right
			// edge.
			if (w > host.tmpl.width - l) w = host.tmpl.width - l;

			w2 = w;
			// Padding is emitted separately below, so it is taken off the CSS width: 194 with
			// margins 5 and 5 gives 184.
			if (margins != null) w2 -= margins.left + margins.right;
			buf.AppendFormat("  width: {0}px;", w2);

			if (t > host.tmpl.height) t = host.tmpl.height;
			buf.AppendFormat("  top: {0}px;", t);

			h = realHeight;
			if (h > host.tmpl.height - t) h = host.tmpl.height - t;

			h2 = h;
			if (margins != null) h2 -= margins.top + margins.bottom;
			buf.AppendFormat("  height: {0}px;", h2);

			if (frame != null) {
				buf.AppendFormat("border: {0};", frame.ToString());
			}

			// A selected area gets z-index 1000 further down instead of its own value.
			if (!selected) {
				buf.AppendFormat("  z-index: {0};", zIndex * 10);
			}

			if (margins != null) {
				buf.AppendFormat("  padding-left: {0}px;", margins.left);
				buf.AppendFormat("  padding-right: {0}px;", margins.right);
				buf.AppendFormat("  padding-top: {0}px;", margins.top);
				buf.AppendFormat("  padding-bottom: {0}px;", margins.bottom);
			}

			if (selected) {
				buf.AppendFormat("  background-color: {0};", "#FFC0C0");
				buf.Append("  z-index: 1000;");
			} else if (color != null && alpha >= 100) {
				buf.AppendFormat("  background-color: {0};", color.ToString());
			}

			if (type != AREATYPE.PRIMARY && type != AREATYPE.SECONDARY
					&& font != null) {
				buf.AppendFormat("  text-align: {0};", font.getAlign());
				font.renderStyle(buf);
			}

			// With no color, the opacity applies to the whole element. Alpha 75 gives "0.75". Any
			// opacity rule sets `host.noTransitions`.
			if (alpha < 100 && color == null) {
				buf.AppendFormat("  filter: progid:DXImageTransform.Microsoft." +
					"Alpha(opacity={0});", alpha);
				buf.AppendFormat("  opacity: {0}.{1};",
					alpha / 100, alpha % 100);

				host.noTransitions = true;
			}

			buf.AppendLine().AppendLine("}");

			// A translucent color takes precedence over a shadow, since only one `_2` block is
			// written, sized from `size` rather than the clamped box. It sits one z step below the
			// area.
			if (alpha < 100 && color != null && !selected) {
				buf.AppendFormat("div.{0}_2 ", id).AppendLine()
					.AppendLine("{");
				buf.Append("  position: absolute;");
				buf.AppendFormat("  left: {0}px;", l);
				buf.AppendFormat("  width: {0}px;", size.width);
				buf.AppendFormat("  top: {0}px;", t);
				buf.AppendFormat("  height: {0}px;", size.height);
				buf.AppendFormat("  filter: progid:DXImageTransform.Microsoft." +
					"Alpha(opacity={0});", alpha);
				buf.AppendFormat("  opacity: {0}.{1};",
					alpha / 100, alpha % 100);

				host.noTransitions = true;

				buf.AppendFormat("  background-color: {0};", color);
				if (selected) {
					buf.Append("  z-index: 999;");
				} else {
					buf.AppendFormat("  z-index: {0};", zIndex*10-1);
				}
				buf.AppendLine().AppendLine("}");

			} else if (shadow != null && !selected) {
				buf.AppendFormat("div.{0}_2 ", id).AppendLine()
					.AppendLine("{");
				buf.Append("  position: absolute;");
				buf.AppendFormat("  left: {0}px;", l + shadow.depth);
				buf.AppendFormat("  width: {0}px;", size.width + shadow.resize);
				buf.AppendFormat("  top: {0}px;", t + shadow.depth);
				buf.AppendFormat("  height: {0}px;", size.height + shadow.resize);
				buf.AppendFormat("  filter: progid:DXImageTransform.Microsoft." +
					"Alpha(opacity={0});", shadow.blend);
				buf.AppendFormat("  opacity: {0}.{1};", shadow.blend / 100,
					shadow.blend % 100);

				host.noTransitions = true;

				buf.Append("  background-color: #000000;");
				if (selected) {
					buf.Append("  z-index: 999;");
				} else {
					buf.AppendFormat("  z-index: {0};", zIndex*10-1);
				}
				buf.AppendLine().AppendLine("}");
			}
		}

		public void
		init() {
			if (this.size!=null) this.size.init();
			if (this.location!=null) this.location.init();
			if (this.font!=null) this.font.init();
		}

		public Boolean
		hasFont() {
			// Only these four types keep a font in saved XML.
			switch (type) {
				case AREATYPE.COMMAND:
				case AREATYPE.TITLE:
				case AREATYPE.LESSON:
				case AREATYPE.CHAPTER:
					return true;
				default:
					return false;
			}
		}

		//// ToString ////

		public override string
		ToString() {
			StringBuilder builder = new StringBuilder();

			builder.AppendFormat("{0} '{1}' - ", type, name);
			builder.AppendFormat("z-index={0}, ", zIndex);
			builder.AppendFormat("location=[{0}], ", location);
			builder.AppendFormat("size=[{0}], ", size);
			builder.AppendFormat("frame=[{0}] ", frame);
			builder.AppendFormat("alpha={0}, ", alpha);
			builder.AppendFormat("color=[{0}], ", color);
			builder.AppendFormat("margins=[{0}], ", margins);
			builder.AppendFormat("shadow=[{0}], ", shadow);
			builder.AppendFormat("font=[{0}] ", font);

			return builder.ToString();
		}

		public string
		getXmlName() {
			switch (type) {
				case AREATYPE.PRIMARY:
					return "primary";
				case AREATYPE.SECONDARY:
					return "secondary";
				case AREATYPE.COMMAND:
					return "command";
				case AREATYPE.TITLE:
					return "title";
				case AREATYPE.CHAPTER:
					return "chapter";
				case AREATYPE.LESSON:
					return "lesson";
				case AREATYPE.MEDIA_Q:
					return "media-question";
				case AREATYPE.MEDIA_A:
					return "media-answer";
				case AREATYPE.GFX1:
					return "gfx-1";
				case AREATYPE.GFX2:
					return "gfx-2";
				case AREATYPE.GFX3:
					return "gfx-3";
				default:
					return null;
			}
		}
	}
}

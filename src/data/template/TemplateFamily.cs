using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.files.helpers;
using DORDANOR.data.template.areas;
using DORDANOR.data.template.pieces;
using DORDANOR.visualize.helpers;

using Size=System.Drawing.Size;

namespace DORDANOR.data.template
{
    /// <summary>
    /// Определение шаблонов Курса.
    /// Каждый пакет загружает свой шаблон из файла фиксированного имени.
    /// Все остальные файлы этот файл упоминает.
    /// </summary>
    public class TemplateFamily : IDisposable
    {
        /// <summary>
        /// Название загружаемого файла шаблона.
        /// </summary>
        public const string NAME = "template.xml";

        /// <summary>
        /// Ссылка на текущий пакет.
        /// </summary>
        private Storage storage;

        /// <summary>
        /// Перечень разрешений, для которых задан шаблон
        /// </summary>
        public Dictionary<RESOLUTION, TemplateMember> templates;

        #region Вспомогательные образцы изображений
        /// <summary>
        /// Изображение, формирующее рисунок элементу Курса GFX-1.
        /// </summary>
        private ItemImage _gfx1;

        /// <summary>
        /// Изображение, формирующее рисунок элементу Курса GFX-2.
        /// </summary>
        private ItemImage _gfx2;

        /// <summary>
        /// Изображение, формирующее рисунок элементу Курса GFX-3.
        /// </summary>
        private ItemImage _gfx3;
        #endregion

        /// <summary>
        /// Шаблон подвергался изменениям.
        /// </summary>
        protected bool _changed;

        /// <summary>
        /// Показывает, изменялось ли семейство шаблонов или любой из его шаблонов.
        /// </summary>
        public bool changed
        {
            get
            {
                bool changed = _changed;
                // True when the family itself or any member has changed.
                foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates) if (item.Value.changed) changed = true;
                return changed;
            }
            set
            {
                _changed = value;
                // Setting false also clears every member's flag; setting true marks only the
                // family.
                if (!value) foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates) item.Value.changed = false;
            }
        }

        #region инициализация из xml-файла и сохранение в свой файл
        /// <summary>
        /// Название шаблона
        /// </summary>
        private string _name;

        /// <summary>
        /// Название шаблона
        /// </summary>
        public string name
        {
            get { return _name; }
            set
            {
                _name = value;
                _changed = true;
            }
        }
        
        /// <summary>
        /// Статический идентификатор шаблона.
        /// 32-encoded GUID.
        /// </summary>
        private string _guid;

        /// <summary>
        /// Статический идентификатор шаблона.
        /// 32-encoded GUID.
        /// </summary>
        public string guid
        {
            get { return _guid; }
            set
            {
                _guid = value;
                _changed = true;
            }
        }

        /// <summary>
        /// Имя директории, в которой лежит шаблон
        /// </summary>
        private string _path;

        /// <summary>
        /// Имя директории, в которой лежит шаблон
        /// </summary>
        public string path
        {
            get { return _path; }
            set
            {
                _path = value;
                _changed = true;
            }
        }

        /// <summary>
        /// Название файла с заливкой.
        /// </summary>
        private string _fill;

        /// <summary>
        /// Название файла с заливкой.
        /// Сохраняется только имя файла, без пути.
        /// </summary>
        public string fill
        {
            get { return _fill; }
            set
            {
                // Only the file name is kept: "C:\img\blue.png" becomes "blue.png". listFiles
                // looks for it under "fills/".
                _fill = Path.GetFileName(value);
                _changed = true;
            }
        }

        /// <summary>
        /// Порядковый номер шаблона.
        /// </summary>
        private int _id;

        /// <summary>
        /// Порядковый номер шаблона, можно непосредственно задавать значение.
        /// Если id=0 - шаблон пустой.
        /// </summary>
        public int id
        {
            // 0 marks an empty family; it still names the directory "template00000".
            get { return _id; }
            set
            {
                _id = value;
                _changed = true;
            }
        }
        #endregion

        #region Выбранный в данный момент шаблон
        /// <summary>
        /// Разрешение, для которого сформирован выбранный шаблон.
        /// </summary>
        private RESOLUTION _selected;

        /// <summary>
        /// Разрешение, для которого сформирован выбранный шаблон.
        /// </summary>
        public RESOLUTION selected
        {
            get { return _selected; }
            // The selection is not saved and does not mark the family changed.
            set { _selected = value; }
        }
        #endregion

        /// <summary>
        /// Создает пустой шаблон.
        /// </summary>
        public TemplateFamily(Storage stor)
        {
            templates = new Dictionary<RESOLUTION, TemplateMember>();
            storage = stor;
            name = Txt.get("template.new");
            id = 0;
            _selected = RESOLUTION.RES_512;
            // The name and id setters above mark the family changed. Resetting the flag keeps a
            // new empty family from being saved by Dispose.
            changed = false;
        }

        /// <summary>
        /// Создает копию шаблона верхнего уровня.
        /// Копия указывает на тот же пакет, что и оригинал.
        /// </summary>
        public TemplateFamily(TemplateFamily prototype)
        {
            templates = new Dictionary<RESOLUTION, TemplateMember>();

            storage = prototype.storage;
            _selected = prototype._selected;
            changed = prototype.changed;

            // Members pass through the TemplateMember copy constructor.
            foreach (KeyValuePair<RESOLUTION, TemplateMember> item in prototype.templates) templates.Add(item.Key, new TemplateMember(item.Value));

            name = prototype.name;
            guid = prototype.guid;
            path = prototype.path;
            fill = prototype.fill;
            id = prototype.id;
            
            ItemImage image;
            // Each default image passes through the ItemImage copy constructor; setGfx marks the
            // family changed.
            image = prototype.getGfx(AREATYPE.GFX1); if (image != null) setGfx(AREATYPE.GFX1, new ItemImage(image));
            image = prototype.getGfx(AREATYPE.GFX2); if (image != null) setGfx(AREATYPE.GFX2, new ItemImage(image));
            image = prototype.getGfx(AREATYPE.GFX3); if (image != null) setGfx(AREATYPE.GFX3, new ItemImage(image));
        }

        /// <summary>
        /// Деструктор ничего не сохраняет; сохранение выполняет Dispose.
        /// </summary>
        ~TemplateFamily()
        {
            Dispose(false);
        }

        override public string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.AppendFormat("sel={0}, ", _selected);
            ret.AppendFormat("chgd={0}, ", changed);
            ret.Append("tmpl=[");
            // first turns true after the first key, so a comma goes before each later key.
            bool first = false;
            foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates)
            {
                if (first) ret.Append(", "); else first = true;
                ret.Append(item.Key);
            }
            ret.Append("]");
            return ret.ToString();
        }

        /// <summary>
        /// Находит директорию с шаблоном
        /// </summary>
        /// <returns>Имя директории: diectoryName</returns>
        private string getDirName()
        {
            // Five-digit zero padding: id 42 gives "template00042"; ids above 99999 get more
            // digits.
            return "template" + this.id.ToString("00000");
        }


        /// <summary>
        /// Получить id из имени файла шаблона.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int getIdFromFileName(string name)
        {
            // Expects a directory part of "template" plus digits, as built by getDirName. The
            // first 8 characters are the length of "template", so "template00042/template.xml"
            // gives "00042" and then 42. A name without such a directory throws from Substring or
            // int.Parse.
            name = Path.GetDirectoryName(name).Substring(8);
            return int.Parse(name);
        }


        /// <summary>
        /// Имя главного Xml файла данного семейства шаблонов.
        /// </summary>
        /// <returns></returns>
        public string getXmlPath()
        {
            // Package-relative path with a forward slash, e.g. "template00042/template.xml".
            return getDirName() + "/" + NAME;
        }


        /// <summary>
        /// Составляет список файлов для данного шаблона.
        /// </summary>
        /// <returns>Список файлов: relativePaths</returns>
        public string[] listFiles()
        {
            List<string> ret = new List<string>();
            ret.Add(getXmlPath());

            TemplateStyles styles = getStyles();
            // The style file is listed only when it exists.
            if (styles.exists) ret.Add(styles.path);

            if (fill != null) ret.Add("fills/" + fill);

            TemplateBackground background;
            foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates)
            {
                background = item.Value.background;
                // A background image shared by several resolutions is listed once for each
                // resolution.
                if (background != null && background.image != null) ret.Add(getDirName() + "/" + background.image.file);
            }
            return ret.ToArray();
        }


        /// <summary>
        /// Делает выбранным первый заданный шаблон.
        /// </summary>
        /// <returns>TemplateMember для текущего выбранного режима</returns>
        public TemplateMember selectFirstDefined()
        {
            // Order follows the enum declaration, and presence in templates is enough; the defined
            // flag is not checked. With nothing present, RES_512 is selected and getSelected
            // returns a new unstored member.
            foreach (RESOLUTION res in Enum.GetValues(typeof(RESOLUTION)))
            {
                if (isAvailable(res))
                {
                    selected = res;
                    return getSelected();
                }
            }
            selected = RESOLUTION.RES_512;
            return getSelected();
        }


        /// <summary>
        /// Проверяет, определен ли хоть один шаблон из перечня.
        /// </summary>
        /// <returns></returns>
        public bool isDefined()
        {
            bool ret = false;
            // An empty family returns false.
            foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates) if (item.Value.defined) ret = true;
            return ret;
        }

        /// <summary>
        /// Проверяет, заданы ли шаблоны для разрешений 512, 720 и 1024.
        /// </summary>
        /// <returns></returns>
        public bool isFullyDefined()
        {
            bool ret = true;
            // Only the presence of the keys is checked, not their defined flag. 640 and 800 are
            // not required.
            if (!templates.ContainsKey(RESOLUTION.RES_512)) ret = false;
            if (!templates.ContainsKey(RESOLUTION.RES_720)) ret = false;
            if (!templates.ContainsKey(RESOLUTION.RES_1024)) ret = false;
            return ret;
        }

        /// <summary>
        /// Делает выбранным наибольший шаблон, помещающийся в заданный размер.
        /// </summary>
        /// <param name="size">Размер экрана, для которого нужен подходящий шаблон.</param>
        /// <returns>TemplateMember для текущего выбранного режима</returns>
        public TemplateMember selectFit(Size size)
        {
            RESOLUTION resx = RESOLUTION.RES_512;
            int width = 0;

            // The starting point is RES_512 when present, otherwise the first resolution present
            // in enum order.
            if (!isAvailable(resx)) {
                selectFirstDefined();
                resx = this.selected;
            }

            // Picks the widest defined member that is strictly smaller than the screen in both
            // dimensions. For a 1024x768 screen and members 512x384, 720x540 and 1024x768, the
            // 1024 member fails the strict test and 720 is chosen. If nothing fits, the starting
            // resolution is kept. On equal widths the member enumerated first wins.
            foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates)
                if (item.Value.width < size.Width)
                    if (item.Value.height < size.Height)
                        if (item.Value.defined)
                            if (width < item.Value.width)
                            {
                                resx = item.Key;
                                width = item.Value.width;
                            }
            selected = resx;
            return this.getSelected();
        }


        /// <summary>
        /// Проверяет, есть ли шаблоны для заданного разрешения.
        /// </summary>
        /// <param name="res">Разрешение</param>
        /// <returns></returns>
        public bool isAvailable(RESOLUTION res)
        {
            return templates.ContainsKey(res);
        }

        
        /// <summary>
        /// Возвращает текущий выбранный шаблон.
        /// Создает его, если выбран неиспользованный шаблон.
        /// </summary>
        /// <returns></returns>
        public TemplateMember getSelected()
        {
            if (templates.ContainsKey(_selected)) return templates[_selected];
            // A missing resolution yields a new member that is not added to templates; edits to it
            // are kept only if it is later passed to update.
            TemplateMember ret = new TemplateMember(this, _selected);
            ret.init();
            return ret;
        }


        /// <summary>
        /// Размер выбранного шаблона.
        /// </summary>
        /// <returns></returns>
        public Size getSelectedSize()
        {
            TemplateMember member = getSelected();
            return new Size(member.width, member.height);
        }


        /// <summary>
        /// Заменить или добавить шаблон для заданного разрешения.
        /// </summary>
        /// <param name="tmpl">Шаблон, содержащий заданное разрешение</param>
        /// <returns>Выбранное разрешение или RES_UNKNOWN, если разрешение не определено.</returns>
        public RESOLUTION update(TemplateMember tmpl)
        {
            try
            {
                if (!tmpl.defined) return RESOLUTION.RES_UNKNOWN;
                // The dictionary key comes from the width, not from the resolution the member was
                // created with, so a member whose width maps to an existing key replaces that
                // entry.
                RESOLUTION res = Resolutions.fromWidth(tmpl.width);
                templates[res] = tmpl;
                _changed = true;
                return res;
            }
            catch (IndexOutOfRangeException)
            {
                // An IndexOutOfRangeException while mapping the width leaves the dictionary
                // untouched and reports RES_UNKNOWN.
                return RESOLUTION.RES_UNKNOWN;
            }
        }


        /// <summary>
        /// Удалить выбранный шаблон.
        /// </summary>
        public void removeSelected()
        {
            // Removing a missing key does nothing, yet the family is still marked changed.
            // selected stays as it is, so getSelected then returns a fresh member.
            templates.Remove(_selected);
            _changed = true;
        }

        /// <summary>
        /// Удалить все шаблоны, кроме наименьшего.
        /// </summary>
        public void minimize()
        {
            // Tries sizes from the smallest up and keeps only the first one found. With only 1024
            // present, nothing is removed.
            if (minimize2(RESOLUTION.RES_512)) return;
            if (minimize2(RESOLUTION.RES_640)) return;
            if (minimize2(RESOLUTION.RES_720)) return;
            minimize2(RESOLUTION.RES_800);
        }

        private bool minimize2(RESOLUTION res)
        {
            if (isAvailable(res))
            {
                // The member is taken before Clear empties the dictionary.
                TemplateMember member = templates[res];
                templates.Clear();
                templates.Add(res, member);
                _changed = true;
                return true;
            }
            return false;
        }


        #region Образцы изображений для фигур на шаблоне.
        /// <summary>
        /// Образец изображения для заданной области GFX.
        /// </summary>
        /// <returns></returns>
        public ItemImage getGfx(AREATYPE type)
        {
            switch (type)
            {
                case AREATYPE.GFX1: return _gfx1;
                case AREATYPE.GFX2: return _gfx2;
                case AREATYPE.GFX3: return _gfx3;
                // Only GFX1 to GFX3 have default images.
                default: return null;
            }
        }

        /// <summary>
        /// Все заданные образцы изображений.
        /// </summary>
        /// <returns></returns>
        public ItemImage[] getGfxAll()
        {
            List<ItemImage> ret = new List<ItemImage>();
            if (_gfx1 != null) ret.Add(_gfx1);
            if (_gfx2 != null) ret.Add(_gfx2);
            if (_gfx3 != null) ret.Add(_gfx3);
            return ret.ToArray();
        }


        /// <summary>
        /// Задать образец изображения для заданной области GFX.
        /// </summary>
        public void setGfx(AREATYPE type, ItemImage image)
        {
            switch (type)
            {
                case AREATYPE.GFX1: _gfx1 = image; break;
                case AREATYPE.GFX2: _gfx2 = image; break;
                case AREATYPE.GFX3: _gfx3 = image; break;
            }
            // Passing true sets only the family's own flag. An area type other than GFX1 to GFX3
            // stores nothing but still marks the change.
            this.changed = true;
        }
        #endregion


        #region загрузка с диска
        /// <summary>
        /// Загружает шаблон с заданным номером из пакета.
        /// Создает исключение, если пакет не задан.
        /// </summary>
        /// <param name="tmplId"></param>
        public void load(int tmplId)
        {
            if (storage == null) throw new NotSupportedException();
            // The id must be set first because getXmlPath derives the file name from it.
            this.id = tmplId;
            string path = getXmlPath();
            load(path);
        }

        /// <summary>
        /// Загружает шаблон из файла пакета.
        /// </summary>
        /// <param name="fileName"></param>
        public void load(string fileName)
        {
            if (storage == null) throw new NotSupportedException();
            string value;
            string path = "";

            TemplateMember member = null;
            XmlNodeReader reader = null;
            TemplateArea area = null;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                // Preserved whitespace arrives as whitespace nodes, which the switch below
                // ignores.
                doc.PreserveWhitespace = true;
                using (Stream ins = storage.getInputStream(fileName, true))
                {
                    doc.Load(ins);
                }
                reader = new XmlNodeReader(doc);

                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // path holds the chain of open element names, e.g.
                            // "/template/resolution/background".
                            path += "/" + reader.Name;
                            switch (reader.Name)
                            {
                                case "template":       // Путь "/template" задан one-way
                                    value = reader.GetAttribute("name");
                                    if (value != null) name = value;
                                    // Keeps the directory part of the file name, e.g.
                                    // "template00042" for "template00042/template.xml".
                                    this.path = Path.GetDirectoryName(fileName);
                                    break;
                                case "resolution":     // Путь "/template/resolution" задан N times
                                    // RES_512 is only a placeholder; the real key is taken from
                                    // the width when the closing resolution tag calls update.
                                    member = new TemplateMember(this, RESOLUTION.RES_512);
                                    value = reader.GetAttribute("width");
                                    // ToInt16 limits width and height to -32768..32767. Other
                                    // values throw OverflowException or FormatException, which the
                                    // handlers below do not catch.
                                    if (value != null) member.width = XmlConvert.ToInt16(value);
                                    value = reader.GetAttribute("height");
                                    if (value != null) member.height = XmlConvert.ToInt16(value);
                                    break;
                                    #region <background> задает шаблон фона для прозрачных областей
                                case "background":              // Путь "/template/resolution/background" N times
                                    // member is null outside a resolution element, so background,
                                    // image, question and answer are valid only inside one.
                                    value = reader.GetAttribute("color");
                                    if (value != null) member.background.color = new HtmlColor(value);
                                    break;
                                case "image":                   // Путь "/template/resolution/background/image" N times
                                    TemplateImage tmplImg = new TemplateImage();
                                    tmplImg.load(reader);
                                    member.background.image = tmplImg;
                                    break;
                                case "frame":                   // Путь "/template/resolution/background/frame" N times
                                    TemplateFrame tmplFrame = new TemplateFrame();
                                    tmplFrame.load(reader);
                                    // The frame tag appears both in a background and inside an
                                    // area; the exact path decides which one receives it, and a
                                    // frame anywhere else is read and dropped.
                                    if (path == "/template/resolution/background/frame") member.background.frame = tmplFrame;
                                    else if (area != null) area.frame = tmplFrame;
                                    break;
                                    #endregion
                                    #region <primary> задает шаблон для GFX-1,2,3 и всех вспомогательных областей
                                case "primary":                 // Путь "/template/resolution/foreground/primary" N times
                                case "secondary":
                                case "command":
                                case "title":
                                case "chapter":
                                case "lesson":
                                case "media-question":
                                case "media-answer":
                                case "gfx-1":
                                case "gfx-2":
                                case "gfx-3":
                                    // create may return null. Then area stays null, and the
                                    // dimensions, margins, shadow and font nested in that element
                                    // are read but not stored.
                                    area = TemplateArea.create(reader.Name);
                                    if (area == null) break;
                                    area.load(reader);
                                    member.setArea(area);
                                    break;
                                case "dimensions":              // Путь "/template/resolution/foreground/primary/dimensions" N times
                                    TemplateLocation tmplLocation = new TemplateLocation();
                                    tmplLocation.load(reader);
                                    TemplateSize tmplSize = new TemplateSize();
                                    tmplSize.load(reader);
                                    if (area == null) break;
                                    area.location = tmplLocation;
                                    area.size = tmplSize;
                                    break;
                                case "margins":                 // Путь "/template/resolution/foreground/primary/margins" N times per area
                                    TemplateMargins tmplMargins = new TemplateMargins();
                                    tmplMargins.load(reader);
                                    if (area == null) break;
                                    area.margins = tmplMargins;
                                    break;
                                case "shadow":                  // Путь "/template/resolution/foreground/primary/shadow" N times per area
                                    TemplateShadow tmplShadow = new TemplateShadow();
                                    tmplShadow.load(reader);
                                    if (area == null) break;
                                    area.shadow = tmplShadow;
                                    break;
                                case "default-gfx-1":
                                    ItemImage gfxImg1 = new ItemImage();
                                    gfxImg1.load(reader);
                                    setGfx(AREATYPE.GFX1, gfxImg1);
                                    break;
                                case "default-gfx-2":
                                    ItemImage gfxImg2 = new ItemImage();
                                    gfxImg2.load(reader);
                                    setGfx(AREATYPE.GFX2, gfxImg2);
                                    break;
                                case "default-gfx-3":
                                    ItemImage gfxImg3 = new ItemImage();
                                    gfxImg3.load(reader);
                                    setGfx(AREATYPE.GFX3, gfxImg3);
                                    break;
                                    #endregion
                                    #region <fonts> задает стили шрифтов
                                case "text":                    // Шрифт текущей области
                                    TemplateFont tmplText = new TemplateFont();
                                    tmplText.init();
                                    tmplText.load(reader);
                                    if (area == null) break;
                                    area.font = tmplText;
                                    break;
                                case "question":                // Путь "/template/resolution/styles/fonts/question" two times per resolution
                                case "answer":
                                    // Question and answer fonts are taken only under styles/fonts
                                    // of a resolution; elements with these names elsewhere are
                                    // skipped.
                                    if (! path.StartsWith("/template/resolution/styles/fonts/")) break;
                                    tmplText = new TemplateFont();
                                    tmplText.init();
                                    tmplText.load(reader);
                                    switch (reader.Name)
                                    {
                                        case "question": member.fontQuestion = tmplText; break;
                                        case "answer": member.fontAnswer = tmplText; break;
                                    }
                                    break;
                                    #endregion
                            }
                            // Self-closing elements produce no EndElement node, so the name added
                            // to path above is removed here; without it every later path check
                            // would be off by one level.
                            if (reader.IsEmptyElement) path = path.Substring(0, path.LastIndexOf("/" + reader.Name));
                            break;
                        case XmlNodeType.Text:
                            switch (path)
                            {
                                // guid and fill are read only from text at these exact paths; the
                                // fill setter keeps just the file name.
                                case "/template/guid":
                                    guid = reader.Value;
                                    break;
                                case "/template/fill":
                                    fill = reader.Value;
                                    break;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            switch (reader.Name)
                            {
                                case "resolution":
                                    // The member is marked defined first because update rejects
                                    // undefined members. A width that maps to no resolution drops
                                    // the member without notice, and two resolution elements with
                                    // the same key leave only the later one.
                                    member.defined = true;
                                    update(member);
                                    member = null;
                                    break;
                                case "primary":
                                case "secondary":
                                case "command":
                                case "title":
                                case "chapter":
                                case "lesson":
                                case "media-question":
                                case "media-answer":
                                case "gfx-1":
                                case "gfx-2":
                                case "gfx-3":
                                    // Clearing area keeps elements that follow a closed area from
                                    // attaching to it.
                                    area = null;
                                    break;
                            }
                            path = path.Substring(0, path.LastIndexOf("/" + reader.Name));
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
            }
            catch (XmlException ex)
            {
                // Members completed before the XML error stay in templates.
                Txt.MessageError(String.Format(Txt.get("template.error.xml"), getDirName(), NAME, ex.Message, ex.LineNumber, ex.LinePosition));
            }
            catch (FileNotFoundException)
            {
                // A missing file for an empty family (id 0) is expected and not reported. In every
                // case the family keeps its current contents.
                if (id > 0) Txt.MessageError(String.Format(Txt.get("template.error.nofile"), fileName));
                return;  // do nothing: the file is just not found
            }
            finally
            {
                if (reader != null) reader.Close();
                // The setters used while reading mark the family changed. Clearing the flag here
                // keeps a freshly loaded family from being written back by Dispose. This also runs
                // after the early return in the FileNotFoundException handler.
                changed = false;
            }
        }

        /// <summary>
        /// Получить стили Курса из секции шаблона.
        /// </summary>
        public TemplateStyles getStyles()
        {
            // A new TemplateStyles is built on each call.
            TemplateStyles styles = new TemplateStyles(storage, getDirName());
            return styles;
        }
        #endregion


        #region Сохранение

        /// <summary>
        /// Сохранение в текущий пакет.
        /// Файл может быть перезаписан, если он существует - следите за этим!
        /// Никакие вспомогательные файлы не сохраняются.
        /// </summary>
        public void save()
        {
            // Nothing is written when no member is defined or nothing has changed.
            if (!isDefined() || !changed)
            {
                Txt.log("TemplateFamily.saveXml", "Unchanged or undefined!");
                return;
            }
            save(this.storage);
        }

        /// <summary>
        /// Перезаписать Xml-файл шаблона для данного семейства шаблонов в указанный пакет.
        /// </summary>
        /// <param name="stor">выбранный пакет</param>
        public void save(Storage stor)
        {
            // The check is on this family's own package, while the file goes to stor. The
            // directory name still comes from id.
            if (storage == null) throw new NotSupportedException();
            string pathe = getXmlPath();
            using (Stream stream = stor.getOutputStream(pathe))
            {
                XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.Namespaces = false;

                writer.WriteStartDocument();

                writer.WriteStartElement("template");
                writer.WriteAttributeString("name", this.name);
                XmlHelper.ToXml(writer, "guid", guid);
                XmlHelper.ToXml(writer, "fill", fill);

                if (_gfx1 != null) _gfx1.save(writer, "default-gfx-1");
                if (_gfx2 != null) _gfx2.save(writer, "default-gfx-2");
                if (_gfx3 != null) _gfx3.save(writer, "default-gfx-3");

                TemplateMember member;

                // Resolutions are written in dictionary order. load does not depend on that order
                // because each key is recomputed from the width.
                foreach (KeyValuePair<RESOLUTION, TemplateMember> item in templates)
                {
                    member = item.Value;

                    writer.WriteStartElement("resolution");
                    writer.WriteAttributeString("width", XmlConvert.ToString(member.width));
                    writer.WriteAttributeString("height", XmlConvert.ToString(member.height));

                    if (member.background != null) member.background.save(writer);

                    // foreground and styles are always written, even when empty; fonts is written
                    // only when at least one font is set.
                    writer.WriteStartElement("foreground");
                    if (member.areaPrimary != null) member.areaPrimary.save(writer);
                    if (member.areaSecondary != null) member.areaSecondary.save(writer);
                    if (member.areaCommand != null) member.areaCommand.save(writer);
                    if (member.areaTitle != null) member.areaTitle.save(writer);
                    if (member.areaChapter != null) member.areaChapter.save(writer);
                    if (member.areaLesson != null) member.areaLesson.save(writer);
                    if (member.areaMediaQ != null) member.areaMediaQ.save(writer);
                    if (member.areaMediaA != null) member.areaMediaA.save(writer);
                    if (member.areaGfx1 != null) member.areaGfx1.save(writer);
                    if (member.areaGfx2 != null) member.areaGfx2.save(writer);
                    if (member.areaGfx3 != null) member.areaGfx3.save(writer);
                    writer.WriteEndElement();

                    writer.WriteStartElement("styles");
                    if (member.fontQuestion != null || member.fontAnswer != null)
                    {
                        writer.WriteStartElement("fonts");
                        if (member.fontQuestion != null) member.fontQuestion.save(writer, "question");
                        if (member.fontAnswer != null) member.fontAnswer.save(writer, "answer");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
                // Reached only when writing succeeded; an exception leaves the family marked
                // changed.
                changed = false;
            }
        }

        /// <summary>
        /// Заменить файл из выбранного пакета другим файлом для указанного шаблона.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="srcPath"></param>
        /// <param name="newName"></param>
        public void replaceFile(string oldName, string srcPath, string newName)
        {
            // Works on the disk folder "override/<template dir>" under the opened package path,
            // not through the package streams.
            string path = Path.Combine(storage.openedPath, "override");
            path = Path.Combine(path, this.getDirName());
            string srcFile = Path.Combine(path, oldName);
            path = Path.Combine(path, newName);
            // The old file is removed unless it is the source or the target, so it is gone even
            // when nothing is copied below.
            if (!srcFile.Equals(path) && !srcFile.Equals(srcPath) && File.Exists(srcFile)) File.Delete(srcFile);
            if (path.Equals(srcPath)) return;
            // File.Copy without the overwrite flag throws when the target exists, hence the
            // delete.
            if (File.Exists(path)) File.Delete(path);
            // newName may contain subfolders. Their directories are created here, and nothing
            // happens when they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(srcPath, path);
            if (srcFile.Equals(srcPath) && !srcFile.Equals(path)) File.Delete(srcFile);
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Закончить обработку шаблона.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Сохраняет измененный шаблон.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Both Dispose and the finalizer end here; only Dispose saves a changed family.
            // save() still skips it when no member is defined.
            if (disposing && changed) save();
        }

        #endregion

        
    }
}

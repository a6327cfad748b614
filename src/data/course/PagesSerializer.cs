using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using DORDANOR.data.course.items;
using DORDANOR.data.course;
using DORDANOR.data.files;

namespace DORDANOR.data.course
{
    /// <summary>
    /// Serializa páginas de contenido HTML del curso (incluyendo archivos multimedia)
    /// en documentos XML de texto, para facilitar su copia entre cursos o proyectos.
    /// </summary>
    public class PagesSerializer
    {
        /// <summary>
        /// Entidad XML responsable de almacenar los datos serializados de las páginas incluídas en el proyecto.
        /// </summary>
        private XmlDocument Pages;

        /// <summary>
        /// Referencia a la instancia del curso en curso.
        /// </summary>
        private Course course;

        /// <summary>
        /// Referencia al objeto encargado de gestionar los archivos del proyecto.
        /// </summary>
        private Storage storage;

        /// <summary>
        /// Objeto para la codificación de la salida XML.
        /// </summary>
        private Encoding encoding;

        /// <summary>
        /// Flag que determina si se sobreescribe la plantilla en destino, o se utiliza la del destino.
        /// </summary>
        private bool setOrigTemplateId;

        /// <summary>
        /// Flag que determina si se utilizan las nuevas numeraciones de página en destino, o se mantienen las del origen.
        /// </summary>
        private bool setOrigPageNums;

        /// <summary>
        /// Numeración inicial de páginas, para insertar nuevas páginas a partir de la siguiente.
        /// </summary>
        private int firstInsertedPageNum;

        /// <summary>
        /// Tipo de manejo de archivos multimedia.
        /// </summary>
        private MEDIA_SERIALIZATION_MODE SerializationMode;

        /// <summary>
        /// Número de páginas encontradas para importar.
        /// </summary>
        private int pagesCount;

        public PagesSerializer(Course _course, Storage _storage)
        {
            course = _course;
            storage = _storage;

            setOrigPageNums = false;
            setOrigTemplateId = false;
            firstInsertedPageNum = 0;

            encoding = new UTF8Encoding();

            SerializationMode = MEDIA_SERIALIZATION_MODE.MEDIA;
            // The document must always have a ROOT element, since HasData, FindPage and the page
            // count look it up by name.
            ClearPages();
        }

        /// <summary>
        /// Genera un documento XML con todas las páginas bajo el nodo especificado.
        /// </summary>
        /// <param name="rootPage">Nodo que representa la página raíz del árbol del proyecto.</param>
        public void SerializeAllPages(ItemNode rootPage, MEDIA_SERIALIZATION_MODE mode)
        {
            if (rootPage == null) { return; }

            ClearPages();
            SerializationMode = mode;
            // The root page is serialized too, so exporting a subtree includes its top page.
            XmlElement pageElement = CreatePageElement(rootPage.pageNum, rootPage.name, rootPage.type);

            Pages.DocumentElement.AppendChild(pageElement);
            SerializeChildPages(rootPage, pageElement);
        }

        public void SerializeSinglePage(ItemNode rootPage, MEDIA_SERIALIZATION_MODE mode)
        {
            if (rootPage == null) { return; }
            
            ClearPages();
            SerializationMode = mode;
            XmlElement pageElement = CreatePageElement(rootPage.pageNum, rootPage.name, rootPage.type);

            Pages.DocumentElement.AppendChild(pageElement);
        }

        /// <summary>
        /// Realiza la recursividad del nodo padre para serializar todas sus subpáginas.
        /// </summary>
        /// <param name="node">Nodo de la página padre.</param>
        /// <param name="el">Elemento XML que contiene los datos del nodo padre.</param>
        private void SerializeChildPages(ItemNode node, XmlNode el)
        {
            XmlElement xmlTmp;
            foreach (ItemNode childnode in node.Nodes)
            {
                xmlTmp = CreatePageElement(childnode.pageNum, childnode.name, childnode.type);
                el.AppendChild(xmlTmp);
                // serializa las subpáginas del hijo:
                SerializeChildPages(childnode, xmlTmp);
            }
        }

        /// <summary>
        /// Crea un nodo de página con sus datos serializados.
        /// </summary>
        /// <param name="pageNum">Numeración de la página.</param>
        private XmlElement CreatePageElement(int pageNum, string pageName, ITEM_TYPE pageType)
        {
            XmlElement el = Pages.CreateElement("PAGE");

            SerializedPage p = CreateSerializedPage(pageNum, pageName, pageType);
            string xmlText = serializePageAsString(p);
            XmlCDataSection el_data = Pages.CreateCDataSection(xmlText);

            el.AppendChild(el_data);

            // The count includes pages whose data could not be read, so it can exceed the pages
            // that actually deserialize.
            pagesCount++;

            return el;
        }

        private SerializedPage CreateSerializedPage(int pageNum, string pageName, ITEM_TYPE pageType)
        {
            SerializedPage p = new SerializedPage();

            // Page files are named with a five-digit zero-padded number: page 42 becomes
            // "item00042.xml".
            string xmlFile = "item" + pageNum.ToString("00000") + ".xml";

            // si la página no existe, la ignora,
            // y simplemente no la serializa
            if (!storage.fileExists(xmlFile))
            {
                // A missing page still gets a PAGE element in CreatePageElement, but with an empty
                // CDATA section, and it is still counted in pagesCount.
                return null;
            }

            p.pageNum = pageNum;
            p.pageName = pageName;
            p.pageType = pageType;

            p.pageXML = storage.readFile(xmlFile);

            if (SerializationMode == MEDIA_SERIALIZATION_MODE.NO_MEDIA)
            {
                return p;
            }

            if (SerializationMode == MEDIA_SERIALIZATION_MODE.MEDIA)
            {
                // solo se copian los archivos multimedia de la página
                string[] xmlFiles = GetMediaNamesFromPage(pageNum);
                SerializedMedia sMedia;
                foreach (string fileName in xmlFiles)
                {
                    sMedia = new SerializedMedia();
                    sMedia.ext = System.IO.Path.GetExtension(fileName);
                    // The suffix is the single character just before the last dot, so media names
                    // are expected to look like page number, one suffix character, then extension.
                    // A name with no dot makes LastIndexOf return -1 and the index -2 throws.
                    sMedia.sfx = fileName[fileName.LastIndexOf('.') - 1].ToString();
                    sMedia.data = storage.readFileBytes(fileName);
                    p.PageMedia.Add(sMedia);
                }
            }

            return p;
        }

        public SerializedPage CreateSerializedPage(ItemNode itemNode, MEDIA_SERIALIZATION_MODE mode)
        {
            if (itemNode == null) { return null; }
            SerializationMode = mode;
            return CreateSerializedPage(itemNode.pageNum, itemNode.name, itemNode.type);
        }

        public SerializedPage CreateSerializedPage(string serializedPageXML)
        {
            return deserializeStringAsPage(serializedPageXML);
        }

        /// <summary>
        /// Serializa los datos de una página de contenido en una cadena XML.
        /// </summary>
        /// <param name="itemNode">Página de contenido en serializar.</param>
        /// <param name="mode">Tipo de serialización de los archivos multimedia.</param>
        public string CreateSerializedPageXML(ItemNode itemNode, MEDIA_SERIALIZATION_MODE mode)
        {
            if (itemNode == null) { return string.Empty; }

            SerializedPage p = CreateSerializedPage(itemNode, mode);
            return serializePageAsString(p);
        }

        /// <summary>
        /// Serializa la página que recibe por parámetro en una cadena XML.
        /// </summary>
        /// <param name="page">Página a serializar.</param>
        private string serializePageAsString(SerializedPage page)
        {
            if (page == null) { return string.Empty; }
            
            using (MemoryStream mstream = new MemoryStream())
            {
                XmlTextWriter w = new XmlTextWriter(mstream, encoding);
                w.Formatting = Formatting.Indented;

                XmlSerializer xmls = new XmlSerializer(typeof(SerializedPage));
                try
                {
                    xmls.Serialize(w, page);
                }
                catch
                {
                    // Serialization errors give an empty string, which CreatePageElement stores as
                    // an empty CDATA section.
                    return string.Empty;
                }
                
                // The serialized text is decoded with the same UTF-8 encoding used to parse it
                // back in deserializeStringAsPage.
                return encoding.GetString(mstream.ToArray());
            }
        }

        /// <summary>
        /// Crea todas las páginas serializadas bajo un nodo específico, y las recrea en el nuevo proyecto.
        /// </summary>
        /// <param name="parentPage">Página raíz del árbol.</param>
        /// <param name="inParentIndex">Indice de página destino (=0 para crear páginas en cualquier posición).</param>
        /// <param name="setOrigPageNums">Flag que determina si se crean páginas con el nombre original,
        /// o se crean nuevas en el proyecto en curso.</param>
        /// <param name="setOrigTemplateId">Flag que determina si se crean páginas con los datos de estilo original,
        /// o se prefiere el del estilo actual.</param>
        public void DeserializeAllPages(ItemNode parentPage, int inParentIndex, bool setOrigPageNums, bool setOrigTemplateId)
        {
            // LoadXML or one of the Serialize methods must run first; otherwise nothing is
            // imported.
            if (pagesCount == 0) {return;}
          
            this.setOrigPageNums = setOrigPageNums;
            this.setOrigTemplateId = setOrigTemplateId;
            // The value is used as the insertion index in the parent's Nodes, so it must be
            // between 0 and the number of existing children.
            firstInsertedPageNum = inParentIndex;

            DeserializeAllPages(Pages, parentPage);
        }

        /// <summary>
        /// Realiza la recursividad de un nodo XML para generar los nodos del árbol.
        /// </summary>
        /// <param name="node">Nodo raíz XML.</param>
        /// <param name="itemNode">Nodo página donde se insertan los nuevos valores.</param>
        private void DeserializeAllPages(XmlNode node, ItemNode itemNode)
        {
            ItemNode _itemNode = itemNode;
            foreach (XmlNode el in node)
            {
                // the element is a page...
                if (el.NodeType == XmlNodeType.CDATA)
                {
                    SerializedPage currentPage = deserializeStringAsPage(el.InnerText);

                    if (currentPage == null) {
                        Txt.MessageError(Txt.get("item.error.xml5"));
                        // A single unreadable page stops processing of the remaining siblings at
                        // this level; pages already inserted and saved stay in the course.
                        return; 
                    }

                    // create new page num...
                    int newPageNum = (setOrigPageNums == true) ? currentPage.pageNum : this.course.items.GetNextFreeId();

                    // create new page files...
                    ItemBody body = new ItemBody(storage);
                    // The page number written below comes from body.pageNum, so the files and the
                    // tree node always agree even if init adjusts the number.
                    body.init(newPageNum, 0);
                    body.save();

                    // add node to the tree...
                    ItemNode node1 = new ItemNode();
                    node1.Init();
                    node1.pageNum = body.pageNum;
                    node1.name = currentPage.pageName;
                    node1.type = currentPage.pageType;

                    writePageXml(currentPage, node1.pageNum);
                    writePageMedia(currentPage, node1.pageNum);

                    // the new node takes the exam type of its parent node
                    if (itemNode != null) { node1.type = ItemType.castExam(node1.type, itemNode.isExam); }

                    // Only pages whose CDATA sits directly in a PAGE element under ROOT are
                    // inserted at firstInsertedPageNum; deeper pages are appended in document
                    // order under their new parent. Each top-level page goes to the same index, so
                    // later siblings end up before earlier ones.
                    if (el.ParentNode.ParentNode.Name == "ROOT")
                    {
                        itemNode.Nodes.Insert(firstInsertedPageNum, node1);
                    }
                    else
                    {
                        itemNode.Nodes.Add(node1);
                    }

                    // save course
                    this.course.save(true);

                    // Child PAGE elements follow the CDATA in the same element, so they are
                    // attached under the page just created rather than the original parent.
                    _itemNode = node1;
                }

                // This tests the parent node rather than el, so recursion also runs into the CDATA
                // section itself; that call finds no children and returns at once.
                if (node.HasChildNodes == true)
                {
                    DeserializeAllPages(el, _itemNode);
                }
            }
        }

        /// <summary>
        /// Crea un objeto SerializedPage a partir de XML serializado.
        /// </summary>
        /// <param name="pageString">Página serializada en formato XML.</param>
        private SerializedPage deserializeStringAsPage(string pageString)
        {
            if (pageString == null || pageString == string.Empty) { return null; }

            XmlSerializer xmls = new XmlSerializer(typeof(SerializedPage));
            using (MemoryStream mstream = new MemoryStream(encoding.GetBytes(pageString)))
            {
                try {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs and external resources are not processed, so loaded text cannot pull in
                    // outside files.
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(mstream, settings))
                    {
                        return (SerializedPage)xmls.Deserialize(reader);
                    }
                } catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Devuelve el string XML serializado de una página, a partir de su número.
        /// </summary>
        /// <param name="pageNum">Numeración de la página.</param>
        public string GetSerializedPageXML(int pageNum)
        {
            if (pagesCount == 0) {return string.Empty; }

            string pageXML = string.Empty;

            // find page index deeply...
            string pattern = "<pageNum>" + pageNum.ToString() + "</pageNum>";
            FindPage(this.Pages["ROOT"], pattern, ref pageXML);

            return pageXML;
        }

        /// <summary>
        /// Devuelve la página serializada, a partir de su número.
        /// </summary>
        /// <param name="pageNum">Numeración de la página.</param>
        public SerializedPage GetSerializedPage(int pageNum)
        {
            string pageXML = GetSerializedPageXML(pageNum);
            if (pageXML == string.Empty)
            {
                return null;
            }

            SerializedPage spage = deserializeStringAsPage(pageXML);
            return spage;
        }

        /// <summary>
        /// Carga los datos serializados a partir de un documento XML.
        /// </summary>
        /// <param name="pages">Documento XML con las páginas serializadas.</param>
        public void LoadXML(XmlDocument pages)
        {
            pagesCount = 0;
            Pages = pages;

            // A document without a ROOT element or with an empty ROOT is rejected.
            if (HasData() == false)
            {
                // The loaded document is kept even when rejected, so Pages holds the invalid data
                // after the exception.
                throw new ArgumentException();
            }

            // initialize pages count...
            countSerializedPages(this.Pages["ROOT"]);
        }

        /// <summary>
        /// Importa los datos serializados en una cadena XML.
        /// </summary>
        /// <param name="innerXML">Datos XML serializados.</param>
        public void LoadXML(string innerXML)
        {
            pagesCount = 0;
            // Disabling the resolver keeps external entities and DTDs in the loaded text from
            // being fetched.
            Pages.XmlResolver = null;
            Pages.LoadXml(innerXML);

            if (HasData() == false)
            {
                throw new ArgumentException();
            }

            // initialize pages count...
            countSerializedPages(this.Pages["ROOT"]);
        }

        /// <summary>
        /// Busca un nodo en el documento XML de páginas serializadas.
        /// </summary>
        /// <param name="root">Nodo raíz (donde comienza a buscar).</param>
        /// <param name="regexPattern">Expresión regular para la búsqueda en el texto del nodo.</param>
        /// <param name="pageXML">Texto encontrado.</param>
        private void FindPage(XmlNode root, string regexPattern, ref string pageXML)
        {
            foreach (XmlNode el in root)
            {
                if (el.NodeType == XmlNodeType.CDATA && Regex.IsMatch(el.InnerText, regexPattern))
                {
                            pageXML = el.InnerText;
                            break;
                }

                if (el.HasChildNodes == true)
                {
                    FindPage(el, regexPattern, ref pageXML);
                }
            }

        }

        /// <summary>
        /// Exporta el XML serializado en un documento de disco.
        /// </summary>
        /// <param name="fullPath">Ruta absoluta del documento a guardar.</param>
        public void SaveAsXml(string fullPath)
        {
            this.Pages.Save(fullPath);
        }

        /// <summary>
        /// Limpia los datos del objeto PagesSerializer.
        /// </summary>
        public void ClearPages()
        {
            pagesCount = 0;
            Pages = new XmlDocument();
            Pages.AppendChild(Pages.CreateElement("ROOT"));
        }

        public bool HasData()
        {
            XmlElement rootElement = Pages["ROOT"];
            if (rootElement != null && rootElement.HasChildNodes == true)
            {
                return true;
            }
            return false;
        }

        public void WritePageData(SerializedPage page, int asPageNum, bool writeMedia, bool setOrigTemplateId)
        {
            this.setOrigTemplateId = setOrigTemplateId;
            writePageXml(page, asPageNum);
            if (writeMedia == true)
            {
                writePageMedia(page, asPageNum);
            }
        }

        /// <summary>
        /// Escribe el XML serializado de una página en el nuevo proyecto.
        /// </summary>
        /// <param name="page">Página a escribir.</param>
        /// <param name="destPageNum">Númeración que se aplica a la nueva página.</param>
        private void writePageXml(SerializedPage page, int destPageNum)
        {
            // page is null here, so calling ToString on it raises NullReferenceException before
            // the intended one is built.
            if (page == null) { throw new NullReferenceException(page.ToString()); }

            string destFileName = "item" + destPageNum.ToString("00000") + ".xml";
            using (StreamWriter mWriter = new StreamWriter(storage.getOutputStream(destFileName), Encoding.UTF8))
            {
                // remove template-id tag
                if (setOrigTemplateId == false) { page.pageXML = Regex.Replace(page.pageXML, "<template-id>(.*)</template-id>", string.Empty); }                
            
                mWriter.Write(page.pageXML);
                mWriter.Flush();
            }                        
        }

        /// <summary>
        /// Escribe los archivos multimedia serializados de una página en el nuevo proyecto.
        /// </summary>
        /// <param name="page">Página a escribir.</param>
        /// <param name="destPageNum">Númeración que se aplica a la nueva página.</param>
        private void writePageMedia(SerializedPage page, int destPageNum)
        {

            if (page == null) { throw new NullReferenceException(page.ToString()); }

            // write the media files on the new page...
            foreach (SerializedMedia media in page.PageMedia)
            {
                // A media entry without data ends the loop, so later media of the same page are
                // not written either.
                if (media.data == null) { return; }

                    // For page 42 with suffix "a" and extension ".png" this gives "00042a.png".
                    string mediaFileName = destPageNum.ToString("00000") + media.sfx + media.ext;
                    // The suffix and extension come from the serialized data, so names with path
                    // or invalid characters are skipped rather than written outside the media
                    // folder.
                    if (mediaFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) { continue; }

                    string destName = "media/" + mediaFileName;
                               
                    using (BinaryWriter bWriter = new BinaryWriter(storage.getOutputStream(destName)))
                    {
                        bWriter.Write(media.data);
                        bWriter.Flush();
                    }
            }
        }

        private string[] GetMediaNamesFromPage(int pageNum)
        {
            // Page 42 gives the prefix "media/00042", matching every media file of that page
            // regardless of suffix.
            string searchPattern = String.Format("{0}{1:00000}", "media/", pageNum);
            string[] pageFiles= storage.listFiles(searchPattern, false);
            return pageFiles;
        }

        private void countSerializedPages(XmlNode root)
        {
            foreach (XmlNode el in root)
            {
                if (el.NodeType == XmlNodeType.CDATA)
                {
                    pagesCount++;
                }

                if (el.HasChildNodes == true)
                {
                    countSerializedPages(el);
                }
            }
        }

        /// <summary>
        /// Datos XML de los datos serializados.
        /// </summary>
        public string InnerXML
        {
            get { return this.Pages.InnerXml; }
        }

        /// <summary>
        /// Numéro de páginas encontradas en los datos serializados.
        /// </summary>
        public int PagesCount
        {
            get { return pagesCount; }
        }

    }

    /// <summary>
    /// Página completa del proyecto antes de la serialización.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "SerializedPage")]
    public class SerializedPage
    {
        /// <summary>
        /// Numeración actual de la página.
        /// </summary>
        public int pageNum;
        /// <summary>
        /// Nombre original de la página.
        /// </summary>
        public string pageName;
        /// <summary>
        /// Texto XML de la página.
        /// </summary>
        public string pageXML;
        /// <summary>
        /// Tipo de página.
        /// </summary>
        public ITEM_TYPE pageType;
        /// <summary>
        /// Lista de archivos multimedia asociados a la página.
        /// </summary>
        public List<SerializedMedia> PageMedia;

        public SerializedPage()
        {
            pageNum = 0;
            pageXML = String.Empty;
            pageName = String.Empty;
            pageType = ITEM_TYPE.EXERCISE_ONCE;
            PageMedia = new List<SerializedMedia>();
        }
    }

    /// <summary>
    /// Archivo multimedia para serializar.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "SerializedMedia")]
    public class SerializedMedia
    {
        /// <summary>
        /// Extensión original del archivo multimedia.
        /// </summary>
        public string ext;
        /// <summary>
        /// Sufijo que indica si el archivo tiene varias copias
        /// </summary>
        public string sfx;
        /// <summary>
        /// Datos original del archivo multimedia (binarios).
        /// </summary>
        public byte[] data;
        public SerializedMedia()
        {
            ext = string.Empty;
            sfx = string.Empty;
            this.data = null;
        }
    }
}

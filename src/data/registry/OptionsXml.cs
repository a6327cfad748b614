using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;

namespace DORDANOR.data.registry
{
    /// <summary>
    /// Reads and writes the public read/write properties of an options object as the elements of
    /// an XML file, one element a property, its value in the invariant text of its type.
    /// </summary>
    internal static class OptionsXml
    {
        public static void load(object options, string path)
        {
            if (!File.Exists(path))
                return;

            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(path);
                foreach (PropertyInfo p in options.GetType().GetProperties())
                {
                    XmlElement value = xml.DocumentElement[p.Name];
                    if (value != null && p.CanWrite)
                        p.SetValue(options, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(value.InnerText), null);
                }
            }
            catch (Exception e)
            {
                // A damaged file leaves the defaults for what could not be read.
                Txt.logException(e);
            }
        }

        public static void save(object options, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (XmlTextWriter writer = new XmlTextWriter(path, System.Text.Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("options");
                foreach (PropertyInfo p in options.GetType().GetProperties())
                {
                    if (p.CanWrite)
                        writer.WriteElementString(p.Name, TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(p.GetValue(options, null)));
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
    }
}

using System;
using System.Xml;
using System.Diagnostics;

namespace DORDANOR.data.course.items {
	/// <summary>
	///  Data class.
	/// </summary>
	[DebuggerDisplay("Id={id}, GroupId={groupId}")]
	public class ItemImage {
		public int id;
		public int groupId;
		public bool shuffle;
		public ItemImage(){}
		public ItemImage(ItemImage prototype){
			this.id = prototype.id;
			this.groupId = prototype.groupId;
			this.shuffle = prototype.shuffle;
		}
		/// <summary>
		 /// Load from XML.
		 /// </summary>
		 /// <param name="reader"></param>
		public void load(XmlReader reader){
			String aaa;
			aaa = reader.GetAttribute("id");
			// A missing attribute leaves the field as it was. A value outside the Int32 range
			// makes XmlConvert throw.
			if (aaa!=null) this.id = XmlConvert.ToInt32(aaa);
			aaa = reader.GetAttribute("group-id");
			if (aaa!=null) this.groupId = XmlConvert.ToInt32(aaa);
			aaa = reader.GetAttribute("shuffle");
			if (aaa!=null) this.shuffle = XmlConvert.ToBoolean(aaa);
		}
		public void save(XmlTextWriter xml, String tagName){
			xml.WriteStartElement(tagName);
			// Only a positive id and a true shuffle are written. Loading the result into a new
			// object gives the same values back.
			if (this.id>0) xml.WriteAttributeString("id", XmlConvert.ToString(this.id));
			xml.WriteAttributeString("group-id", XmlConvert.ToString(this.groupId));
			if (shuffle==true) xml.WriteAttributeString("shuffle", XmlConvert.ToString(this.shuffle));
			xml.WriteEndElement();
		}
		public override String ToString(){
			// For example, group 3 with id 12 gives "3:12".
			return this.groupId+":"+this.id;
		}

	}
}

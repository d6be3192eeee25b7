/*
 * Describes one folder for XmlSerializer. The five strings map to XML attributes, while Fields
 * starts as a one-element array whose slot is null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Pririvia.Utilities 
{
	[Serializable()] 
	public class DMSFolder 
	{
		[XmlAttribute()] 
		public string DMSFolderName;
		[XmlAttribute()] 
		public string UserFolderDescription; 
		[XmlAttribute()] 
		public string LoadDir;
		[XmlAttribute()] 
		public string Application;
		[XmlAttribute()] 
		public string ApplicationGroup;
		public DMSFieldDescriptor[] Fields = new DMSFieldDescriptor[1];

		public DMSFolder ()
		{
		}
	}
}

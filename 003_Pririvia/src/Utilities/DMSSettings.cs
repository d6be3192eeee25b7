/*
 * Deserializes an XML file into DMSSettings, whose Folders array holds DMSFolder entries.
 * FileMode.Open makes a missing file throw instead of being created, and XmlSerializer uses the
 * public parameterless constructor.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Pririvia.Utilities 
{
	[Serializable()] 
	public class DMSSettings 
	{
		public DMSFolder[] Folders = new DMSFolder[1];

		public DMSSettings ()
		{
		}

		public static DMSSettings GetDmsSettings(string file)
		{				
			// create serializer 				
			XmlSerializer serializer = new XmlSerializer(typeof(DMSSettings));				
			// open file				
			FileStream fs = new FileStream(file, FileMode.Open);					
			// de-serialize file.			
			DMSSettings settings = (DMSSettings)serializer.Deserialize(fs);					
			// close file				
			fs.Close();				
			return settings;	
		}
	}
}

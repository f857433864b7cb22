namespace IxdaLio.Serialization
{
	using System;
	using System.IO;
	using System.ComponentModel;
	using System.Collections.Specialized;
	using System.Xml;

	/// <summary>
	/// Xml Document Header class.
	/// </summary>
	[
	Description("Xml Document Header class.")
	]
	public class XmlDocumentHeader : IDocumentHeader
	{
		/// <summary>
		/// The document data schema stored in the header.
		/// </summary>
		[
		Description("The document data schema stored in the header.")
		]
		private DocumentDataSchema dataSchema;

		/// <summary>
		/// The document data schema version stored in the header.
		/// </summary>
		[
		Description("The document data schema version stored in the header.")
		]
		private int dataSchemaVersion;

		/// <summary>
		/// The signature of file stored in the header.
		/// </summary>
		[
		Description("The signature of file stored in the header.")
		]
		private string fileSignature = "";

		/// <summary>
		/// The type of file stored in the header.
		/// </summary>
		[
		Description("The type of file stored in the header.")
		]
		private string fileType = "";

		/// <summary>
		/// The global property bag dictionary.
		/// </summary>
		[
		Description("The global property bag dictionary.")
		]
		private StringDictionary globalProperties = new StringDictionary();

		/// <summary>
		/// Reads the header from the data reader.
		/// </summary>
		[
		Description("Reads the header from the data reader.")
		]
		public void ReadHeader(Stream stream)
		{
			XmlDocument xmlDom = new XmlDocument();
			xmlDom.XmlResolver = null;

			MemoryStream xmlBytes = new MemoryStream();

			while (true)
			{
				int character = stream.ReadByte();

				if (character == 0 || character == -1)
				{
					break;
				}

				if (character != 26)
				{
					xmlBytes.WriteByte((byte) character);
				}
			}

			xmlBytes.Position = 0;
			xmlDom.Load(xmlBytes);

			if (xmlDom.DocumentElement.Name != "BravotorFile" && xmlDom.DocumentElement.Name != "DundasFile")
			{
				throw new Exception("Invalid XML header");
			}

			fileSignature = xmlDom.DocumentElement.Name;
			fileType = xmlDom.DocumentElement.Attributes["Type"].Value;
			dataSchema = (DocumentDataSchema) Enum.Parse(typeof(DocumentDataSchema), xmlDom.DocumentElement["DataSchema"].InnerText);
			dataSchemaVersion = DottedVersion.FromString(xmlDom.DocumentElement["SchemaVersion"].InnerText);

			globalProperties.Clear();

			foreach (XmlNode node in xmlDom.DocumentElement["GlobalProperties"].ChildNodes)
			{
				if (node.Name == "Property")
				{
					string propertyName = node.Attributes["Name"].Value;
					string propertyValue = node.Attributes["Value"].Value;

					globalProperties.Add(propertyName, propertyValue);
				}
			}

			xmlDom = null;
		}

		/// <summary>
		/// Writes the header to the data writer.
		/// </summary>
		[
		Description("Writes the header to the data writer.")
		]
		public void WriteHeader(Stream stream)
		{
			XmlDocument xmlDom = new XmlDocument();
			XmlNode root = xmlDom.CreateElement("BravotorFile");

			XmlAttribute typeAttribute = xmlDom.CreateAttribute("Type");
			typeAttribute.Value = fileType;
			root.Attributes.Append(typeAttribute);

			XmlNode dataSchemaNode = xmlDom.CreateElement("DataSchema");
			dataSchemaNode.InnerText = DataSchema.ToString();
			root.AppendChild(dataSchemaNode);

			XmlNode schemaVersionNode = xmlDom.CreateElement("SchemaVersion");
			schemaVersionNode.InnerText = DottedVersion.ToString(SchemaVersion);
			root.AppendChild(schemaVersionNode);

			XmlNode globalPropertiesNode = xmlDom.CreateElement("GlobalProperties");

			foreach (System.Collections.DictionaryEntry entry in globalProperties)
			{
				XmlNode newNode = xmlDom.CreateElement("Property");

				XmlAttribute attribute1 = xmlDom.CreateAttribute("Name");
				attribute1.Value = entry.Key as string;
				newNode.Attributes.Append(attribute1);

				XmlAttribute attribute2 = xmlDom.CreateAttribute("Value");
				attribute2.Value = entry.Value as string;
				newNode.Attributes.Append(attribute2);

				globalPropertiesNode.AppendChild(newNode);
			}

			root.AppendChild(globalPropertiesNode);

			xmlDom.AppendChild(root);
			xmlDom.Save(stream);

			stream.WriteByte(26);
			stream.WriteByte(0);
		}

		/// <summary>
		/// The DocumentDataSchema stored in the header.
		/// </summary>
		[
		Description("The DocumentDataSchema stored in the header.")
		]
		public DocumentDataSchema DataSchema
		{
			get
			{
				return dataSchema;
			}
			set
			{
				dataSchema = value;
			}
		}

		/// <summary>
		/// The document's file signature stored in the header.
		/// </summary>
		[
		Description("The document's file signature stored in the header.")
		]
		public string FileSignature
		{
			get
			{
				return fileSignature;
			}
			set
			{
				fileSignature = value;
			}
		}

		/// <summary>
		/// The document's file type stored in the header.
		/// </summary>
		[
		Description("The document's file type stored in the header.")
		]
		public string FileType
		{
			get
			{
				return fileType;
			}
			set
			{
				fileType = value;
			}
		}

		/// <summary>
		/// The global properties dictionary of properties in the global property bag.
		/// </summary>
		[
		Description("The global properties dictionary of properties in the global property bag.")
		]
		public StringDictionary GlobalProperties
		{
			get
			{
				return globalProperties;
			}
		}

		/// <summary>
		/// The document data schema's version stored in the header.
		/// </summary>
		[
		Description("The document data schema's version stored in the header.")
		]
		public int SchemaVersion
		{
			get
			{
				return dataSchemaVersion;
			}
			set
			{
				dataSchemaVersion = value;
			}
		}
	} // class XmlDocumentHeader
} // Namespace

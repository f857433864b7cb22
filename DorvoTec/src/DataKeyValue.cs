/*
 * Holds one key/value string pair and a data name, and writes them to the archive and reads them
 * back as three strings in a fixed order with no version stamp. The public constructor also
 * assigns a new Guid, which is not part of the archived data.
 */
using System ;
using IxdaLio.Serialization;

namespace DorvoTec
{
	// KeyValue and Data - Table
	/// <summary>
	/// Object of key [string] and value [string] is stored.
	/// </summary>
	[Serializable]
	public class DataKeyValue:System.ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Set only by the public constructor, so an instance built by the archive constructor gets
		/// no new id.
		/// </summary>
		private System.Guid objectId;

		public string key_ = "" ;
		public string value_ = "" ;
		public string dataname = "";

		public DataKeyValue(string _key_,string _value_)
		{
			this.key_ = _key_;
			this.value_ = _value_;
			objectId = System.Guid.NewGuid();
		}

		protected DataKeyValue( StructuredDeserializationArchive archive )
		{
		}

		/// <summary>
		/// Object -> Stream
		/// </summary>
		/// <param name="archive"></param>
		public void Serialize(StructuredSerializationArchive archive)
		{
			// No version is written, so Deserialize has to read exactly these three strings in
			// this order.
			archive.Write(key_);
			archive.Write(value_);
			archive.Write(dataname);

		}

		/// <summary>
		/// Stream -> Object
		/// </summary>
		/// <param name="archive"></param>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			key_ = archive.ReadString();
			value_ = archive.ReadString();
			dataname = archive.ReadString();
		}

		bool deserializing = false;

		public bool Deserializing
		{
			get
			{
				return this.deserializing;
			}
			set
			{
				this.deserializing = value ;
			}
		}
	
		// キャスト可能なオブジェクトのコピーを作る
		public object Clone()
		{
			// MemberwiseClone also copies objectId, so the clone has the same id as the original.
			// Strings are immutable, so sharing them does not tie the two objects together.
			DataKeyValue newKeyValue = this.MemberwiseClone() as DataKeyValue; 
			newKeyValue.key_ = key_;
			newKeyValue.value_ = value_;
			newKeyValue.dataname = dataname;
			return newKeyValue;
		}


		public string DataName
		{
			get
			{
				return this.dataname ;
			}

			set
			{
				this.dataname = value;
			}
		}

		public string Key
		{
			get
			{
				return this.key_ ;
			}

			set
			{
				this.key_ = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value_ ;
			}

			set
			{
				this.value_ = value;
			}
		}
	}
}

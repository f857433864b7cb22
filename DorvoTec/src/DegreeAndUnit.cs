/*
 * Holds an angle as a degree string and a unit string, with change notifications and a versioned
 * archive format. Each setter acts only when the new text differs from the stored text. It then
 * raises the inherited changing and changed events around the assignment, unless the inherited
 * FromConvert flag is set. Serialize and Deserialize handle the two strings in the same fixed
 * order after a version stamp.
 */
using System;
using System.ComponentModel;
using IxdaLio.Serialization;


namespace DorvoTec
{
	/// <summary>
	/// Value object consisting of a double and a unit string.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(DegreeAndUnitConverter))]
	public class DegreeAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		public DegreeAndUnit( )
		{
			objectId = Guid.NewGuid();
		}

		/// <summary>
		/// Values built by a type converter set FromConvert, so they change silently; both setters
		/// route through these wrappers.
		/// </summary>
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if(!fromConvert)
			{
				RaisePropertyChangingEvent(name);
			}
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if(!fromConvert)
			{
				RaisePropertyChangedEvent(name);
			}
		}

		[Description("The degree.")]
		public string Degree
		{
			set 
			{
				if (this.degree != value)
				{
					RaisePropertyChangingEvent("Degree", FromConvert);
					this.degree = value; 
					RaisePropertyChangedEvent("Degree", FromConvert);
				}
			}
			get {return this.degree; }
		}


		[TypeConverter(typeof(DegreeUnitConverter))]
		public string Unit
		{
			set 
			{
				if (value != this.unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					this.unit = value; 
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
			get {return this.unit; }
		}

		private Guid objectId;
		private bool deserializing;
		private string degree="0.0";
		private string unit="degree";

		#region ISerializable Members

		
			
		[System.ComponentModel.Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return this.objectId;
			}
		}


		protected DegreeAndUnit( StructuredDeserializationArchive archive )
		{
		}

		public void Serialize( StructuredSerializationArchive archive )
		{
			// The version stamp comes first, then degree, then unit; Deserialize reads them back
			// in that same order.
			archive.WriteVersion( 2, 0, 0, 0 );

			archive.Write( this.degree );
			archive.Write( this.unit );	
		}

		public void Deserialize( StructuredDeserializationArchive archive )
		{
			int version = archive.ReadVersion( 2, 0, 0, 0 );
			this.degree = archive.ReadString();
			this.unit = archive.ReadString();
		}

		#endregion

		[System.ComponentModel.Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// This is a shallow copy, so the clone carries the same ObjectId as the original.
		/// </summary>
		public object Clone( )
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}

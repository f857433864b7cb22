namespace IxdaLio.Serialization
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;

	using IxdaLio.Utility;

	/// <summary>
	/// Structured Deserialization Archive class. Reads the data of one object from a stream, in the
	/// order a StructuredSerializationArchive wrote it. Objects are read through the serialization
	/// storage of the context.
	/// </summary>
	[
	Description("Structured Deserialization Archive class.")
	]
	public class StructuredDeserializationArchive
	{
		/// <summary>
		/// The context of the archive (null for the last-chance handler).
		/// </summary>
		[
		Description("The context of the archive (null for the last-chance handler).")
		]
		private StructuredDeserializationContext context;

		/// <summary>
		/// The reader on the stream.
		/// </summary>
		[
		Description("The reader on the stream.")
		]
		private BinaryReader reader;

		/// <summary>
		/// The stream the archive reads from.
		/// </summary>
		[
		Description("The stream the archive reads from.")
		]
		private Stream stream;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public StructuredDeserializationArchive(Stream stream, StructuredDeserializationContext context)
		{
			this.stream = stream;
			this.context = context;
			this.reader = new BinaryReader(stream);
		}

		/// <summary>
		/// Reads a boolean.
		/// </summary>
		[
		Description("Reads a boolean.")
		]
		public bool ReadBoolean()
		{
			return this.reader.ReadBoolean();
		}

		/// <summary>
		/// Reads a byte.
		/// </summary>
		[
		Description("Reads a byte.")
		]
		public byte ReadByte()
		{
			return this.reader.ReadByte();
		}

		/// <summary>
		/// Reads a color.
		/// </summary>
		[
		Description("Reads a color.")
		]
		public Color ReadColor()
		{
			switch (this.reader.ReadByte())
			{
				case 0:
					return Color.Empty;
				case 1:
					return Color.FromKnownColor((KnownColor) this.reader.ReadInt32());
				default:
					return Color.FromArgb(this.reader.ReadInt32());
			}
		}

		/// <summary>
		/// Reads a date and time.
		/// </summary>
		[
		Description("Reads a date and time.")
		]
		public DateTime ReadDateTime()
		{
			return DateTime.FromBinary(this.reader.ReadInt64());
		}

		/// <summary>
		/// Reads a double-precision number.
		/// </summary>
		[
		Description("Reads a double-precision number.")
		]
		public double ReadDouble()
		{
			return this.reader.ReadDouble();
		}

		/// <summary>
		/// Reads a GUID.
		/// </summary>
		[
		Description("Reads a GUID.")
		]
		public Guid ReadGuid()
		{
			byte[] bytes = this.reader.ReadBytes(16);

			if (bytes.Length != 16)
			{
				throw new EndOfStreamException();
			}

			return new Guid(bytes);
		}

		/// <summary>
		/// Reads a 32-bit integer.
		/// </summary>
		[
		Description("Reads a 32-bit integer.")
		]
		public int ReadInt32()
		{
			return this.reader.ReadInt32();
		}

		/// <summary>
		/// Reads a 64-bit integer.
		/// </summary>
		[
		Description("Reads a 64-bit integer.")
		]
		public long ReadInt64()
		{
			return this.reader.ReadInt64();
		}

		/// <summary>
		/// Reads an object written by WriteObject.
		/// </summary>
		[
		Description("Reads an object written by WriteObject.")
		]
		public object ReadObject()
		{
			switch ((SerializationMethod) this.reader.ReadByte())
			{
				case SerializationMethod.NullObject:
					return null;

				case SerializationMethod.Value:
					return this.ReadValue();

				default:
					// The storage reads the method byte again.
					this.stream.Seek(-1, SeekOrigin.Current);
					return this.Storage.LoadObject(this.stream);
			}
		}

		/// <summary>
		/// Reads a single-precision number.
		/// </summary>
		[
		Description("Reads a single-precision number.")
		]
		public float ReadSingle()
		{
			return this.reader.ReadSingle();
		}

		/// <summary>
		/// Reads a string, which may be null.
		/// </summary>
		[
		Description("Reads a string, which may be null.")
		]
		public string ReadString()
		{
			if (this.reader.ReadBoolean())
			{
				return this.reader.ReadString();
			}

			return null;
		}

		/// <summary>
		/// Reads a basic value or an enumeration after its method byte.
		/// </summary>
		[
		Description("Reads a basic value or an enumeration after its method byte.")
		]
		private object ReadValue()
		{
			switch ((ArchiveValueType) this.reader.ReadByte())
			{
				case ArchiveValueType.Boolean: return this.ReadBoolean();
				case ArchiveValueType.Byte: return this.ReadByte();
				case ArchiveValueType.Int16: return this.reader.ReadInt16();
				case ArchiveValueType.Int32: return this.ReadInt32();
				case ArchiveValueType.Int64: return this.ReadInt64();
				case ArchiveValueType.Single: return this.ReadSingle();
				case ArchiveValueType.Double: return this.ReadDouble();
				case ArchiveValueType.DateTime: return this.ReadDateTime();
				case ArchiveValueType.String: return this.ReadString();
				case ArchiveValueType.Guid: return this.ReadGuid();
				case ArchiveValueType.Color: return this.ReadColor();
				case ArchiveValueType.Enum:
					int typeHash = this.ReadInt32();

					if (this.Storage.TypeDictionary.Contains(typeHash) == false)
					{
						throw new System.Exception("Serialized type hash not found in the type dictionary during deserialization");
					}

					return Enum.ToObject(this.Storage.TypeDictionary[typeHash].Type, this.ReadInt64());
				default:
					throw new System.Exception("Unhandled value type in serialized data");
			}
		}

		/// <summary>
		/// Reads the version of the data that follows and returns it (see DottedVersion.BuildVersion).
		/// The arguments are the current version, which the stored one must not be newer than.
		/// </summary>
		[
		Description("Reads the version of the data that follows and returns it.")
		]
		public int ReadVersion(byte major, byte minor, byte variant, byte revision)
		{
			int version = this.ReadInt32();
			int currentVersion = DottedVersion.BuildVersion(major, minor, variant, revision);

			if (version > currentVersion)
			{
				throw new System.Exception("Cannot deserialize, serialized version " + DottedVersion.ToString(version) + " newer than current version " + DottedVersion.ToString(currentVersion));
			}

			return version;
		}

		/// <summary>
		/// The context of the archive (null for the last-chance handler).
		/// </summary>
		[
		Description("The context of the archive (null for the last-chance handler).")
		]
		public StructuredDeserializationContext Context
		{
			get
			{
				return this.context;
			}
		}

		/// <summary>
		/// The serialization storage that reads the objects.
		/// </summary>
		[
		Description("The serialization storage that reads the objects.")
		]
		private SerializationStorage Storage
		{
			get
			{
				if (this.context == null || this.context.Storage == null)
				{
					throw new System.Exception("Cannot read an object from an archive without a serialization storage");
				}

				return this.context.Storage;
			}
		}
	} // class StructuredDeserializationArchive
} // Namespace

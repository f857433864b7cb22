namespace IxdaLio.Serialization
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.IO;

	using IxdaLio.Utility;

	/// <summary>
	/// Structured Serialization Archive class. Writes the data of one object into a stream, in the
	/// order a StructuredDeserializationArchive reads it back. Basic values are written bare (no
	/// type code); objects are written through the serialization storage of the context.
	/// </summary>
	[
	Description("Structured Serialization Archive class.")
	]
	public class StructuredSerializationArchive
	{
		/// <summary>
		/// The context of the archive (null for the last-chance handler).
		/// </summary>
		[
		Description("The context of the archive (null for the last-chance handler).")
		]
		private StructuredSerializationContext context;

		/// <summary>
		/// The stream the archive writes to.
		/// </summary>
		[
		Description("The stream the archive writes to.")
		]
		private Stream stream;

		/// <summary>
		/// The writer on the stream.
		/// </summary>
		[
		Description("The writer on the stream.")
		]
		private BinaryWriter writer;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public StructuredSerializationArchive(Stream stream, StructuredSerializationContext context)
		{
			this.stream = stream;
			this.context = context;
			this.writer = new BinaryWriter(stream);
		}

		/// <summary>
		/// Writes a boolean.
		/// </summary>
		[
		Description("Writes a boolean.")
		]
		public void Write(bool value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// Writes a byte.
		/// </summary>
		[
		Description("Writes a byte.")
		]
		public void Write(byte value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// Writes a 32-bit integer (a short argument is written this way too).
		/// </summary>
		[
		Description("Writes a 32-bit integer (a short argument is written this way too).")
		]
		public void Write(int value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// Writes a 64-bit integer.
		/// </summary>
		[
		Description("Writes a 64-bit integer.")
		]
		public void Write(long value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// Writes a single-precision number.
		/// </summary>
		[
		Description("Writes a single-precision number.")
		]
		public void Write(float value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// Writes a double-precision number.
		/// </summary>
		[
		Description("Writes a double-precision number.")
		]
		public void Write(double value)
		{
			this.writer.Write(value);
		}

		/// <summary>
		/// Writes a string, which may be null.
		/// </summary>
		[
		Description("Writes a string, which may be null.")
		]
		public void Write(string value)
		{
			this.writer.Write(value != null);

			if (value != null)
			{
				this.writer.Write(value);
			}
		}

		/// <summary>
		/// Writes a GUID.
		/// </summary>
		[
		Description("Writes a GUID.")
		]
		public void Write(Guid value)
		{
			this.writer.Write(value.ToByteArray());
		}

		/// <summary>
		/// Writes a date and time.
		/// </summary>
		[
		Description("Writes a date and time.")
		]
		public void Write(DateTime value)
		{
			this.writer.Write(value.ToBinary());
		}

		/// <summary>
		/// Writes a color: empty, a known color by its name, or any other color by its ARGB value.
		/// </summary>
		[
		Description("Writes a color: empty, a known color by its name, or any other color by its ARGB value.")
		]
		public void Write(Color value)
		{
			if (value.IsEmpty)
			{
				this.writer.Write((byte) 0);
			}
			else if (value.IsKnownColor)
			{
				this.writer.Write((byte) 1);
				this.writer.Write((int) value.ToKnownColor());
			}
			else
			{
				this.writer.Write((byte) 2);
				this.writer.Write(value.ToArgb());
			}
		}

		/// <summary>
		/// Writes an object: null, an object with a serialization interface (through the storage),
		/// a basic value or an enumeration, or else through the storage's last-chance handler.
		/// </summary>
		[
		Description("Writes an object.")
		]
		public void WriteObject(object instance)
		{
			if (instance == null)
			{
				this.writer.Write((byte) SerializationMethod.NullObject);
			}
			else if (instance is IStructuredSerialization || instance is IReferenceSerialization || instance is IInlineSerialization)
			{
				this.Storage.SaveObject(this.stream, instance);
			}
			else if (instance is Enum)
			{
				this.writer.Write((byte) SerializationMethod.Value);
				this.writer.Write((byte) ArchiveValueType.Enum);
				this.writer.Write(this.Storage.TypeDictionary.Add(instance.GetType()));
				this.writer.Write(Convert.ToInt64(instance, CultureInfo.InvariantCulture));
			}
			else if (!this.WriteValue(instance))
			{
				// Without a last-chance handler the storage refuses the object.
				this.Storage.SaveObject(this.stream, instance, this.Storage.LastChanceHandler != null);
			}
		}

		/// <summary>
		/// Writes a basic value with its method byte and type code; false if the type is not a basic one.
		/// </summary>
		[
		Description("Writes a basic value with its method byte and type code; false if the type is not a basic one.")
		]
		private bool WriteValue(object instance)
		{
			ArchiveValueType valueType;

			switch (Type.GetTypeCode(instance.GetType()))
			{
				case TypeCode.Boolean: valueType = ArchiveValueType.Boolean; break;
				case TypeCode.Byte: valueType = ArchiveValueType.Byte; break;
				case TypeCode.Int16: valueType = ArchiveValueType.Int16; break;
				case TypeCode.Int32: valueType = ArchiveValueType.Int32; break;
				case TypeCode.Int64: valueType = ArchiveValueType.Int64; break;
				case TypeCode.Single: valueType = ArchiveValueType.Single; break;
				case TypeCode.Double: valueType = ArchiveValueType.Double; break;
				case TypeCode.DateTime: valueType = ArchiveValueType.DateTime; break;
				case TypeCode.String: valueType = ArchiveValueType.String; break;
				default:
					if (instance is Guid)
					{
						valueType = ArchiveValueType.Guid;
					}
					else if (instance is Color)
					{
						valueType = ArchiveValueType.Color;
					}
					else
					{
						return false;
					}
					break;
			}

			this.writer.Write((byte) SerializationMethod.Value);
			this.writer.Write((byte) valueType);

			switch (valueType)
			{
				case ArchiveValueType.Int16: this.writer.Write((short) instance); break;
				case ArchiveValueType.Boolean: this.Write((bool) instance); break;
				case ArchiveValueType.Byte: this.Write((byte) instance); break;
				case ArchiveValueType.Int32: this.Write((int) instance); break;
				case ArchiveValueType.Int64: this.Write((long) instance); break;
				case ArchiveValueType.Single: this.Write((float) instance); break;
				case ArchiveValueType.Double: this.Write((double) instance); break;
				case ArchiveValueType.DateTime: this.Write((DateTime) instance); break;
				case ArchiveValueType.String: this.Write((string) instance); break;
				case ArchiveValueType.Guid: this.Write((Guid) instance); break;
				default: this.Write((Color) instance); break;
			}

			return true;
		}

		/// <summary>
		/// Writes the version of the data that follows (see DottedVersion.BuildVersion).
		/// </summary>
		[
		Description("Writes the version of the data that follows.")
		]
		public void WriteVersion(byte major, byte minor, byte variant, byte revision)
		{
			this.Write(DottedVersion.BuildVersion(major, minor, variant, revision));
		}

		/// <summary>
		/// The context of the archive (null for the last-chance handler).
		/// </summary>
		[
		Description("The context of the archive (null for the last-chance handler).")
		]
		public StructuredSerializationContext Context
		{
			get
			{
				return this.context;
			}
		}

		/// <summary>
		/// The serialization storage that writes the objects.
		/// </summary>
		[
		Description("The serialization storage that writes the objects.")
		]
		private SerializationStorage Storage
		{
			get
			{
				if (this.context == null || this.context.Storage == null)
				{
					throw new System.Exception("Cannot write an object into an archive without a serialization storage");
				}

				return this.context.Storage;
			}
		}
	} // class StructuredSerializationArchive
} // Namespace

namespace IxdaLio.Serialization
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Dotted Version structure. A version "major.minor.variant.revision" packed into one integer,
	/// one byte per field with the major version in the highest byte, so that packed versions
	/// compare in the same order as the dotted versions.
	/// </summary>
	[
	Description("Dotted Version structure.")
	]
	public struct DottedVersion
	{
		/// <summary>
		/// The packed version.
		/// </summary>
		[
		Description("The packed version.")
		]
		private int version;

		/// <summary>
		/// Constructor.
		/// </summary>
		[
		Description("Constructor.")
		]
		public DottedVersion(int version)
		{
			this.version = version;
		}

		/// <summary>
		/// Packs the four fields of a dotted version into one integer.
		/// </summary>
		[
		Description("Packs the four fields of a dotted version into one integer.")
		]
		public static int BuildVersion(byte major, byte minor, byte variant, byte revision)
		{
			return (major << 24) | (minor << 16) | (variant << 8) | revision;
		}

		/// <summary>
		/// Parses a dotted version string ("2.0.0.1"); missing fields count as 0.
		/// </summary>
		[
		Description("Parses a dotted version string; missing fields count as 0.")
		]
		public static int FromString(string text)
		{
			string[] fields = text.Trim().Split('.');

			if (fields.Length > 4)
			{
				throw new FormatException("Invalid dotted version " + text);
			}

			byte[] values = new byte[4];

			for (int i = 0; i < fields.Length; i++)
			{
				values[i] = Byte.Parse(fields[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			}

			return BuildVersion(values[0], values[1], values[2], values[3]);
		}

		/// <summary>
		/// Formats a packed version as a dotted version string.
		/// </summary>
		[
		Description("Formats a packed version as a dotted version string.")
		]
		public static string ToString(int version)
		{
			return ((version >> 24) & 0xFF) + "." + ((version >> 16) & 0xFF) + "." + ((version >> 8) & 0xFF) + "." + (version & 0xFF);
		}

		/// <summary>
		/// Formats this version as a dotted version string.
		/// </summary>
		[
		Description("Formats this version as a dotted version string.")
		]
		public override string ToString()
		{
			return ToString(this.version);
		}

		/// <summary>
		/// Converts a packed version (as ReadVersion returns it) to a dotted version.
		/// </summary>
		[
		Description("Converts a packed version to a dotted version.")
		]
		public static implicit operator DottedVersion(int version)
		{
			return new DottedVersion(version);
		}

		/// <summary>
		/// Converts a dotted version to its packed integer, so it compares with BuildVersion results.
		/// </summary>
		[
		Description("Converts a dotted version to its packed integer.")
		]
		public static implicit operator int(DottedVersion version)
		{
			return version.version;
		}
	} // struct DottedVersion
} // Namespace

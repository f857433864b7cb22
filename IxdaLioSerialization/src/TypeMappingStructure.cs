namespace IxdaLio.Serialization
{
	using System.ComponentModel;

	/// <summary>
	/// Type Mapping Structure class.
	/// </summary>
	[
	Description("Type Mapping Structure class.")
	]
	internal class TypeMappingStructure
	{
		/// <summary>
		/// The new assembly name.
		/// </summary>
		[
		Description("The new assembly name.")
		]
		private string newAssembly;

		/// <summary>
		/// The new type name.  This is the fully qualified type name.
		/// </summary>
		[
		Description("The new type name.  This is the fully qualified type name.")
		]
		private string newType;

		/// <summary>
		/// The old assembly name.
		/// </summary>
		[
		Description("The old assembly name.")
		]
		private string oldAssembly;

		/// <summary>
		/// Flag to indicate if the old assembly name is a wildcard.
		/// </summary>
		[
		Description("Flag to indicate if the old assembly name is a wildcard.")
		]
		private bool oldAssemblyIsWildcard = false;

		/// <summary>
		/// The old type name.  This is the fully qualified type name.
		/// </summary>
		[
		Description("The old type name.  This is the fully qualified type name.")
		]
		private string oldType;

		/// <summary>
		/// The new assembly name.
		/// </summary>
		[
		Description("The new assembly name.")
		]
		public string NewAssembly
		{
			get
			{
				return newAssembly;
			}
			set
			{
				newAssembly = value;
			}
		}

		/// <summary>
		/// The new type name.  This is the fully qualified type name.
		/// </summary>
		[
		Description("The new type name.  This is the fully qualified type name.")
		]
		public string NewType
		{
			get
			{
				return newType;
			}
			set
			{
				newType = value;
			}
		}

		/// <summary>
		/// The old assembly name.
		/// </summary>
		[
		Description("The old assembly name.")
		]
		public string OldAssembly
		{
			get
			{
				return oldAssembly;
			}
			set
			{
				oldAssembly = value;
			}
		}

		/// <summary>
		/// Flag to indicate if the old assembly name is a wildcard.
		/// </summary>
		[
		Description("Flag to indicate if the old assembly name is a wildcard.")
		]
		public bool OldAssemblyIsWildcard
		{
			get
			{
				return oldAssemblyIsWildcard;
			}
			set
			{
				oldAssemblyIsWildcard = value;
			}
		}

		/// <summary>
		/// The old type name.  This is the fully qualified type name.
		/// </summary>
		[
		Description("The old type name.  This is the fully qualified type name.")
		]
		public string OldType
		{
			get
			{
				return oldType;
			}
			set
			{
				oldType = value;
			}
		}
	} // class TypeMappingStructure
} // Namespace

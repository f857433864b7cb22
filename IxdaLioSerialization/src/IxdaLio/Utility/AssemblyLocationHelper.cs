namespace IxdaLio.Utility
{
	using System;
	using System.ComponentModel;
	using System.IO;

	/// <summary>
	/// Assembly Location Helper class.
	/// </summary>
	[
	Description("Assembly Location Helper class.")
	]
	public static class AssemblyLocationHelper
	{
		/// <summary>
		/// Gets the folder the IxdaLio assemblies were loaded from (where they stand, not a shadow copy).
		/// </summary>
		[
		Description("Gets the folder the IxdaLio assemblies were loaded from.")
		]
		public static string GetAssemblyPath()
		{
			return Path.GetDirectoryName(new Uri(typeof(AssemblyLocationHelper).Assembly.CodeBase).LocalPath);
		}
	} // class AssemblyLocationHelper
} // Namespace

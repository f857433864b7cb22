namespace IxdaLio.Serialization
{
	using System;
	using System.IO;
	using System.ComponentModel;

	/// <summary>
	/// Type Mapping Helper class.
	/// </summary>
	[
	Description("Type Mapping Helper class.")
	]
	public class TypeMappingHelper
	{
		/// <summary>
		/// The old ToolBox assembly prefix.
		/// </summary>
		[
		Description("The old ToolBox assembly prefix.")
		] 
		private const string NewDiagrammingAssemblyPrefix = "IxdaLio.";

		/// <summary>
		/// The old ToolBox type prefix.
		/// </summary>
		[
		Description("The old ToolBox type prefix.")
		] 
		private const string NewDiagrammingTypePrefix = "IxdaLio.";

		/// <summary>
		/// The old ToolBox assembly prefix.
		/// </summary>
		[
		Description("The old ToolBox assembly prefix.")
		] 
		private const string NewToolBoxAssemblyPrefix = "IxdaLio.ToolBox.";

		/// <summary>
		/// The old ToolBox type prefix.
		/// </summary>
		[
		Description("The old ToolBox type prefix.")
		] 
		private const string NewToolBoxTypePrefix = "IxdaLio.ToolBox.";

		/// <summary>
		/// The old ToolBox assembly prefix.
		/// </summary>
		[
		Description("The old ToolBox assembly prefix.")
		] 
		private const string OldDiagrammingAssemblyPrefix = "Dundas.Diagramming.";

		/// <summary>
		/// The old ToolBox type prefix.
		/// </summary>
		[
		Description("The old ToolBox type prefix.")
		] 
		private const string OldDiagrammingTypePrefix = "Dundas.Diagramming.";

		/// <summary>
		/// The old ToolBox assembly prefix.
		/// </summary>
		[
		Description("The old ToolBox assembly prefix.")
		] 
		private const string OldToolBoxAssemblyPrefix = "Dundas.ToolBox.";

		/// <summary>
		/// The old ToolBox type prefix.
		/// </summary>
		[
		Description("The old ToolBox type prefix.")
		] 
		private const string OldToolBoxTypePrefix = "Dundas.ToolBox.";

		/// <summary>
		/// Private constructor to prevent instances.
		/// </summary>
		[
		Description("Private constructor to prevent instances.")
		] 
		private TypeMappingHelper()
		{
		}

		/// <summary>
		/// Map a Dundas assembly file name to a Bravotor assembly file name.
		/// </summary>
		[
		Description("Map a Dundas assembly file name to a Bravotor assembly file name.")
		] 
		public static string MapAssemblyFileFromDundasToBravotor(string typeAssemblyFile)
		{
			string assemblyName = System.IO.Path.GetFileNameWithoutExtension(typeAssemblyFile);
			string result = TypeMappingHelper.MapAssemblyFromDundasToBravotor(assemblyName);

			return Path.Combine(Path.GetDirectoryName(typeAssemblyFile), result + Path.GetExtension(typeAssemblyFile));
		}

		/// <summary>
		/// Map a Dundas assembly name to a Bravotor assembly name.
		/// </summary>
		[
		Description("Map a Dundas assembly name to a Bravotor assembly name.")
		] 
		public static string MapAssemblyFromDundasToBravotor(string typeAssemblyName)
		{
			if (typeAssemblyName.ToLower().StartsWith(TypeMappingHelper.OldDiagrammingAssemblyPrefix.ToLower()))
			{
				typeAssemblyName = TypeMappingHelper.NewDiagrammingAssemblyPrefix + typeAssemblyName.Substring(TypeMappingHelper.OldDiagrammingAssemblyPrefix.Length);
			}

			if (typeAssemblyName.ToLower().StartsWith(TypeMappingHelper.OldToolBoxAssemblyPrefix.ToLower()))
			{
				typeAssemblyName = TypeMappingHelper.NewToolBoxAssemblyPrefix + typeAssemblyName.Substring(TypeMappingHelper.OldToolBoxAssemblyPrefix.Length);
			}

			return typeAssemblyName;
		}

		/// <summary>
		/// Map a Dundas type name to a Bravotor type name.
		/// </summary>
		[
		Description("Map a Dundas type name to a Bravotor type name.")
		] 
		public static string MapTypeFromDundasToBravotor(string typeName)
		{
			if (typeName.StartsWith(TypeMappingHelper.OldDiagrammingTypePrefix))
			{
				typeName = TypeMappingHelper.NewDiagrammingTypePrefix + typeName.Substring(TypeMappingHelper.OldDiagrammingTypePrefix.Length);
			}

			if (typeName.StartsWith(TypeMappingHelper.OldToolBoxTypePrefix))
			{
				typeName = TypeMappingHelper.NewToolBoxTypePrefix + typeName.Substring(TypeMappingHelper.OldToolBoxTypePrefix.Length);
			}

			return typeName;
		}
	} // class TypeMappingHelper
} // Namespace

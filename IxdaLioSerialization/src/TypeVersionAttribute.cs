/*
 * Holds two versions for a class or struct: a current version and a backward-compatible version.
 * Both are stored as System.Version and exposed as strings. Every string passed to a constructor
 * or setter is parsed with new Version, so malformed text throws.
 */
namespace IxdaLio.Serialization
{
	using System;

	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited=false, AllowMultiple=false)]
	public class TypeVersionAttribute : Attribute
	{
		private Version backwardCompatibleVersion;
		private Version currentVersion;

		/// <summary>
		/// With no arguments, both versions default to 1.0.0.0. With one argument, only the
		/// backward-compatible version keeps that default.
		/// </summary>
		public TypeVersionAttribute() : base()
		{
			currentVersion = new Version(1,0,0,0);
			backwardCompatibleVersion = new Version(1,0,0,0);
		}

		public TypeVersionAttribute(string currentVersion) : base()
		{
			this.currentVersion = new Version(currentVersion);
			backwardCompatibleVersion = new Version(1,0,0,0);
		}

		public TypeVersionAttribute(string currentVersion, string backwardCompatibleVersion) : base()
		{
			this.currentVersion = new Version(currentVersion);
			this.backwardCompatibleVersion = new Version(backwardCompatibleVersion);
		}

		public string BackwardCompatibleVersion
		{
			get
			{
				return backwardCompatibleVersion.ToString();
			}
			set
			{
				backwardCompatibleVersion = new Version(value);
			}
		}

		public string CurrentVersion
		{
			get
			{
				return currentVersion.ToString();
			}
			set
			{
				currentVersion = new Version(value);
			}
		}
	}
}

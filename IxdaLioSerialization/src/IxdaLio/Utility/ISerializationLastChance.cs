namespace IxdaLio.Utility
{
	using System.ComponentModel;

	using IxdaLio.Serialization;

	/// <summary>
	/// Serialization Last Chance interface. Saves and loads objects that have no serialization
	/// interface. The archives it gets have no context.
	/// </summary>
	[
	Description("Serialization Last Chance interface.")
	]
	public interface ISerializationLastChance
	{
		/// <summary>
		/// Loads an object. The archive stands on the method byte that SaveObject wrote first.
		/// </summary>
		[
		Description("Loads an object. The archive stands on the method byte that SaveObject wrote first.")
		]
		object LoadObject(StructuredDeserializationArchive archive, int serializationMethod);

		/// <summary>
		/// Saves an object. The handler writes the method byte first (archive.Write((byte)serializationMethod)),
		/// so that SerializationStorage.LoadObject hands the data back to it.
		/// </summary>
		[
		Description("Saves an object. The handler writes the method byte first.")
		]
		void SaveObject(StructuredSerializationArchive archive, int serializationMethod, object instance);
	} // interface ISerializationLastChance
} // Namespace

namespace IxdaLio.Utility
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Serialization Service Provider interface. Gives the objects being (de)serialized access to
	/// the services of the host through SerializationStorage.ServiceProvider.
	/// </summary>
	[
	Description("Serialization Service Provider interface.")
	]
	public interface ISerializationServiceProvider : IServiceProvider
	{
	} // interface ISerializationServiceProvider
} // Namespace

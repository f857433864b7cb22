using System;
using System.ComponentModel;
using System.Xml;

namespace IxdaLio.Registrar
{
	/// <summary>IRegistryComponent interface and events</summary>
	public interface IRegistryComponent
	{
		/// <summary>The name for this registry component.</summary>
		[Description("The name for this registry component.")]
		string Name {get;}

		/// <summary>The RegistrationManager owner for this registry component.</summary>
		[Description("The RegistrationManager owner for this registry component.")]
		RegistrationManager Owner {get;set;}

		/// <summary>The registry folder for the registry component.</summary>
		[Description("The registry folder for the registry component.")]
		string RegistryFolder { get; set; }

		/// <summary>Loads the registry component from the given XML node.</summary>
		[Description("Loads the registry component from the given XML node.")]
		void LoadFromNode(XmlNode node);

		/// <summary>Saves the registry component to the given XML node.</summary>
		[Description("Saves the registry component to the given XML node.")]
		void SaveToNode(XmlNode node);

		/// <summary>The DirtyNotification event for the component.</summary>
		[Description("The DirtyNotification event for the component.")]
		event EventHandler DirtyNotification;
	}
}

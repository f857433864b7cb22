using System.ComponentModel;
using System.Collections;

namespace IxdaLio.Registrar
{
	/// <summary>Registry Component Dictionary class</summary>
	[Description("Registry Component Dictionary class")]
	public sealed class RegistryComponentDictionary:DictionaryBase
	{
		/// <summary>The registry manager which owns this component dictionary.</summary>
		[Description("The registry manager which owns this component dictionary.")]
		private RegistrationManager owner;

		/// <summary>The registry folder for this component dictionary.</summary>
		[Description("The registry folder for this component dictionary.")]
		private string registryFolder;

		/// <summary>Constructor</summary>
		[Description("Constructor")]
		public RegistryComponentDictionary(RegistrationManager owner, string registryFolder)
		{
			this.owner = owner;
			this.registryFolder = registryFolder;
		}

		/// <summary>Add a registry component</summary>
		[Description("Add a registry component")]
		public void Add(string name, IRegistryComponent component)
		{
			Dictionary.Add(name,component);
		}

		/// <summary>Check for a registry component</summary>
		[Description("Check for a registry component")]
		public bool Contains(string name)
		{
			return Dictionary.Contains(name);
		}

		/// <summary>Find first key for a registry component</summary>
		[Description("Find first key for a registry component")]
		public string FindFirst(IRegistryComponent component)
		{
			foreach (DictionaryEntry entry in Dictionary)
			{
				if (entry.Value == component)
				{
					return entry.Key as string;
				}
			}
			return null;
		}

		/// <summary>Handle the clear event</summary>
		[Description("Handle the clear event")]
		protected override void OnClear()
		{
			// Runs before the base clears the entries, so each component can still be reached for
			// detaching and disposal.
			foreach (DictionaryEntry entry in Dictionary)
			{
				//get the registry component
				IRegistryComponent component = entry.Value as IRegistryComponent;
				if (component != null)
			    {
					//unhook the component from this object
					owner.Unhook(component);

					//notify the component it's been removed
					component.Owner = null;
					component.RegistryFolder = null;

					//if it's disposable, dispose it
					System.IDisposable disposable = component as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}

			//clear contents
			base.OnClear();
		}

		/// <summary>Handle the insert event</summary>
		[Description("Handle the insert event")]
		protected override void OnInsert(object key, object item)
		{
			//insert item in the base
			base.OnInsert(key, item);

			//process the item being added
			IRegistryComponent component = item as IRegistryComponent;
			// Values that are not IRegistryComponent are stored without being hooked or given an
			// owner.
			if (component != null)
			{
				//hook component's events
				owner.Hook(component);

				//set the component's registry manager
				component.Owner = owner;
				component.RegistryFolder = registryFolder;
			}
		}

		/// <summary>Handle the remove event</summary>
		[Description("Handle the remove event")]
		protected override void OnRemove(object key, object item)
		{
			//process the item being removed
			IRegistryComponent component = item as IRegistryComponent;
			// The component is detached and disposed before the entry leaves the base dictionary,
			// and it must not be reused afterwards.
			if (component != null)
			{
				//unhook component's events
				owner.Unhook(component);

				//set the component's registry manager
				component.Owner = null;
				component.RegistryFolder = null;

				//if it's disposable, dispose it
				System.IDisposable disposable = component as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			//remove item in the base
			base.OnRemove(key, item);
		}

		/// <summary>Handle the set event</summary>
		[Description("Handle the set event")]
		protected override void OnSet(object key, object oldItem, object newItem)
		{
			//process the object being taken away
			IRegistryComponent component;
			// The replaced item is detached but, unlike in remove and clear, not disposed.
			component = oldItem as IRegistryComponent;
			if (component != null)
			{
				//unhook component
				owner.Unhook(component);

				//set the component's registry manager
				component.Owner = null;
				component.RegistryFolder = null;
			}
			
			//set the item in the base
			base.OnSet(key, oldItem, newItem);

			//process the item being added
			component = newItem as IRegistryComponent;
			if (component != null)
			{
				//hook component's events
				owner.Hook(component);

				//set the component's registry manager
				component.Owner = owner;
				component.RegistryFolder = registryFolder;
			}
		}

		/// <summary>Remove a registry component</summary>
		[Description("Remove a registry component")]
		public void Remove(string name)
		{
			// Removing an absent name does nothing.
			Dictionary.Remove(name);
		}

		/// <summary>The IRegistryComponent at a specified name</summary>
		[Description("The IRegistryComponent at a specified name")]
		public IRegistryComponent this[string name]
		{
			get{return Dictionary[name] as IRegistryComponent;}
			set{Dictionary[name] = value;}
		}
	}
}

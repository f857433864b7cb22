using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using IxdaLio.Utility;

namespace IxdaLio.Registrar
{
	/// <summary>Registration Manager class</summary>
	public class RegistrationManager
	{
		/// <summary>Static instance of the registration manager.</summary>
		[Description("Static instance of the registration manager.")]
		private static RegistrationManager Instance = new RegistrationManager();

		/// <summary>Static flag to force the creation of a registry file if the file doesn't yet exist.</summary>
		[Description("Static flag to force the creation of a registry file if the file doesn't yet exist.")]
		public static bool ForceRegistryCreation = false;

		/// <summary>The 'in serialization' flag.</summary>
		[Description("The 'in serialization' flag.")]
		private bool inSerialization = false;

		/// <summary>The folder where this assembly exists</summary>
		[Description("The folder where this assembly exists")]
		private string Folder => AssemblyLocationHelper.GetAssemblyPath();

		/// <summary>The registry component dictionary map.</summary>
		[Description("The registry component dictionary map.")]
		private RegistrationInstanceMap componentDictionaryMap = new RegistrationInstanceMap();

		/// <summary>Private constructor.</summary>
		[Description("Private constructor.")]
		private RegistrationManager()
		{
			// Runs during static initialisation, so a load failure here surfaces as a type
			// initialisation error on first use of any static member.
			CreateComponentDictionary(Folder);
		}

		/// <summary>Adds a registry component to the system registry.</summary>
		[Description("Adds a registry component to the system registry.")]
		public static void AddRegistryComponent(IRegistryComponent component)
		{
			RegistrationManager.AddRegistryComponent(Instance.Folder, component);
		}

		/// <summary>Adds a registry component to the system registry.</summary>
		[Description("Adds a registry component to the system registry.")]
		public static void AddRegistryComponent(string folder, IRegistryComponent component)
		{
			// Every public static entry locks the single instance, serialising map changes and
			// file writes across threads.
			lock(Instance)
			{
				Instance.AddRegistryComponentToInstance(folder, component);
			}
		}

		/// <summary>Adds a registry component to the system registry instance.</summary>
		[Description("Adds a registry component to the system registry instance.")]
		private void AddRegistryComponentToInstance(string folder, IRegistryComponent component)
		{
			// A folder seen for the first time is loaded from its file before the duplicate check,
			// so names already on disk count as taken.
			if (!componentDictionaryMap.Contains(folder.ToLower()))
			{
				CreateComponentDictionary(folder);
			}

			if (componentDictionaryMap[folder.ToLower()].Contains(component.Name))
			{
				// Component names must be unique within a folder; adding one twice throws instead
				// of replacing it.
				throw new Exception("RegistrationManager already has " + component.Name + " component");
			}
			componentDictionaryMap[folder.ToLower()].Add(component.Name, component);
			// Writes the file straight away; SaveRegistry skips it when the file is absent and
			// ForceRegistryCreation is false.
			SaveRegistry(folder);
		}

		/// <summary>Creates the component dictionary for the given folder.</summary>
		[Description("Creates the component dictionary for the given folder.")]
		private void CreateComponentDictionary(string folder)
		{
			//create it
			RegistryComponentDictionary dictionary = new RegistryComponentDictionary(this, folder);
			
			//add it to the map
			componentDictionaryMap.Add(folder.ToLower(), dictionary);

			//load the contents from the registry-box folder
			LoadRegistry(folder);
		}

		/// <summary>The RegistryComponentDictionary for the system.</summary>
		[Description("The RegistryComponentDictionary for the system.")]
		public static RegistryComponentDictionary RegistryComponents => RegistrationManager.GetRegistryComponents(Instance.Folder);

		/// <summary>The RegistryComponentDictionary for the system.</summary>
		[Description("The RegistryComponentDictionary for the system.")]
		public static RegistryComponentDictionary GetRegistryComponents(string folder)
		{
			lock(Instance)
			{
				if (!Instance.componentDictionaryMap.Contains(folder.ToLower()))
				{
					Instance.CreateComponentDictionary(folder);
				}
				return Instance.componentDictionaryMap[folder.ToLower()];
			}
		}

		/// <summary>Hooks to the events of a registry component.</summary>
		[Description("Hooks to the events of a registry component.")]
		public void Hook(IRegistryComponent component)
		{
			if (component != null)
			{
				component.DirtyNotification += new EventHandler(this.OnComponentDirtyNotification);
			}
		}

		/// <summary>Loads a component from an XML node.</summary>
		[Description("Loads a component from an XML node.")]
		private void LoadComponent(string folder, XmlNode node)
		{
			//load the IRegistryComponent by ripping off the class strings and creating it
			AssemblyName assemblyName = new AssemblyName();
			// The assembly is looked up next to this assembly, not in the folder being loaded; the
			// stored name has ".dll" appended.
			assemblyName.CodeBase = Path.Combine(Folder, node.Attributes["Assembly"].Value + ".dll");
			// The type needs a public parameterless constructor; a missing type or constructor
			// throws a null reference that LoadRegistry wraps.
			IRegistryComponent registryComponent = Assembly.Load(assemblyName).GetType(node.Attributes["Type"].Value).GetConstructor(new Type[0]).Invoke(new object[0]) as IRegistryComponent;
			//create it's children
			if (registryComponent != null)
			{
				// Read before Add, because the key is the component's Name, which may come from
				// the node.
				registryComponent.LoadFromNode(node);

				//add it to our list
				componentDictionaryMap[folder.ToLower()].Add(registryComponent.Name, registryComponent);
			}
		}

		/// <summary>Loads the registry information.</summary>
		[Description("Loads the registry information.")]
		private void LoadRegistry(string folder)
               {
                    //load the file
                    string filename = Path.Combine(folder, "Registry.xml");
                    if (File.Exists(filename))
                    {
                         // Suppresses saves triggered by dirty notifications while components are
                         // rebuilt, so a half-loaded map is never written back.
                         inSerialization = true;
                         try
                         {
                              XmlDocument document = new XmlDocument();
                              // No external entities or DTDs are resolved while the file is read.
                              document.XmlResolver = null;
                              document.Load(filename);

                              //load the registry
                              if (document.DocumentElement.Name == "Registry")
                              {
                                   foreach (XmlNode node in document.DocumentElement.ChildNodes)
                                   {
                                        // Child nodes other than "Component" elements, such as
                                        // comments or whitespace, are skipped.
                                        if (node.Name == "Component")
                                        {
                                             LoadComponent(folder, node);
                                        }
                                   }
                              }
                         }
                         catch (Exception ex)
                         {
                              // Any load failure, including a duplicate name in the file, is
                              // rethrown wrapped; the dictionary already added to the map stays
                              // with whatever loaded.
                              throw new Exception("Failed to load the registry", ex);
                         }
                         finally
                         {
                              inSerialization = false;
                         }
                    }
               }
               /// <summary>Handles the IRegistryComponent's DirtyNotification event.</summary>
               [Description("Handles the IRegistryComponent's DirtyNotification event.")]
		private void OnComponentDirtyNotification(object sender, EventArgs e)
		{
			if (!inSerialization)
			{
				// The component's own folder decides which file is rewritten, so the write follows
				// the folder it was added under.
				SaveRegistry((sender as IRegistryComponent).RegistryFolder);
			}
		}

		/// <summary>Saves a component to the XML node.</summary>
		[Description("Saves a component to the XML node.")]
		private void SaveComponent(string folder, IRegistryComponent component, XmlNode node)
		{
			//save out the IRegistryComponent information to the node
			component.SaveToNode(node);

			//create an attribute for the object type
			XmlAttribute attribute;
			// Written after SaveToNode, so these two attributes must not be used by the component
			// for its own data.
			attribute = node.OwnerDocument.CreateAttribute("Assembly");
			// Only the simple assembly name is stored; LoadComponent rebuilds the path from it.
			attribute.Value = component.GetType().Assembly.GetName().Name;
			node.Attributes.Append(attribute);

			attribute = node.OwnerDocument.CreateAttribute("Type");
			attribute.Value = component.GetType().FullName;
			node.Attributes.Append(attribute);
		}

		/// <summary>Saves the registry information.</summary>
		[Description("Saves the registry information.")]
		private void SaveRegistry(string folder)
		{
			//save the file
			string filename = Path.Combine(folder, "Registry.xml");
			// Without ForceRegistryCreation, a folder with no existing file is never written.
			if (ForceRegistryCreation || File.Exists(filename))
			{
				try
				{
					XmlDocument document = new XmlDocument();
					
					XmlDocumentFragment fragment = document.CreateDocumentFragment();
					XmlNode nodeRoot = document.CreateElement("Registry");

					//add the root version
					XmlAttribute attribute = nodeRoot.OwnerDocument.CreateAttribute("Version");
					attribute.Value = "1.0.0.0";
					nodeRoot.Attributes.Append(attribute);	
	
					//add the components
					foreach (DictionaryEntry entry in componentDictionaryMap[folder.ToLower()])
					{
						XmlNode nodeComponent = nodeRoot.OwnerDocument.CreateElement("Component");
						SaveComponent(folder, entry.Value as IRegistryComponent, nodeComponent);
						nodeRoot.AppendChild(nodeComponent);
					}

					fragment.AppendChild(nodeRoot);
					document.AppendChild(fragment);

					//save the registry
					document.Save(filename);
				}
				catch (Exception ex)
				{
					// Save errors are swallowed unless ForceRegistryCreation is set, leaving the
					// file as it was.
					if (ForceRegistryCreation)
					{
						throw new Exception("Failed to save the registry", ex);
					}
				}
			}
		}

		/// <summary>Unhooks from the events of a registry component.</summary>
		[Description("Unhooks from the events of a registry component.")]
		public void Unhook(IRegistryComponent component)
		{
			if (component != null)
			{
				component.DirtyNotification -= new EventHandler(this.OnComponentDirtyNotification);
			}
		}
	}
}

/*
 * Tests the registration manager using a component that keeps a name and a setting as XML
 * attributes and raises its dirty event when changed. The manager is a single static instance, so
 * the first test adds and reads in two separate fresh application domains and passes the result
 * back as domain data. The other tests work in their own temporary folders. The checks cover
 * persistence in Registry.xml beside the assembly, rejection of a duplicate name, and rewriting
 * the file when a component reports itself dirty.
 */
using System;
using System.IO;
using System.Xml;
using IxdaLio.Registrar;
using IxdaLio.Utility;
using Xunit;

namespace CycadProcess.Tests.Registrar
{
	/// <summary>A registry component as a plug-in would write one.</summary>
	public class RegistryEntry : IRegistryComponent
	{
		public string Setting;

		public RegistryEntry() { }

		public RegistryEntry(string name, string setting) { Name = name; Setting = setting; }

		public string Name { get; private set; }

		public RegistrationManager Owner { get; set; }

		public string RegistryFolder { get; set; }

		public event EventHandler DirtyNotification;

		public void Change(string setting)
		{
			// Raising DirtyNotification after the change is what the last test relies on to have
			// the manager save again.
			Setting = setting;
			DirtyNotification?.Invoke(this, EventArgs.Empty);
		}

		public void LoadFromNode(XmlNode node)
		{
			// Both attributes must be present; a missing one makes the indexer return null and
			// Value throws.
			Name = node.Attributes["Name"].Value;
			Setting = node.Attributes["Setting"].Value;
		}

		public void SaveToNode(XmlNode node)
		{
			// Name and Setting are appended as attributes. The last test shows the manager also
			// writes a Type attribute holding the class's full name.
			foreach (string[] pair in new[] { new[] { "Name", Name }, new[] { "Setting", Setting } })
			{
				XmlAttribute attribute = node.OwnerDocument.CreateAttribute(pair[0]);
				attribute.Value = pair[1];
				node.Attributes.Append(attribute);
			}
		}
	}

	public class RegistrationManagerTests
	{
		private static string InFreshManager(CrossAppDomainDelegate action)
		{
			// The manager is a single static instance, so a fresh one needs a fresh application domain.
			AppDomain domain = AppDomain.CreateDomain("Registrar", null, AppDomain.CurrentDomain.SetupInformation);
			try
			{
				// The callback runs in the other domain against that domain's own static manager,
				// and it hands back a string through SetData. AddPump sets nothing, so its result
				// is null.
				domain.DoCallBack(action);
				return domain.GetData("result") as string;
			}
			finally
			{
				// Unloading discards the domain and its manager, so the next call starts fresh and
				// must read from the file.
				AppDomain.Unload(domain);
			}
		}

		private static void AddPump()
		{
			RegistrationManager.ForceRegistryCreation = true;
			RegistrationManager.AddRegistryComponent(new RegistryEntry("Pump", "2.5 bar"));
		}

		private static void ReadPump()
		{
			// The component found here was rebuilt from Registry.xml by the fresh manager, because
			// it was added in an earlier domain.
			AppDomain.CurrentDomain.SetData("result", ((RegistryEntry)RegistrationManager.RegistryComponents["Pump"]).Setting);
		}

		private static string NewFolder()
		{
			// A unique GUID folder gives each test its own registry file, since these tests share
			// the static manager in the test domain.
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
		}

		[Fact]
		public void ComponentIsKeptInRegistryXmlBesideTheAssemblyAndReadBackByAFreshManager()
		{
			string file = Path.Combine(AssemblyLocationHelper.GetAssemblyPath(), "Registry.xml");
			// Any leftover file is removed first, so the existence check reflects this run only.
			File.Delete(file);
			try
			{
				InFreshManager(AddPump);

				Assert.True(File.Exists(file));
				Assert.Equal("2.5 bar", InFreshManager(ReadPump));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void AddingTheSameNameTwiceThrows()
		{
			string folder = NewFolder();
			RegistrationManager.AddRegistryComponent(folder, new RegistryEntry("Mill", "1"));

			// A second component with the same name in the same folder throws a plain Exception
			// carrying this message.
			Exception error = Assert.Throws<Exception>(() => RegistrationManager.AddRegistryComponent(folder, new RegistryEntry("Mill", "2")));
			Assert.Equal("RegistrationManager already has Mill component", error.Message);
			Directory.Delete(folder, true);
		}

		[Fact]
		public void ComponentReportingItselfDirtyIsSavedAgain()
		{
			string folder = NewFolder();
			string file = Path.Combine(folder, "Registry.xml");
			// The registry file is seeded with an empty root before the component is added.
			File.WriteAllText(file, "<Registry Version=\"1.0.0.0\" />");
			RegistryEntry entry = new RegistryEntry("Crusher", "1");
			RegistrationManager.AddRegistryComponent(folder, entry);

			entry.Change("7");

			XmlDocument document = new XmlDocument();
			document.Load(file);
			// DocumentElement["Component"] returns the first Component child, which is the only
			// one here.
			Assert.Equal("7", document.DocumentElement["Component"].Attributes["Setting"].Value);
			Assert.Equal(typeof(RegistryEntry).FullName, document.DocumentElement["Component"].Attributes["Type"].Value);
			Directory.Delete(folder, true);
		}
	}
}

using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.IO;
using IxdaLio.Utility;

namespace IxdaLio.Serialization
{
	/// <summary>
	/// Serialization Storage class.
	/// </summary>
	public sealed class SerializationStorage
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SerializationStorage(DocumentStorage storage)
		{
			// Keep the storage
			this.storage = storage;

			// Get the root folder
			rootFolder = this.storage.GetRootFolder();

			// Check if this is a new document
			if (RootFolder.ContainsFile("StringDictionary"))
			{
				// Load the string dictionary
				stringDictionary = new StringHashDictionary(RootFolder);
			}
			else
			{
				// Load the string dictionary
				stringDictionary = new StringHashDictionary();
			}

			// Check if this is a new document
			if (RootFolder.ContainsFile("TypeDictionary"))
			{
				// Load the type dictionary
				typeDictionary = new TypeHashDictionary(RootFolder, stringDictionary);
			}
			else
			{
				// Load the type dictionary
				typeDictionary = new TypeHashDictionary();
			}
		}

		/// <summary>
		/// Clears the reference object table for a given path.
		/// </summary>
		public void ClearReferenceObjectTable(string path)
		{
			// Dropping the table for this path forgets cached instances, so the next GetObject
			// under that path reads from storage again.
			if (objectTables.ContainsKey(path))
			{
				objectTables.Remove(path);
			}
		}

		/// <summary>
		/// Deserializes an inline object from the given stream.
		/// </summary>
		private object DeserializeInlineObject(object precreatedObject, Stream stream)
		{
			// Setup my I/O objects
			BinaryReader reader = new BinaryReader(stream);

			// First derserialize the type hash
			int typeHash = reader.ReadInt32();

			// Check if the type is null
			if (typeHash == 0)
			{
				// A hash of 0 is what SerializeInlineObject writes for a null instance.
				return null;
			}

			// Check if this is in the type dictionary
			if (TypeDictionary.Contains(typeHash) == false)
			{
				throw new System.Exception("Serialized type hash not found in the type dictionary during deserialization");
			}

			// Retrieve the class type
			Type type = null;
			// Push and Pop bracket only the type resolution, so the private locations apply while
			// the type is resolved. The finally keeps the location stack balanced if resolution
			// throws.
			AssemblyLoader.PushLocations(PrivateAssemblyLocations);
			try
			{
				type = TypeDictionary[typeHash].Type;
			}
			finally
			{
				AssemblyLoader.PopLocations();
			}

			// Create the deserialization context
			StructuredDeserializationContext context = new StructuredDeserializationContext(this, null, TypeDictionary, StringDictionary, SerializationMethod.Inline);

			// Create the deserialization archive
			StructuredDeserializationArchive archive
				= new StructuredDeserializationArchive(stream, context);

			// Create the objects of this class
			ConstructorInfo constructorInfo = type.GetConstructor(
				BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly,
				null, new Type[]{typeof(StructuredDeserializationArchive)}, null);

			// Because of DeclaredOnly, the type itself must declare a constructor taking a
			// StructuredDeserializationArchive. It may have any visibility, and an inherited one
			// is not found.
			if(constructorInfo == null)
			{
				throw new System.Exception("Type "+type.ToString()+" is missing the inline deserialization constructor");
			}
						
			// Initialize the serialization data
			object newInlineObject = null;

			// See if a null pre-created object was given
			if (precreatedObject == null)
			{
				newInlineObject = constructorInfo.Invoke(new object[]{archive});
			}
			else
			{
				// Invoking the constructor on an existing instance reruns it in place, so the
				// caller's reference stays the one that gets filled.
				constructorInfo.Invoke(precreatedObject, new object[]{archive});
				newInlineObject = precreatedObject;
			}

			// Now deserialize
			(newInlineObject as IInlineSerialization).Deserializing = true;
			(newInlineObject as IInlineSerialization).Deserialize(archive);
			(newInlineObject as IInlineSerialization).Deserializing = false;

			// Return the instance
			return newInlineObject;
		}

		/// <summary>
		/// Deserializes an object from the serialized data.
		/// </summary>
		private object DeserializeObject(object precreatedObject, Guid objectId, int parts, SerializationMethod serializationMethod)
		{
			// A structured object is stored as a folder named by its GUID that holds an "Info"
			// file. A reference object is a single file named by its GUID. Whether the folder
			// exists decides which layout is read.
			DocumentFolder objectFolder = null;
			DocumentFile infoFile = null;

			try
			{
				// Find the object folder
				bool structured = true;
				if (ObjectFolder.ContainsFolder(objectId.ToString()) == true)
				{
					// Open the object folder
					objectFolder = ObjectFolder.OpenFolder(objectId.ToString());
					infoFile = objectFolder.OpenFile("Info");
				}
				else
				{
					if (!(ObjectFolder.ContainsFile(objectId.ToString()) == true))
						throw new System.Exception("Object with the given object ID was not serialized in the serialized data");
						
					// Open the object file
					infoFile = ObjectFolder.OpenFile(objectId.ToString());
					structured = false;
				}

				// The folder layout means the object was saved as structured, so requesting any
				// other method fails before anything is read.
				if (structured == true && serializationMethod != SerializationMethod.Structured)
					throw new System.Exception("Object with the given object ID was serialized using Structured method but it is attempted to be deserialized using " + serializationMethod.ToString() + " method.");

				// Load the reference hash
				BinaryReader infoReader = new BinaryReader(infoFile.Stream);

				// First derserialize the type hash
				int typeHash = infoReader.ReadInt32();

				// Check if this is in the type dictionary
				if (TypeDictionary.Contains(typeHash) == false)
				{
					throw new System.Exception("Serialized type hash not found in the type dictionary during deserialization");
				}

				// Get the assembly and type name
				string assemblyName = TypeDictionary[typeHash].AssemblyName;
				string typeName     = TypeDictionary[typeHash].TypeName;

				// Run the mapping on the assembly name and type name for any assemblies or types that have moved
				assemblyName = TypeMappingHelper.MapAssemblyFromDundasToBravotor(assemblyName);
				typeName = TypeMappingHelper.MapTypeFromDundasToBravotor(typeName);

				// Retrieve the class type
				Type type = null;
				AssemblyLoader.PushLocations(PrivateAssemblyLocations);
				try
				{
					type = TypeDictionary[typeHash].Type;
				}
				finally
				{
					AssemblyLoader.PopLocations();
				}

				// Create the deserialization context
				StructuredDeserializationContext context = new StructuredDeserializationContext(this, infoFile, TypeDictionary, StringDictionary, serializationMethod);

				// Create the deserialization archive
				StructuredDeserializationArchive archive
					= new StructuredDeserializationArchive(infoFile.Stream, context);

				// Create the objects of this class
				ConstructorInfo constructorInfo = type.GetConstructor(
					BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly,
					null, new Type[]{typeof(StructuredDeserializationArchive)}, null);

				if(constructorInfo == null)
				{
					throw new System.Exception("Type "+type.ToString()+" is missing the deserialization constructor");
				}
						
				// Initialize the serialization data
				object newObject = null;

				// See if a null pre-created object was given
				if (precreatedObject == null)
				{
					newObject = constructorInfo.Invoke(new object[]{archive});
				}
				else
				{
					constructorInfo.Invoke(precreatedObject, new object[]{archive});
					newObject = precreatedObject;
				}

				// Add to the appropriate table
				if (objectTables.ContainsKey(ObjectFolder.Path) == false)
				{
					// The object is registered under its id before Deserialize runs, so references
					// back to the same id during loading are found in the table instead of loading
					// it again.
					objectTables.Add(ObjectFolder.Path, new ReferencedObjectTable());
				}

				(objectTables[ObjectFolder.Path] as ReferencedObjectTable).AddObject(objectId, newObject);

				// Now deserialize
				if (structured == true)
				{
					if (!(newObject is IStructuredSerialization))
					{
						throw new System.Exception(
							"There was an error during deserialization, the serialization method changed during object deserialization." +
							"\r\n\r\n" +
							"Likely there was a missing assembly:" +
							"\r\n\r\n" +
							"Assembly:" +
							"\r\n" +
							assemblyName +
							"\r\n\r\n" +
							"Type Name:" +
							"\r\n" +
							typeName);
					}

					// The type's PartsToLoad is OR'd into the requested parts. For example,
					// requested 1 with PartsToLoad 4 loads parts 5.
					parts |= (newObject as IStructuredSerialization).PartsToLoad;
					(newObject as IStructuredSerialization).Deserializing = true;
					(newObject as IStructuredSerialization).Deserialize(archive, parts);
					(newObject as IStructuredSerialization).Deserializing = false;
				}
				else
				{
					// The single-file layout is only valid for the Reference method.
					if (serializationMethod != SerializationMethod.Reference)
						throw new System.Exception("Objects serialized with " + serializationMethod.ToString() + " method cannot be deserialized using DeserializeObject.");

					// Make sure things match
					if (!(newObject is IReferenceSerialization))
					{
						throw new System.Exception(
							"There was an error during deserialization, the serialization method changed during object deserialization." +
							"\r\n\r\n" +
							"Likely there was a missing assembly:" +
							"\r\n\r\n" +
							"Assembly:" +
							"\r\n" +
							assemblyName +
							"\r\n\r\n" +
							"Type Name:" +
							"\r\n" +
							typeName);
					}

					(newObject as IReferenceSerialization).Deserializing = true;
					(newObject as IReferenceSerialization).Deserialize(archive);
					(newObject as IReferenceSerialization).Deserializing = false;
				}

				// Return the new object
				return newObject;
			}
			finally
			{
				// Make sure we clean up
				if(infoFile != null)
					infoFile.Close();
				// The info file is closed before the folder that contains it.
				if (objectFolder != null)
					objectFolder.Close();
			}
		}

		/// <summary>
		/// Deserializes an object from the serialized data.
		/// </summary>
		private void DeserializeObjectParts(object instance, int parts)
		{
			// Init
			IStructuredSerialization structuredInstance = instance as IStructuredSerialization;
			DocumentFolder objectFolder = null;
			DocumentFile infoFile = null;

			try
			{
				// Find the object folder
				if (ObjectFolder.ContainsFolder(structuredInstance.ObjectId.ToString()) == false)
				{
					// Loading parts only works for the structured folder layout, never for
					// single-file reference objects.
					throw new System.Exception("Object with the given object ID was not serialized in the serialized data");
				}

				// Open the object folder
				objectFolder = ObjectFolder.OpenFolder(structuredInstance.ObjectId.ToString());
				infoFile = objectFolder.OpenFile("Info");

				// Load the reference hash
				BinaryReader infoReader = new BinaryReader(infoFile.Stream);

				// First derserialize the type hash
				int typeHash = infoReader.ReadInt32();

				// Check if this is in the type dictionary
				if (TypeDictionary.Contains(typeHash) == false)
				{
					throw new System.Exception("Serialized type hash not found in the type dictionary during deserialization");
				}

				// Make sure the types match
				if (instance.GetType() != TypeDictionary[typeHash].Type)
				{
					// Parts can only be loaded into an instance whose exact runtime type matches
					// the stored type hash.
					throw new System.Exception("Serialized type hash mismatch in the type dictionary during deserialization");
				}

				// Create the deserialization context
				StructuredDeserializationContext context = new StructuredDeserializationContext(this, infoFile, TypeDictionary, StringDictionary, SerializationMethod.Structured);

				// Create the deserialization archive
				StructuredDeserializationArchive archive
					= new StructuredDeserializationArchive(infoFile.Stream, context);

				// Now deserialize
				structuredInstance.Deserializing = true;
				structuredInstance.Deserialize(archive, parts);
				structuredInstance.Deserializing = false;
			}
			finally
			{
				// Make sure we clean up
				if(infoFile != null)
					infoFile.Close();
				if (objectFolder != null)
					objectFolder.Close();
			}
		}

		/// <summary>
		/// Gets an object from the ROT or the serialized data.
		/// </summary>
		public object GetObject(Guid objectId, SerializationMethod serializationMethod)
		{
			// Initialize the result
			object result = null;

			// Make sure the reference object table exists
			if (objectTables.ContainsKey(ObjectFolder.Path) == false)
			{
				// Tables are keyed by the ObjectFolder path, so the same GUID under different
				// folders maps to separate instances.
				objectTables.Add(ObjectFolder.Path, new ReferencedObjectTable());
			}
			ReferencedObjectTable referencedObjectTable = objectTables[ObjectFolder.Path] as ReferencedObjectTable;

			// See if the object is in the referenced object table first
			if (referencedObjectTable.ContainsObject(objectId) == true)
			{
				// If the table holds null for this id, the null result below falls through to
				// loading from storage.
				result = referencedObjectTable.GetObject(objectId);
			}

			// If not in the table, get it from storage
			if(result == null)
			{
				// Load the object from the serialized data
				result = DeserializeObject(null, objectId, 1, serializationMethod);
			}

			// Return the object
			return result;
		}

		/// <summary>
		/// Deserializes an inline object from the serialized data.
		/// </summary>
		public object LoadInlineObject(Stream stream)
		{
			// The first byte should be an inline serialization method
			if ((SerializationMethod)(new BinaryReader(stream)).ReadByte() != SerializationMethod.Inline)
			{
				throw new System.Exception("Object was not serialized as an inline object");
			}
			else
			{
				// Load the object from the serialized data
				return DeserializeInlineObject(null, stream);
			}
		}

		/// <summary>
		/// Deserializes an inline object from the serialized data.
		/// </summary>
		public object LoadInlineObject(object precreatedObject, Stream stream)
		{
			// The first byte should be an inline serialization method
			if ((SerializationMethod)(new BinaryReader(stream)).ReadByte() != SerializationMethod.Inline)
			{
				throw new System.Exception("Object was not serialized as an inline object");
			}
			else
			{
				// Load the object from the serialized data
				return DeserializeInlineObject(precreatedObject, stream);
			}
		}

		/// <summary>
		/// Loads an object from the given stream.
		/// </summary>
		public object LoadObject(Stream stream)
		{
			// Load the object based on the serialization method
			SerializationMethod serializationMethod = (SerializationMethod)(new BinaryReader(stream)).ReadByte();
			switch (serializationMethod)
			{
				case SerializationMethod.NullObject:	// 0 If the serialize method was a null, return null
					return null;
				
				case SerializationMethod.Structured:	// 1 Load it from the stream as a structured object
					// The method byte is pushed back because each Load* method reads and checks it
					// again. This requires a seekable stream.
					stream.Seek(-1, SeekOrigin.Current);
					return LoadStructuredObject(stream);
				
				case SerializationMethod.Reference:		// 2 Load it from the stream as a reference object
					stream.Seek(-1, SeekOrigin.Current);
					return LoadReferenceObject(stream);
				
				case SerializationMethod.Inline:		// 3 Load it from the stream as an inline object
					stream.Seek(-1, SeekOrigin.Current);
					return LoadInlineObject(stream);
				
				case SerializationMethod.LastChance:	// Use the last-chance serialization handler
					if (LastChanceHandler == null)
					{
						throw new System.Exception("Loading last change value without last change handler");
					}
					else
					{
						// Back up in the data stream, since we read the serialization method
						stream.Seek(-1, SeekOrigin.Current);

						// put our stuff in a proper archive
						StructuredDeserializationArchive deserializationArchive = new StructuredDeserializationArchive(stream, null);

						// Do the deserialization
						return LastChanceHandler.LoadObject(deserializationArchive, 5);
					}
				
				default:	// As a safety catch, raise an exception if the serialize method was unknown
					throw new System.Exception("Unhandled serialization method in serialized data");
			}
		}

		/// <summary>
		/// Loads an object from the given stream.
		/// </summary>
		public object LoadObject(object precreatedObject, Stream stream)
		{
			// Load the object based on the serialization method
			switch ((SerializationMethod)(new BinaryReader(stream)).ReadByte())
			{
				case SerializationMethod.NullObject:	// 0 If the serialize method was a null, return null
					return null;
				
				case SerializationMethod.Structured:	// 1 Load it from the stream as a structured object
					stream.Seek(-1, SeekOrigin.Current);
					return LoadStructuredObject(precreatedObject, stream);
				
				case SerializationMethod.Reference:		// 2 Load it from the stream as a reference object
					stream.Seek(-1, SeekOrigin.Current);
					return LoadReferenceObject(precreatedObject, stream);
				
				case SerializationMethod.Inline:		// 3 Load it from the stream as an inline object
					stream.Seek(-1, SeekOrigin.Current);
					return LoadInlineObject(precreatedObject, stream);
				
				// This overload has no LastChance case, so last-chance data throws here.
				default:	// As a safety catch, raise an exception if the serialize method was unknown
					throw new System.Exception("Unhandled serialization method in serialized data");
			}
		}

		/// <summary>
		/// Loads the requested parts for an object from the serialized data.
		/// </summary>
		public void LoadObjectParts(object instance, int parts)
		{
			// Make sure this is a serializable object
			if (!(instance is IStructuredSerialization))
			{
				throw new System.Exception("Tried to load an object that does not support structured serialization");
			}

			// Make sure the reference object table exists
			if (objectTables.ContainsKey(ObjectFolder.Path) == false)
			{
				objectTables.Add(ObjectFolder.Path, new ReferencedObjectTable());
			}

			// See if the object is in the referenced object table first
			if ((objectTables[ObjectFolder.Path] as ReferencedObjectTable).ContainsObject((instance as IStructuredSerialization).ObjectId) == false)
			{
				throw new System.Exception("Tried to load an object that is not in the running object table");
			}
			else
			{
				// Load the object parts
				DeserializeObjectParts(instance, parts);
			}
		}

		/// <summary>
		/// Deserializes a reference object from the serialized data.
		/// </summary>
		public object LoadReferenceObject(Stream stream)
		{
			// Setup my I/O objects
			BinaryReader reader = new BinaryReader(stream);

			// Make sure this was serialized as a reference object
			if (reader.ReadByte() != (byte)SerializationMethod.Reference)
			{
				throw new System.Exception("Object was not serialized as a reference object");
			}

			// Load the object id from the stream
			Guid objectId = ReadGuid(reader);

			// An empty GUID is how a null reference is encoded.
			if(objectId == Guid.Empty)
			{
				return null;
			}

			// Load the object from the serialized data
			return GetObject(objectId, SerializationMethod.Reference);
		}

		/// <summary>
		/// Deserializes a reference object from the serialized data.
		/// </summary>
		public object LoadReferenceObject(object precreatedObject, Stream stream)
		{
			// Setup my I/O objects
			BinaryReader reader = new BinaryReader(stream);

			// Make sure this was serialized as a reference object
			if (reader.ReadByte() != (byte)SerializationMethod.Reference)
			{
				throw new System.Exception("Object was not serialized as a reference object");
			}

			// Load the object id from the stream
			Guid objectId = ReadGuid(reader);

			if(objectId == Guid.Empty)
			{
				return null;
			}

			// Load the object from the serialized data
			return DeserializeObject(precreatedObject, objectId, 1, SerializationMethod.Reference);
		}

		/// <summary>
		/// Deserializes a structured object from the serialized data.
		/// </summary>
		public object LoadStructuredObject(Stream stream)
		{
			// Setup my I/O objects
			BinaryReader reader = new BinaryReader(stream);

			// Make sure this was serialized as a structured object
			if (reader.ReadByte() != (byte)SerializationMethod.Structured)
			{
				throw new System.Exception("Object was not serialized as a structured object");
			}

			// Load the object id for this class
			Guid objectId = ReadGuid(reader);

			if(objectId == Guid.Empty)
			{
				return null;
			}

			// Load the object from the serialized data
			return GetObject(objectId, SerializationMethod.Structured);
		}

		/// <summary>
		/// Deserializes a structured object from the serialized data.
		/// </summary>
		public object LoadStructuredObject(object precreatedObject, Stream stream)
		{
			// Setup my I/O objects
			BinaryReader reader = new BinaryReader(stream);

			// Make sure this was serialized as a structured object
			if (reader.ReadByte() != (byte)SerializationMethod.Structured)
			{
				throw new System.Exception("Object was not serialized as a structured object");
			}

			// Load the object id for this class
			Guid objectId = ReadGuid(reader);

			if(objectId == Guid.Empty)
			{
				return null;
			}

			// Load the object from the serialized data
			return DeserializeObject(precreatedObject, objectId, 1, SerializationMethod.Structured);
		}

		/// <summary>
		/// Raises the DocumentLoaded event for the given document.
		/// </summary>
		public void RaiseDocumentLoaded(object document)
		{
			DocumentLoadedEventArgs args = new DocumentLoadedEventArgs(document);
			if (DocumentLoaded != null)
			{
				DocumentLoaded(this, args);
			}
		}

		/// <summary>
		/// The DocumentLoaded event.
		/// </summary>
		public event DocumentLoadedEventHandler DocumentLoaded;

		/// <summary>
		/// Reads a GUID from the given reader.
		/// </summary>
		static private Guid ReadGuid(BinaryReader reader)
		{
			// These are the 16 bytes written by WriteGuid via ToByteArray, so the byte order
			// round-trips.
			byte[] bytes = new byte[16];
			reader.Read(bytes, 0, 16);
			Guid guid = new Guid(bytes);
			return guid;
		}

		/// <summary>
		/// Serializes an inline object to the serialized data.
		/// </summary>
		public void SaveInlineObject(Stream stream, IInlineSerialization instance)
		{
			// Make sure we got something
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Write our serializatoin type to the stream
			BinaryWriter writer = new BinaryWriter(stream);
			// The method byte comes before the type hash. LoadInlineObject checks this byte and
			// then hands the rest to DeserializeInlineObject.
			writer.Write((byte)SerializationMethod.Inline);

			// Serialize this object
			SerializeInlineObject(stream, instance);
		}

		/// <summary>
		/// Saves a null object to the given stream.
		/// </summary>
		public void SaveNullObject(Stream stream)
		{
			// Write our serializatoin type to the stream
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((byte)SerializationMethod.NullObject);
		}		

		/// <summary>
		/// Saves an object to the given stream.
		/// </summary>
		public void SaveObject(Stream stream, object instance)
		{
			// Delegate to other overload
			SaveObject(stream, instance, false);
		}

		/// <summary>
		/// Saves an object to the given stream.
		/// </summary>
		public void SaveObject(Stream stream, object instance, SerializationMethod serializationMethod)
		{
			// Delegate to other overload
			SaveObject(stream, instance, false);
		}

		/// <summary>
		/// Saves an object to the given stream.
		/// </summary>
		public void SaveObject(Stream stream, object instance, bool allowDotNetSerialization)
		{
			// Update our serializing counter
			++this.serializingCounter;
			try
			{

			// See if there's anything to serialize at all
			if (instance == null)
			{
				// Save a null object
				SaveNullObject(stream);
			}

			// Otherwise, save the object based on the serialization method it supports
			else if (instance is IStructuredSerialization)
			{
				// Save as structured object
				SaveStructuredObject(stream, instance as IStructuredSerialization);
			}
			else if (instance is IReferenceSerialization)
			{
				// Save as reference object
				SaveReferenceObject(stream, instance as IReferenceSerialization);
			}
			else if (instance is IInlineSerialization)
			{
				// Save as inline object
				SaveInlineObject(stream, instance as IInlineSerialization);
			}

			// Else, use the last-chance handler to generate our serialized data
			else
			{
				// Objects with no serialization interface are rejected unless
				// allowDotNetSerialization is set.
				if (!allowDotNetSerialization)
				{
					throw new System.Exception(
						"Cannot save object of type " + instance.GetType().ToString() +
						" without a serialization interface");
				}

				if (LastChanceHandler != null)
				{
					// When saving, compose it in a proper StructuredSerializationArchive
					StructuredSerializationArchive archive = new StructuredSerializationArchive(stream, null);
					 
					// Do the serialization
					LastChanceHandler.SaveObject(archive, 5, instance);
				}
			}

			}
			finally
			{
				// Update our counter
				--this.serializingCounter;
			}

			// If our serialization state is zero, it means we're done serializing objects, and it's time to flush
			// the overall storage
			if (this.serializingCounter == 0)
			{
				// Check dirty flags on type and string dictionaries
				if (TypeDictionary.Dirty)
				{
					// The counter reaches zero only when the outermost SaveObject returns, so the
					// dictionaries are written once per top-level save rather than on every nested
					// save. The type dictionary is written first and is given the string
					// dictionary, which is checked afterwards.
					TypeDictionary.Serialize(RootFolder, StringDictionary);
				}
				if (StringDictionary.Dirty)
				{
					StringDictionary.Serialize(RootFolder);
				}
			}
		}

		/// <summary>
		/// Serializes a reference object to the serialized data.
		/// </summary>
		public void SaveReferenceObject(IReferenceSerialization instance)
		{
			// Make sure we got something
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Serialize this object
			SerializeReferenceObject(instance);
		}

		/// <summary>
		/// Serializes a reference object to the serialized data.
		/// </summary>
		public void SaveReferenceObject(Stream stream, IReferenceSerialization instance)
		{
			// Make sure we got something
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Write our serializatoin type to the stream
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((byte)SerializationMethod.Reference);

			// Save the object id to the stream
			WriteGuid(writer, instance.ObjectId);

			// Add the object to the reference object table
			if (objectTables.ContainsKey(ObjectFolder.Path) == false)
			{
				objectTables.Add(ObjectFolder.Path, new ReferencedObjectTable());
			}
			// The table check makes each id's data written only once per folder path. Later
			// references to the same object write only its method byte and GUID.
			ReferencedObjectTable referencedObjectTable = objectTables[ObjectFolder.Path] as ReferencedObjectTable;

			// Serialize the object here
			if (referencedObjectTable.ContainsObject(instance.ObjectId) == false)
			{
				// Add the object here
				referencedObjectTable.AddObject(instance.ObjectId, instance);

				// Serialize this object
				SerializeReferenceObject(instance);
			}
		}

		/// <summary>
		/// Serializes a structured object to the serialized data.
		/// </summary>
		public void SaveStructuredObject(IStructuredSerialization instance)
		{
			// Make sure we got something
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Serialize this object
			SerializeStructuredObject(instance);
		}

		/// <summary>
		/// Serializes a structured object to the serialized data.
		/// </summary>
		public void SaveStructuredObject(Stream stream, IStructuredSerialization instance)
		{
			// Make sure we got something
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			// Write our serializatoin type to the stream
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((byte)SerializationMethod.Structured);

			// Save the object id to the stream
			WriteGuid(writer, instance.ObjectId);

			// Add the object to the reference object table
			if (objectTables.ContainsKey(ObjectFolder.Path) == false)
			{
				objectTables.Add(ObjectFolder.Path, new ReferencedObjectTable());
			}
			ReferencedObjectTable referencedObjectTable = objectTables[ObjectFolder.Path] as ReferencedObjectTable;

			// Serialize the object here
			if (referencedObjectTable.ContainsObject(instance.ObjectId) == false)
			{
				// Add the object here
				referencedObjectTable.AddObject(instance.ObjectId, instance);

				// Serialize this object
				SerializeStructuredObject(instance);
			}
		}

		/// <summary>
		/// Serializes the given object inline into the given stream..
		/// </summary>
		private void SerializeInlineObject(Stream stream, IInlineSerialization instance)
		{
			// Setup my writer
			BinaryWriter writer = new BinaryWriter(stream);

			// Check for a null object then serialize nothing but the object hash
			if (instance == null)
			{
				// A hash of 0 marks a null instance and is read back as null.
				writer.Write(0);
			}
			else
			{
				// First serialize the type hash
				int typeHash = TypeDictionary.Add(instance.GetType());
				writer.Write(typeHash);

				// Create the serialization context
				StructuredSerializationContext context = new StructuredSerializationContext(this, null, TypeDictionary, StringDictionary, SerializationMethod.Inline);

				// Create the serialization archive
				StructuredSerializationArchive archive
					= new StructuredSerializationArchive(stream, context);

				// Now serialize
				instance.Serialize(archive);
			}
		}

		/// <summary>
		/// Serializes an object to the serialized data.
		/// </summary>
		private void SerializeReferenceObject(IReferenceSerialization instance)
		{
			DocumentFile infoFile = null;

			// An existing object file is overwritten in place, but only after the stored type hash
			// is confirmed to match the instance's type.
			try
			{
				// Check if we are updating an object
				if (ObjectFolder.ContainsFile(instance.ObjectId.ToString()) == true)
				{
					// Open the object file
					infoFile = ObjectFolder.OpenFile(instance.ObjectId.ToString());

					// Load the reference hash
					BinaryReader infoReader = new BinaryReader(infoFile.Stream);

					// First derserialize the type hash
					int typeHash = infoReader.ReadInt32();

					// Check if this is in the type dictionary
					if (typeDictionary.Contains(typeHash) == false)
					{
						throw new System.Exception("Serialized type hash not found in the type dictionary during deserialization");
					}

					// Make sure the types match
					if (instance.GetType() != typeDictionary[typeHash].Type)
					{
						throw new System.Exception("Serialized type hash mismatch in the type dictionary during deserialization");
					}

					// Create the serialization context
					StructuredSerializationContext context = new StructuredSerializationContext(this, infoFile, TypeDictionary, StringDictionary, SerializationMethod.Reference);

					// Create the serialization archive
					StructuredSerializationArchive archive
						= new StructuredSerializationArchive(infoFile.Stream, context);

					// Now serialize
					instance.Serialize(archive);
				}

				// If we are serializing a new object
				else
				{
					// Create the info file
					infoFile = ObjectFolder.CreateFile(instance.ObjectId.ToString());
					// A new file starts with the type hash, followed by the object's own data. The
					// load side reads the hash first in the same order.
					BinaryWriter infoWriter = new BinaryWriter(infoFile.Stream);
					{
						// First serialize the type hash
						int typeHash = TypeDictionary.Add(instance.GetType());
						infoWriter.Write(typeHash);
						{
							// Create the serialization context
							StructuredSerializationContext context = new StructuredSerializationContext(this, infoFile, TypeDictionary, StringDictionary, SerializationMethod.Reference);
							{
								// Create the serialization archive
								StructuredSerializationArchive archive
									= new StructuredSerializationArchive(infoFile.Stream, context);

								// Now serialize
								instance.Serialize(archive);
							}
						}
					}
				}
			}
			finally
			{
				// Make sure we clean up
				if(infoFile != null)
					infoFile.Close();
			}
		}

		/// <summary>
		/// Serializes an object to the serialized data.
		/// </summary>
		private void SerializeStructuredObject(IStructuredSerialization instance)
		{
			DocumentFolder objectFolder = null;
			DocumentFile infoFile = null;

			// The folder layout mirrors the one DeserializeObject expects: a GUID-named folder
			// with an "Info" file starting with the type hash.
			try
			{
				// Check if we are updating an object
				if (ObjectFolder.ContainsFolder(instance.ObjectId.ToString()) == true)
				{
					// Open the object folder
					objectFolder = ObjectFolder.OpenFolder(instance.ObjectId.ToString());
					infoFile = objectFolder.OpenFile("Info");

					// Load the reference hash
					BinaryReader infoReader = new BinaryReader(infoFile.Stream);

					// First derserialize the type hash
					int typeHash = infoReader.ReadInt32();

					// Check if this is in the type dictionary
					if (typeDictionary.Contains(typeHash) == false)
					{
						throw new System.Exception("Serialized type hash not found in the type dictionary during deserialization");
					}

					// Make sure the types match
					if (instance.GetType() != typeDictionary[typeHash].Type)
					{
						throw new System.Exception("Serialized type hash mismatch in the type dictionary during deserialization");
					}

					// Create the serialization context
					StructuredSerializationContext context = new StructuredSerializationContext(this, infoFile, TypeDictionary, StringDictionary, SerializationMethod.Structured);

					// Create the serialization archive
					StructuredSerializationArchive archive
						= new StructuredSerializationArchive(infoFile.Stream, context);

					// Now serialize
					instance.Serialize(archive);
				}

				// If we are serializing a new object
				else
				{
					// Create the object folder
					objectFolder = ObjectFolder.CreateFolder(instance.ObjectId.ToString());
					infoFile = objectFolder.CreateFile("Info");
					objectFolder.Flush();

					// Create the info  file
					BinaryWriter infoWriter = new BinaryWriter(infoFile.Stream);
					{
						// First serialize the type hash
						int typeHash = TypeDictionary.Add(instance.GetType());
						infoWriter.Write(typeHash);
						{
							// Create the serialization context
							StructuredSerializationContext context = new StructuredSerializationContext(this, infoFile, TypeDictionary, StringDictionary, SerializationMethod.Structured);
							{
								// Create the serialization archive
								StructuredSerializationArchive archive
									= new StructuredSerializationArchive(infoFile.Stream, context);

								// Now serialize
								instance.Serialize(archive);
							}
						}
					}
				}
			}
			finally
			{
				// Make sure we clean up
				if(infoFile != null)
					infoFile.Close();
				if(objectFolder != null)
					objectFolder.Close();
			}
		}

		/// <summary>
		/// Writes a GUID to the given writer.
		/// </summary>
		static private void WriteGuid(BinaryWriter writer, Guid guidValue)
		{
			byte[] bytes = guidValue.ToByteArray();
			writer.Write(bytes);
		}

		/// <summary>
		/// The force-serialization flag for object serialization.
		/// </summary>
		private bool forceSerialization = false;

		/// <summary>
		/// The force-serialization flag for object serialization.
		/// </summary>
		public bool ForceSerialization
		{
			get
			{
				return forceSerialization;
			}
			set
			{
				forceSerialization = value;
			}
		}

		/// <summary>
		/// The last change serialization handler for the serialization.
		/// </summary>
		private ISerializationLastChance lastChanceHandler = null;

		/// <summary>
		/// The last change serialization handler for the serialization.
		/// </summary>
		public ISerializationLastChance LastChanceHandler
		{
			get
			{
				return lastChanceHandler;
			}
			set
			{
				lastChanceHandler = value;
			}
		}

		/// <summary>
		/// The override object folder for object serialization.
		/// </summary>
		private DocumentFolder objectFolder = null;

		/// <summary>
		/// The override object folder for object serialization.
		/// </summary>
		public DocumentFolder ObjectFolder
		{
			get
			{
				// When no override is set, objects are read from and written to the root folder.
				if(objectFolder == null)
					return RootFolder;
				else
					return objectFolder;
			}
			set
			{
				objectFolder = value;
			}
		}

		/// <summary>
		/// The referenced object tables for the serialization.
		/// </summary>
		private Hashtable objectTables = new Hashtable();

		/// <summary>
		/// The collection of private assembly locations for deserialization.
		/// </summary>
		private StringCollection privateAssemblyLocations = new StringCollection();

		/// <summary>
		/// The collection of private assembly locations for deserialization.
		/// </summary>
		public StringCollection PrivateAssemblyLocations
		{
			get
			{
				return privateAssemblyLocations;
			}
		}

		/// <summary>
		/// The root folder for the document storage.
		/// </summary>
		private DocumentFolder rootFolder = null;

		/// <summary>
		/// The root folder for the document storage.
		/// </summary>
		public DocumentFolder RootFolder
		{
			get
			{
				return rootFolder;
			}
		}

		/// <summary>
		/// The service provider for the serialization storage.
		/// </summary>
		private ISerializationServiceProvider serviceProvider = null;

		/// <summary>
		/// The service provider for the serialization storage.
		/// </summary>
		public ISerializationServiceProvider ServiceProvider
		{
			get
			{
				return serviceProvider;
			}
			set
			{
				serviceProvider = value;
			}
		}

		/// <summary>
		/// Internal counter which keeps the number of objects that are being serialized into this storage.
		/// </summary>
		private int serializingCounter = 0;

		/// <summary>
		/// The document storage for the serialization.
		/// </summary>
		private DocumentStorage storage = null;

		/// <summary>
		/// The string dictionary for the serialization.
		/// </summary>
		private StringHashDictionary stringDictionary = null;

		/// <summary>
		/// The string dictionary for the serialization.
		/// </summary>
		public StringHashDictionary StringDictionary
		{
			get
			{
				return stringDictionary;
			}
		}

		/// <summary>
		/// The type dictionary for the serialization.
		/// </summary>
		private TypeHashDictionary typeDictionary = null;

		/// <summary>
		/// The type dictionary for the serialization.
		/// </summary>
		public TypeHashDictionary TypeDictionary
		{
			get
			{
				return typeDictionary;
			}
		}
	}
}

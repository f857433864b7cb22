/*
 * Maps command names to ICommand objects through DictionaryBase's hashtable, so each name holds at
 * most one command while one command may sit under several names.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Dictionary class.")]
	public sealed class CommandDictionary:DictionaryBase
    {
        [Description("Adds a command.")]
		public void Add(string name,ICommand command)
		{
			// A name already present makes the hashtable throw ArgumentException; assigning
			// through the indexer replaces the entry instead.
			Dictionary.Add(name,command);
		}
        [Description("Checks for a command.")]
		public bool Contains(string name)
        {
			return Dictionary.Contains(name);
		}
        [Description("Finds the first key for a command.")]
		public string FindFirst(ICommand command)
        {
			// Values are compared by reference and hashtable order is unspecified, so for a
			// command stored under two names either name may come back.
			foreach (DictionaryEntry entry in Dictionary)
            {
				if (entry.Value == command)
                {
					return entry.Key as String;
				}
			}
			return null;
		}
        [Description("Removes a command.")]
		public void Remove(string name)
        {
			Dictionary.Remove(name);
		}
        [Description("Gets or sets the ICommand with the specified name.")]
		public ICommand this[string name]
        {
			get
            {
				return Dictionary[name] as ICommand;
			}
			set
            {
				Dictionary[name] = value;
			}
		}
	}
}

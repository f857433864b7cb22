/*
 * Keeps command containers in a last-in, first-out stack built on CollectionBase, with the end of
 * the inner list as the top. Push appends and Pop removes the last element. FindTopMostCommand
 * walks down from that same end, so a container pushed later hides same-named commands in the
 * containers below it. Add, Insert, Remove and the indexer are private, so outside code changes
 * the stack only through Push, Pop and the inherited Clear and RemoveAt.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
	[Description("Command Container Stack class.")]
	public sealed class CommandContainerStack:CollectionBase
	{
		[Description("Add a command container.")]
		private int Add(ICommandContainer commandContainer)
		{
			return List.Add(commandContainer);
		}
        [Description("Check for a command container.")]
		public bool Contains(ICommandContainer commandContainer)
        {
			return List.Contains(commandContainer);
		}
        [Description("Finds the top most command object for the given command name.")]
		public ICommand FindTopMostCommand(string command)
        {
			// Scans from the top index down to zero and returns the first match. For example, with
			// A pushed and then B, and both holding "Copy", B's command is returned; an empty
			// stack or no match gives null.
			for (int i = (this.Count - 1); i >= 0; i--)
            {
				if (this[i].Commands.Contains(command))
                {
					return this[i].Commands[command];
				}
			}
			return null;
		}
        [Description("Return index of a command container.")]
		public int IndexOf(ICommandContainer commandContainer)
        {
			return List.IndexOf(commandContainer);
		}
        [Description("Insert a command container.")]
		private void Insert(int index, ICommandContainer commandContainer)
        {
			List.Insert(index,commandContainer);
		}
        [Description("Returns the top command container on the stack without removing it.")]
		public ICommandContainer Peek()
        {
			// Peek and Pop both throw InvalidOperationException on an empty stack rather than
			// returning null.
			if (List.Count == 0)
            {
				throw new InvalidOperationException("Empty Stack");
			}
			return List[List.Count - 1] as ICommandContainer;
		}
        [Description("Pops a command container from the top of the stack.")]
		public ICommandContainer Pop()
        {
			if (List.Count == 0)
            {
				throw new InvalidOperationException("Empty Stack");
			}
			// The container is read before RemoveAt so it can still be returned once its slot is
			// gone.
			ICommandContainer container = this[List.Count - 1];
			RemoveAt(List.Count - 1);
			return container;
		}
        [Description("Pushes a command container to the top of the stack.")]
		public void Push(ICommandContainer commandContainer)
        {
			List.Add(commandContainer);
		}
        [Description("Remove a command container.")]
		private void Remove(ICommandContainer commandContainer)
        {
			List.Remove(commandContainer);
		}
        [Description("The ICommandContainer at a specified index.")]
		private ICommandContainer this[int index]
        {
			get
            {
				return List[index] as ICommandContainer;
			}
			set
            {
				List[index] = value;
			}
		}
	}
}

/*
 * Bit flags naming the parts of a command instance to refresh; UpdateComplete sets every bit below
 * the sign bit, so it includes each other member.
 */
using System;
using System.ComponentModel;

namespace IxdaLio.EditorBase.CommandManager
{
    [Flags]
	[Description("Command Instance Update Parts enumeration.")]
	public enum CommandInstanceUpdateParts
    {
		UpdateComplete = 0x7FFFFFFF,
		UpdateDescription = 0x00000002,
		UpdateImage = 0x00000200,
		UpdateSelection = 0x00002000,
		UpdateShortcut = 0x00000100,
		UpdateState = 0x00000004,
		UpdateText = 0x00000001,
		UpdateValues = 0x00001000
	}
}

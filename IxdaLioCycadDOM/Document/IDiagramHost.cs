namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;

	#endregion

	/// <summary>
	/// The interactive operation a diagram host is running.
	/// </summary>
	public enum InteractiveOperation
	{
		/// <summary>None.</summary>
		None,
		/// <summary>Moving elements.</summary>
		Move,
		/// <summary>Copying elements by dragging.</summary>
		Copy,
		/// <summary>Resizing elements.</summary>
		Resize,
		/// <summary>Resizing a copy of elements.</summary>
		CopyResize,
		/// <summary>Rotating elements.</summary>
		Rotate,
		/// <summary>Rotating a copy of elements.</summary>
		CopyRotate,
		/// <summary>Any other operation.</summary>
		Other
	}

	/// <summary>
	/// The application that shows a document (the drawing canvas). A document knows its host
	/// through <see cref="Document.Application"/> and tells it which objects need repainting.
	/// </summary>
	public interface IDiagramHost
	{
		/// <summary>
		/// Gets the identity of the host; undo actions are grouped per host.
		/// </summary>
		Guid InstanceId { get; }

		/// <summary>
		/// Gets whether the host records actions for undo.
		/// </summary>
		bool CanRecordActions { get; }

		/// <summary>
		/// Gets or sets the interactive operation in progress.
		/// </summary>
		InteractiveOperation CurrentInteractiveOperation { get; set; }

		/// <summary>
		/// Gets the name of the device the host draws on ("Screen").
		/// </summary>
		string PrimaryRenderDeviceName { get; }

		/// <summary>
		/// Called when an object of the document needs repainting.
		/// </summary>
		void OnDiagramObjectInvalidated(BaseObject baseObject);
	}
}

namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Reflection;
	using System.Windows.Forms;

	#endregion

	public abstract partial class Element
	{
		#region Events

		/// <summary>Occurs when the element is clicked.</summary>
		public event DiagramMouseEventHandler Click;
		/// <summary>Occurs when the element is double-clicked.</summary>
		public event DiagramMouseEventHandler DoubleClick;
		/// <summary>Occurs when a mouse button is pressed over the element.</summary>
		public event DiagramMouseEventHandler MouseDown;
		/// <summary>Occurs when a mouse button is released over the element.</summary>
		public event DiagramMouseEventHandler MouseUp;
		/// <summary>Occurs when the mouse moves over the element.</summary>
		public event DiagramMouseEventHandler MouseMove;
		/// <summary>Occurs when the mouse enters the element.</summary>
		public event DiagramMouseEventHandler MouseEnter;
		/// <summary>Occurs when the mouse leaves the element.</summary>
		public event DiagramMouseEventHandler MouseLeave;
		/// <summary>Occurs when the mouse rests over the element.</summary>
		public event DiagramMouseEventHandler MouseHover;
		/// <summary>Occurs when the mouse wheel turns over the element.</summary>
		public event DiagramMouseEventHandler MouseWheel;
		/// <summary>Occurs when a key is pressed while the element has the focus.</summary>
		public event KeyEventHandler KeyDown;
		/// <summary>Occurs when a key is released while the element has the focus.</summary>
		public event KeyEventHandler KeyUp;
		/// <summary>Occurs when a character is typed while the element has the focus.</summary>
		public event KeyPressEventHandler KeyPress;
		/// <summary>Occurs when something is dragged into the element.</summary>
		public event DiagramDragEventHandler DragEnter;
		/// <summary>Occurs when something is dragged over the element.</summary>
		public event DiagramDragEventHandler DragOver;
		/// <summary>Occurs when something dragged leaves the element.</summary>
		public event DiagramDragEventHandler DragLeave;
		/// <summary>Occurs when something is dropped on the element.</summary>
		public event DiagramDragEventHandler DragDrop;

		#endregion

		#region Raising

		/// <summary>Raises the Click event.</summary>
		public void RaiseClickEvent(DiagramMouseEventArgs e) { this.OnClick(e); }
		/// <summary>Raises the DoubleClick event.</summary>
		public void RaiseDoubleClickEvent(DiagramMouseEventArgs e) { this.OnDoubleClick(e); }
		/// <summary>Raises the MouseDown event.</summary>
		public void RaiseMouseDownEvent(DiagramMouseEventArgs e) { this.OnMouseDown(e); }
		/// <summary>Raises the MouseUp event.</summary>
		public void RaiseMouseUpEvent(DiagramMouseEventArgs e) { this.OnMouseUp(e); }
		/// <summary>Raises the MouseMove event.</summary>
		public void RaiseMouseMoveEvent(DiagramMouseEventArgs e) { this.OnMouseMove(e); }
		/// <summary>Raises the MouseEnter event.</summary>
		public void RaiseMouseEnterEvent(DiagramMouseEventArgs e) { this.OnMouseEnter(e); }
		/// <summary>Raises the MouseLeave event.</summary>
		public void RaiseMouseLeaveEvent(DiagramMouseEventArgs e) { this.OnMouseLeave(e); }
		/// <summary>Raises the MouseHover event.</summary>
		public void RaiseMouseHoverEvent(DiagramMouseEventArgs e) { this.OnMouseHover(e); }
		/// <summary>Raises the MouseWheel event.</summary>
		public void RaiseMouseWheelEvent(DiagramMouseEventArgs e) { this.OnMouseWheel(e); }
		/// <summary>Raises the KeyDown event.</summary>
		public void RaiseKeyDownEvent(KeyEventArgs e) { this.OnKeyDown(e); }
		/// <summary>Raises the KeyUp event.</summary>
		public void RaiseKeyUpEvent(KeyEventArgs e) { this.OnKeyUp(e); }
		/// <summary>Raises the KeyPress event.</summary>
		public void RaiseKeyPressEvent(KeyPressEventArgs e) { this.OnKeyPress(e); }
		/// <summary>Raises the DragEnter event.</summary>
		public void RaiseDragEnterEvent(DiagramDragEventArgs e) { this.OnDragEnter(e); }
		/// <summary>Raises the DragOver event.</summary>
		public void RaiseDragOverEvent(DiagramDragEventArgs e) { this.OnDragOver(e); }
		/// <summary>Raises the DragLeave event.</summary>
		public void RaiseDragLeaveEvent(DiagramDragEventArgs e) { this.OnDragLeave(e); }
		/// <summary>Raises the DragDrop event.</summary>
		public void RaiseDragDropEvent(DiagramDragEventArgs e) { this.OnDragDrop(e); }

		#endregion

		#region Handlers

		/// <summary>Raises <see cref="Click"/>.</summary>
		protected virtual void OnClick(DiagramMouseEventArgs e) { if (this.Click != null) this.Click(this, e); }
		/// <summary>Raises <see cref="DoubleClick"/>.</summary>
		protected virtual void OnDoubleClick(DiagramMouseEventArgs e) { if (this.DoubleClick != null) this.DoubleClick(this, e); }
		/// <summary>Raises <see cref="MouseDown"/>.</summary>
		protected virtual void OnMouseDown(DiagramMouseEventArgs e) { if (this.MouseDown != null) this.MouseDown(this, e); }
		/// <summary>Raises <see cref="MouseUp"/>.</summary>
		protected virtual void OnMouseUp(DiagramMouseEventArgs e) { if (this.MouseUp != null) this.MouseUp(this, e); }
		/// <summary>Raises <see cref="MouseMove"/>.</summary>
		protected virtual void OnMouseMove(DiagramMouseEventArgs e) { if (this.MouseMove != null) this.MouseMove(this, e); }
		/// <summary>Raises <see cref="MouseEnter"/>.</summary>
		protected virtual void OnMouseEnter(DiagramMouseEventArgs e) { if (this.MouseEnter != null) this.MouseEnter(this, e); }
		/// <summary>Raises <see cref="MouseLeave"/>.</summary>
		protected virtual void OnMouseLeave(DiagramMouseEventArgs e) { if (this.MouseLeave != null) this.MouseLeave(this, e); }
		/// <summary>Raises <see cref="MouseHover"/>.</summary>
		protected virtual void OnMouseHover(DiagramMouseEventArgs e) { if (this.MouseHover != null) this.MouseHover(this, e); }
		/// <summary>Raises <see cref="MouseWheel"/>.</summary>
		protected virtual void OnMouseWheel(DiagramMouseEventArgs e) { if (this.MouseWheel != null) this.MouseWheel(this, e); }
		/// <summary>Raises <see cref="KeyDown"/>.</summary>
		protected virtual void OnKeyDown(KeyEventArgs e) { if (this.KeyDown != null) this.KeyDown(this, e); }
		/// <summary>Raises <see cref="KeyUp"/>.</summary>
		protected virtual void OnKeyUp(KeyEventArgs e) { if (this.KeyUp != null) this.KeyUp(this, e); }
		/// <summary>Raises <see cref="KeyPress"/>.</summary>
		protected virtual void OnKeyPress(KeyPressEventArgs e) { if (this.KeyPress != null) this.KeyPress(this, e); }
		/// <summary>Raises <see cref="DragEnter"/>.</summary>
		protected virtual void OnDragEnter(DiagramDragEventArgs e) { if (this.DragEnter != null) this.DragEnter(this, e); }
		/// <summary>Raises <see cref="DragOver"/>.</summary>
		protected virtual void OnDragOver(DiagramDragEventArgs e) { if (this.DragOver != null) this.DragOver(this, e); }
		/// <summary>Raises <see cref="DragLeave"/>.</summary>
		protected virtual void OnDragLeave(DiagramDragEventArgs e) { if (this.DragLeave != null) this.DragLeave(this, e); }
		/// <summary>Raises <see cref="DragDrop"/>.</summary>
		protected virtual void OnDragDrop(DiagramDragEventArgs e) { if (this.DragDrop != null) this.DragDrop(this, e); }

		#endregion

		#region Handler queries

		/// <summary>
		/// Gets whether someone listens to the named event of the element (for example "Click").
		/// </summary>
		public bool HasEventHandler(string eventName)
		{
			if (string.IsNullOrEmpty(eventName))
				return false;
			for (Type type = this.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
					return field.GetValue(this) != null;
			}
			return false;
		}

		/// <summary>
		/// Gets whether the element's own class handles the named event (overrides its On method).
		/// </summary>
		public bool HasInternalEventHandler(string eventName)
		{
			if (string.IsNullOrEmpty(eventName))
				return false;
			MethodInfo method = this.GetType().GetMethod("On" + eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return method != null && method.DeclaringType != typeof(Element) && method.GetBaseDefinition().DeclaringType == typeof(Element);
		}

		#endregion
	}
}

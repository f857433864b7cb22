using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM.Library;

namespace CycadProcess
{
	/// <summary>
	/// The toolbox beside the canvas: the element types of the library under their families. An
	/// element type dragged from it onto the page is placed there (the page takes the dropped
	/// TemplateInstanceType).
	/// </summary>
	[Description("The element library toolbox.")]
	[ToolboxItem(false)]
	public class LibraryToolbox : TreeView
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public LibraryToolbox()
		{
			this.Sorted = true;
			this.HideSelection = false;
			this.ShowNodeToolTips = true;
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// The library shown: a node for each family, holding a node for each of its element types.
		/// </summary>
		[Description("The library shown.")]
		public LibraryDatabase LibraryDatabase
		{
			get
			{
				return this.libraryDatabase;
			}
			set
			{
				this.libraryDatabase = value;
				Fill();
			}
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Lists the families of the library and their element types; an element type's node
		/// holds it as its Tag and tells its class in the tool tip (two types may share a name).
		/// </summary>
		[Description("Lists the families of the library and their element types.")]
		private void Fill()
		{
			BeginUpdate();
			this.Nodes.Clear();
			if (this.libraryDatabase != null)
			{
				foreach (string family in this.libraryDatabase.Families)
				{
					TreeNode familyNode = this.Nodes.Add(family);
					foreach (TemplateInstanceType elementType in this.libraryDatabase.GetElementTypes(family))
					{
						TreeNode node = familyNode.Nodes.Add(elementType.TypeName);
						node.Tag = elementType;
						node.ToolTipText = elementType.InstanceType + " (" + elementType.Owner.AssemblyName + ")";
					}
				}
			}
			EndUpdate();
		}

		/// <summary>
		/// Remembers the node pressed and where, for a drag starting from it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.pressedNode = e.Button == MouseButtons.Left ? GetNodeAt(e.X, e.Y) : null;
			this.pressedPoint = e.Location;
		}

		/// <summary>
		/// Moving the pressed mouse off an element type's node drags the element type. (The drag
		/// starts here rather than on ItemDrag, which Mono raises only while the pointer is still
		/// over a node's label, and then for the node under it.)
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this.pressedNode != null && (e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				Size dragSize = SystemInformation.DragSize;
				if (Math.Abs(e.X - this.pressedPoint.X) > dragSize.Width / 2 || Math.Abs(e.Y - this.pressedPoint.Y) > dragSize.Height / 2)
				{
					TreeNode node = this.pressedNode;
					this.pressedNode = null;
					if (node.Tag is TemplateInstanceType)
					{
						this.SelectedNode = node;
						DoDragDrop(node.Tag, DragDropEffects.Copy);
					}
				}
			}
		}

		/// <summary>
		/// A released mouse drags nothing.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.pressedNode = null;
			base.OnMouseUp(e);
		}
		#endregion Methods

		#region Members

		[Description("The library shown.")]
		private LibraryDatabase libraryDatabase;

		[Description("The node pressed, until the mouse is released or the drag starts.")]
		private TreeNode pressedNode;

		[Description("Where the node was pressed.")]
		private Point pressedPoint;
		#endregion Members
	}
}

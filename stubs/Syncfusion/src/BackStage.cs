// Stand-in for Syncfusion Essential Studio Windows Forms Tools (assembly Syncfusion.Tools.Windows),
// a paid library that can't be had here. Written from the program's callers only: the backstage is
// the full-window File page, with a column of buttons (in the order they are added to its Controls)
// at the left.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// A command of the backstage's left column. A click closes the backstage, then raises Click.
	/// </summary>
	public class BackStageButton : Button
	{
		public BackStageButton()
		{
			this.FlatStyle = FlatStyle.Flat;
			this.FlatAppearance.BorderSize = 0;
			this.TextAlign = ContentAlignment.MiddleLeft;
		}

		protected override void OnClick(EventArgs e)
		{
			BackStage backStage = this.Parent as BackStage;
			if (backStage != null && backStage.View != null)
				backStage.View.HideBackStage();
			base.OnClick(e);
		}
	}

	/// <summary>
	/// The backstage: a back entry, then its BackStageButton children in the order added. The back
	/// entry or Escape closes the backstage.
	/// </summary>
	public class BackStage : Control
	{
		private readonly ArrayList entries = new ArrayList();

		public BackStage()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
			this.ItemSize = new Size(160, 25);
		}

		public Font ActiveTabFont { get; set; }
		public Size ItemSize { get; set; }
		public ToolStripEx.ColorScheme OfficeColorScheme { get; set; }
		public int TabGap { get; set; }

		/// <summary>
		/// The view that shows this backstage.
		/// </summary>
		internal BackStageView View { get; set; }

		private int ColumnWidth
		{
			get { return this.ItemSize.Width; }
		}

		private Rectangle BackEntry
		{
			get { return new Rectangle(0, 0, this.ColumnWidth, this.ItemSize.Height + 10); }
		}

		private Rectangle EntryRectangle(int index)
		{
			int top = this.BackEntry.Bottom + this.TabGap + index * (this.ItemSize.Height + this.TabGap);
			return new Rectangle(0, top, this.ColumnWidth, this.ItemSize.Height);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control is BackStageButton)
			{
				this.entries.Add(e.Control);
				PerformLayout();
			}
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			this.entries.Remove(e.Control);
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			for (int i = 0; i < this.entries.Count; i++)
			{
				Control entry = (Control)this.entries[i];
				entry.Bounds = EntryRectangle(i);
				entry.BackColor = this.BackColor;
				entry.Font = this.Font;
			}
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if (this.BackEntry.Contains(e.Location) && this.View != null)
				this.View.HideBackStage();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape && this.View != null)
				this.View.HideBackStage();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.FillRectangle(SystemBrushes.ControlLight, 0, 0, this.ColumnWidth, this.Height);
			Rectangle back = this.BackEntry;
			int mid = back.Top + back.Height / 2;
			g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(12, mid), new Point(20, mid - 5), new Point(20, mid + 5) });
			TextRenderer.DrawText(g, "Back", this.Font, new Rectangle(28, back.Top, back.Width - 28, back.Height), this.ForeColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
	}

	/// <summary>
	/// Shows a backstage over the whole client area of its host form.
	/// </summary>
	public class BackStageView : Component
	{
		private BackStage backStage;

		public BackStageView(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		/// <summary>
		/// The backstage this view shows.
		/// </summary>
		public BackStage BackStage
		{
			get { return this.backStage; }
			set
			{
				if (this.backStage != null)
					this.backStage.View = null;
				this.backStage = value;
				if (this.backStage != null)
					this.backStage.View = this;
			}
		}

		public Control HostControl { get; set; }
		public Form HostForm { get; set; }

		/// <summary>
		/// Opens the backstage over the host form (or host control).
		/// </summary>
		public void ShowBackStage()
		{
			Control host = this.HostControl ?? this.HostForm;
			if (this.backStage == null || host == null)
				return;
			if (this.backStage.Parent != host)
				host.Controls.Add(this.backStage);
			// Laid over the whole client area rather than docked among the other controls.
			this.backStage.Dock = DockStyle.None;
			this.backStage.Bounds = host.ClientRectangle;
			this.backStage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.backStage.Visible = true;
			this.backStage.BringToFront();
			this.backStage.Focus();
		}

		/// <summary>
		/// Closes the backstage.
		/// </summary>
		public void HideBackStage()
		{
			if (this.backStage != null)
				this.backStage.Visible = false;
		}
	}
}

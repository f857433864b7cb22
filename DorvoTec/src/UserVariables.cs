using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using IxdaLio.Serialization;

namespace DorvoTec
{
	#region UserVariable Class
	/// <summary>
	/// A variable the user defines on a stream: a name and the expression that calculates it from
	/// the stream's measurements. The expression is edited with the measurement expression form.
	/// </summary>
	[Serializable]
	public class UserVariable : ICloneable, IInlineSerialization
	{
		private bool deserializing = false;
		private string name = "User Variable";
		private string expression = "";

		public UserVariable()
		{
		}

		protected UserVariable(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// Written as name, expression; Deserialize reads them in the same order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(name);
			archive.Write(expression);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			name = archive.ReadString();
			expression = archive.ReadString();
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		[Description("The name the variable is shown under.")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		[Description("The expression that calculates the variable.")]
		[Editor(typeof(UIStreamGridEventEditor), typeof(UITypeEditor))]
		public string Expression
		{
			get { return expression; }
			set { expression = value; }
		}

		/// <summary>
		/// The list and the editor show a variable by its name.
		/// </summary>
		public override string ToString()
		{
			return name;
		}
	}
	#endregion

	#region UserVariablesList Class
	/// <summary>
	/// The user variables of a stream, saved with it.
	/// </summary>
	[Serializable]
	public class UserVariablesList : List<UserVariable>, ICloneable, IInlineSerialization
	{
		private bool deserializing = false;

		public UserVariablesList()
		{
		}

		protected UserVariablesList(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// Written as the count, then each variable; Deserialize appends them in the same order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(Count);
			foreach (UserVariable variable in this)
			{
				archive.WriteObject(variable);
			}
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			int count = archive.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Add(archive.ReadObject() as UserVariable);
			}
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		/// <summary>
		/// The clone holds copies of the variables.
		/// </summary>
		public object Clone()
		{
			UserVariablesList clone = new UserVariablesList();
			foreach (UserVariable variable in this)
			{
				clone.Add((UserVariable)variable.Clone());
			}
			return clone;
		}
	}
	#endregion

	#region UserVariablesCollectionEditor Class
	/// <summary>
	/// Edits the user variables of a stream in a dialog: the list on the left, the selected
	/// variable's name and expression on the right, Add and Remove below. OK keeps the edited list,
	/// Cancel leaves the stream's list as it was.
	/// </summary>
	public static class UserVariablesCollectionEditor
	{
		public static void EditValue(IServiceProvider provider, ProcessStream stream, string title)
		{
			UserVariablesList edited = Edit(stream.UserVariablesList, title);
			if (edited != null)
			{
				stream.UserVariablesList = edited;
			}
		}

		public static void EditValue(IServiceProvider provider, ProcessStreamLarge stream, string title)
		{
			UserVariablesList edited = Edit(stream.UserVariablesList, title);
			if (edited != null)
			{
				stream.UserVariablesList = edited;
			}
		}

		/// <summary>
		/// Shows the dialog on a copy of the list; returns the copy on OK and null on Cancel.
		/// </summary>
		private static UserVariablesList Edit(UserVariablesList list, string title)
		{
			UserVariablesList copy = list == null ? new UserVariablesList() : (UserVariablesList)list.Clone();

			using (Form form = new Form())
			{
				form.Text = title;
				form.ClientSize = new Size(460, 300);
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;

				ListBox variables = new ListBox();
				variables.SetBounds(8, 8, 170, 246);
				PropertyGrid grid = new PropertyGrid();
				grid.SetBounds(186, 8, 266, 246);
				grid.ToolbarVisible = false;
				Button add = new Button();
				add.Text = "Add";
				add.SetBounds(8, 262, 80, 28);
				Button remove = new Button();
				remove.Text = "Remove";
				remove.SetBounds(98, 262, 80, 28);
				Button ok = new Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(282, 262, 80, 28);
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(372, 262, 80, 28);

				foreach (UserVariable variable in copy)
				{
					variables.Items.Add(variable);
				}
				variables.SelectedIndexChanged += delegate { grid.SelectedObject = variables.SelectedItem; };
				// A renamed variable is shown under its new name.
				grid.PropertyValueChanged += delegate
				{
					if (variables.SelectedIndex >= 0)
					{
						variables.Items[variables.SelectedIndex] = variables.SelectedItem;
					}
				};
				add.Click += delegate
				{
					UserVariable variable = new UserVariable();
					copy.Add(variable);
					variables.SelectedIndex = variables.Items.Add(variable);
				};
				remove.Click += delegate
				{
					int index = variables.SelectedIndex;
					if (index >= 0)
					{
						copy.RemoveAt(index);
						variables.Items.RemoveAt(index);
						grid.SelectedObject = null;
					}
				};

				form.Controls.AddRange(new Control[] { variables, grid, add, remove, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				return form.ShowDialog() == DialogResult.OK ? copy : null;
			}
		}
	}
	#endregion
}

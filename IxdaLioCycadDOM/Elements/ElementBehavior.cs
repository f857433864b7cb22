namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// How an element behaves in the viewer: what it shows in its normal and selected states,
	/// its cursor, how a connector routes, and what it protects.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ElementBehavior : ICloneable, IInlineSerialization
	{
		#region Fields

		/// <summary>The glue points of connectors (compared with the shown attributes).</summary>
		public const ShowElementAttributes Glue = ShowElementAttributes.Glue;

		private ShowElementAttributes showInNormalState = ShowElementAttributes.None;
		private ShowElementAttributes showInSelectedState = ShowElementAttributes.DefaultSelected;
		private CursorStyle cursor = CursorStyle.Unknown;
		private ConnectorRouting connectorRouting = ConnectorRouting.Orthogonal;
		private Protection protection = Protection.None;
		private bool deserializing;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the default behaviour: nothing extra shown normally, frame and points when
		/// selected, no cursor of its own, orthogonal routing, no protection.
		/// </summary>
		public ElementBehavior()
		{
		}

		/// <summary>
		/// Creates a behaviour that is about to be read from an archive.
		/// </summary>
		protected ElementBehavior(StructuredDeserializationArchive archive)
		{
		}

		#endregion

		#region Properties

		/// <summary>Gets or sets what the element shows while not selected.</summary>
		public ShowElementAttributes ShowInNormalState
		{
			get { return this.showInNormalState; }
			set { this.showInNormalState = value; }
		}

		/// <summary>Gets or sets what the element shows while selected.</summary>
		public ShowElementAttributes ShowInSelectedState
		{
			get { return this.showInSelectedState; }
			set { this.showInSelectedState = value; }
		}

		/// <summary>Gets or sets the cursor over the element.</summary>
		public CursorStyle Cursor
		{
			get { return this.cursor; }
			set { this.cursor = value; }
		}

		/// <summary>Gets or sets how a connector element routes.</summary>
		public ConnectorRouting ConnectorRouting
		{
			get { return this.connectorRouting; }
			set { this.connectorRouting = value; }
		}

		/// <summary>Gets or sets what the element protects.</summary>
		public Protection Protection
		{
			get { return this.protection; }
			set { this.protection = value; }
		}

		/// <summary>Gets or sets whether the behaviour is being read.</summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a copy.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Writes the behaviour.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write((int)this.showInNormalState);
			archive.Write((int)this.showInSelectedState);
			archive.Write((int)this.cursor);
			archive.Write((int)this.connectorRouting);
			archive.Write((int)this.protection);
		}

		/// <summary>
		/// Reads what <see cref="Serialize"/> wrote.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.showInNormalState = (ShowElementAttributes)archive.ReadInt32();
			this.showInSelectedState = (ShowElementAttributes)archive.ReadInt32();
			this.cursor = (CursorStyle)archive.ReadInt32();
			this.connectorRouting = (ConnectorRouting)archive.ReadInt32();
			this.protection = (Protection)archive.ReadInt32();
		}

		#endregion
	}
}

namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The look of an element: outline, fill and text properties. A style may refer to a shared
	/// (named) style, which is then drawn in its place. Changes of any of its properties raise
	/// <see cref="BaseStyleProperty.ValueChanged"/> on the style.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Style : BaseStyleProperty, IInlineSerialization
	{
		#region Fields

		private OutlineProperties outlineProperties;
		private FillProperties fillProperties;
		private TextProperties textProperties;
		private Style sharedStyle;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a style with the default outline, fill and text.
		/// </summary>
		public Style()
			: this("Style")
		{
		}

		/// <summary>
		/// Creates a named style with the default outline, fill and text.
		/// </summary>
		public Style(string name)
			: base(name)
		{
			this.outlineProperties = new OutlineProperties(this);
			this.fillProperties = new FillProperties(this);
			this.textProperties = new TextProperties(this);
			this.InitializationCompleted = true;
		}

		/// <summary>
		/// Creates a style that is about to be read from an archive.
		/// </summary>
		protected Style(StructuredDeserializationArchive archive)
			: this("Style")
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the outline properties. Setting copies the given values into this style.
		/// </summary>
		[Description("How outlines are drawn.")]
		public OutlineProperties OutlineProperties
		{
			get { return this.outlineProperties; }
			set
			{
				if (value != null && value != this.outlineProperties)
					value.CopyValue(this.outlineProperties);
			}
		}

		/// <summary>
		/// Gets or sets the fill properties. Setting copies the given values into this style.
		/// </summary>
		[Description("How shapes are filled.")]
		public FillProperties FillProperties
		{
			get { return this.fillProperties; }
			set
			{
				if (value != null && value != this.fillProperties)
					value.CopyValue(this.fillProperties);
			}
		}

		/// <summary>
		/// Gets or sets the text properties. Setting copies the given values into this style.
		/// </summary>
		[Description("How text is drawn.")]
		public TextProperties TextProperties
		{
			get { return this.textProperties; }
			set
			{
				if (value != null && value != this.textProperties)
					value.CopyValue(this.textProperties);
			}
		}

		/// <summary>
		/// Gets or sets the shared style drawn in place of this one (null for none).
		/// </summary>
		[Browsable(false)]
		public Style SharedStyle
		{
			get { return this.sharedStyle; }
			set
			{
				if (value == this)
					value = null;
				if (this.sharedStyle != value)
				{
					this.RaiseValueChangingEvent(this);
					if (this.sharedStyle != null)
						this.sharedStyle.ValueChanged -= new StylePropertyValueChangedEventHandler(this.OnSharedStyleValueChanged);
					this.sharedStyle = value;
					if (this.sharedStyle != null)
						this.sharedStyle.ValueChanged += new StylePropertyValueChangedEventHandler(this.OnSharedStyleValueChanged);
					this.RaiseValueChangedEvent(this);
				}
			}
		}

		#endregion

		#region Methods

		private void OnSharedStyleValueChanged(object sender, StylePropertyValueChangedEventArgs e)
		{
			this.RaiseValueChangedEvent(e.Source);
		}

		/// <summary>
		/// Returns an independent style holding the values in effect (and the same shared style).
		/// </summary>
		public override object Clone()
		{
			Style copy = new Style(this.Name);
			this.CopyValue(copy);
			return copy;
		}

		/// <summary>
		/// Copies the values in effect and the shared style into <paramref name="copyTo"/>, as one
		/// change.
		/// </summary>
		public void CopyValue(Style copyTo)
		{
			if (copyTo == null)
				throw new ArgumentNullException("copyTo");
			if (copyTo == this)
				return;
			copyTo.DelayValueChangedEvent(true, true);
			try
			{
				this.outlineProperties.CopyValue(copyTo.outlineProperties);
				this.fillProperties.CopyValue(copyTo.fillProperties);
				this.textProperties.CopyValue(copyTo.textProperties);
				copyTo.SharedStyle = this.sharedStyle;
			}
			finally
			{
				copyTo.DelayValueChangedEvent(false, true);
			}
		}

		/// <summary>
		/// Gets whether the values in effect equal the other style's.
		/// </summary>
		public bool CompareValue(Style other)
		{
			return other != null && other.sharedStyle == this.sharedStyle &&
				this.outlineProperties.CompareValue(other.outlineProperties) &&
				this.fillProperties.CompareValue(other.fillProperties) &&
				this.textProperties.CompareValue(other.textProperties);
		}

		/// <summary>
		/// Drops the local values of all properties.
		/// </summary>
		public override void ClearLocalValue()
		{
			this.DelayValueChangedEvent(true, true);
			try
			{
				this.outlineProperties.ClearLocalValue();
				this.fillProperties.ClearLocalValue();
				this.textProperties.ClearLocalValue();
			}
			finally
			{
				this.DelayValueChangedEvent(false, true);
			}
		}

		/// <summary>
		/// Makes the values in effect local values of all properties.
		/// </summary>
		public override void Localize(bool replaceCurrentLocalValue)
		{
			this.outlineProperties.Localize(replaceCurrentLocalValue);
			this.fillProperties.Localize(replaceCurrentLocalValue);
			this.textProperties.Localize(replaceCurrentLocalValue);
		}

		/// <summary>
		/// Makes the properties of this style follow those of the given style (null for none).
		/// </summary>
		public override void SetExternalSource(IStyleProperty external, bool keepLocalValue)
		{
			Style source = external as Style;
			if (external != null && source == null)
				throw new ArgumentException("The external source of a style must be a style.", "external");
			this.DelayValueChangedEvent(true, true);
			try
			{
				this.outlineProperties.SetExternalSource(source == null ? null : source.outlineProperties, keepLocalValue);
				this.fillProperties.SetExternalSource(source == null ? null : source.fillProperties, keepLocalValue);
				this.textProperties.SetExternalSource(source == null ? null : source.textProperties, keepLocalValue);
			}
			finally
			{
				this.DelayValueChangedEvent(false, true);
			}
		}

		/// <summary>
		/// Releases the properties.
		/// </summary>
		public override void Dispose()
		{
			if (!this.Disposed)
			{
				if (this.sharedStyle != null)
					this.sharedStyle.ValueChanged -= new StylePropertyValueChangedEventHandler(this.OnSharedStyleValueChanged);
				this.sharedStyle = null;
				this.outlineProperties.Dispose();
				this.fillProperties.Dispose();
				this.textProperties.Dispose();
			}
			base.Dispose();
		}

		/// <summary>
		/// Gets the name of the style.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the style: its name, the local values of its properties and its shared style.
		/// </summary>
		public virtual void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.Name);
			DomValueSerializer.WriteBag(archive, this.outlineProperties);
			DomValueSerializer.WriteBag(archive, this.fillProperties);
			DomValueSerializer.WriteBag(archive, this.textProperties);
			archive.WriteObject(this.sharedStyle);
		}

		/// <summary>
		/// Reads the style written by <see cref="Serialize"/>.
		/// </summary>
		public virtual void Deserialize(StructuredDeserializationArchive archive)
		{
			bool wasDeserializing = this.Deserializing;
			this.Deserializing = true;
			try
			{
				archive.ReadVersion(1, 0, 0, 0);
				this.SetName(archive.ReadString());
				DomValueSerializer.ReadBag(archive, this.outlineProperties);
				DomValueSerializer.ReadBag(archive, this.fillProperties);
				DomValueSerializer.ReadBag(archive, this.textProperties);
				Style shared = archive.ReadObject() as Style;
				if (shared != null)
					this.SharedStyle = shared;
			}
			finally
			{
				this.Deserializing = wasDeserializing;
			}
		}

		#endregion
	}
}

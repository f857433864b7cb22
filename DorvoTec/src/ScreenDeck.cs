/*
 * Holds the input and result values of one screen deck as fields that can be edited in the
 * property grid, and writes them to and reads them from a versioned structured archive. Serialize
 * writes a version stamp and then every field in a fixed order. Deserialize reads the same order
 * back and uses the stored version to skip the items that older files lack, so the two methods
 * must change together. Clone returns a copy with its own partition curves that shares every other
 * object-valued field. StringHelper turns doubles, or text holding a number, into strings rounded
 * to a set count of significant digits, and switches to exponential notation below 0.001.
 */
using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Most object-valued fields start as fresh instances, so a new deck exposes no nulls.
	/// Deserialize can still set them to null, because it assigns through as casts.
	/// </summary>
	[Serializable]
	// Adding TypeConverter to make the collection class editable in the property grid
	[TypeConverter(typeof(ScreenDeckPropertiesConverter))]
	public class ScreenDeck : ICloneable, IInlineSerialization
	{
        private Element         parent;
        /// <summary>
        /// Only the public constructor gives this a new value; the deserializing constructor leaves
        /// it unassigned.
        /// </summary>
        private Guid            objectId;
		/// <summary>
		/// Stored and returned through Deserializing; nothing in this class reads it.
		/// </summary>
		private bool			deserializing;

		private ValueAndPercentage oversize = new ValueAndPercentage();
		private ValueAndPercentage oversize_moisture = new ValueAndPercentage();
		private PartitionCurves partitionCurves = new PartitionCurves();
		private double wash_ratio;
		/// <summary>
		/// The starting values of material, slot_ratio and deck_panel apply to new decks;
		/// Deserialize overwrites all three with the stored values.
		/// </summary>
		private string material = "RUBBER";
		private LengthAndUnit aperture = new LengthAndUnit();
		private ValueAndPercentage percent_passing = new ValueAndPercentage();
		private ValueAndPercentage percent_passing_half = new ValueAndPercentage();
		private ValueAndPercentage percent_open_area = new ValueAndPercentage();
		private double slot_ratio = 1;
		private bool transmision_efficiency;
		private LengthAndUnit feed_bed_depth = new LengthAndUnit();
		private LengthAndUnit discharge_bed_depth = new LengthAndUnit();

		private bool use_simulation_feedrate;
		private MassFluxAndUnit basic_capacity = new MassFluxAndUnit();
		private MassFluxAndUnit adjusted_capacity = new MassFluxAndUnit();
		private AreaAndUnit selected_area = new AreaAndUnit();
		private string deck_panel = "SQ 1.2 Ap";

		private ValueAndPercentage deck_efficiency = new ValueAndPercentage();

		private ValueAndPercentage deck_undersize_efficiency = new ValueAndPercentage();

		private LengthAndUnit wirethickness = new LengthAndUnit();
		private AreaAndUnit screen_area = new AreaAndUnit();
		private double angle;

		public ScreenDeck()
		{
			// Each deck built through this constructor gets its own identifier, but copies made by
			// Clone keep the same one, since MemberwiseClone copies the field.
			objectId = Guid.NewGuid();
		}

		// Serialization part
		protected ScreenDeck(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			// Keep this stamp equal to the current version that ReadVersion expects in
			// Deserialize. New items go at the end of this method, with a raised stamp and a
			// version check guarding the matching reads.
			archive.WriteVersion(2, 0, 0, 5); 		// 2.0.0.5
			
			// Items are written in exactly the order Deserialize reads them; swapping any two
			// makes every later read pick up the wrong item.
			archive.WriteObject(oversize);
			archive.WriteObject(oversize_moisture);
			archive.Write(wash_ratio);
			archive.Write(material);
			archive.WriteObject(aperture);
			archive.WriteObject(percent_passing);
			archive.WriteObject(percent_passing_half);
			archive.WriteObject(percent_open_area);
			archive.Write(slot_ratio);
			archive.Write(transmision_efficiency);
			archive.WriteObject(feed_bed_depth);
			archive.WriteObject(discharge_bed_depth);

			// Saving changed capacity and selected area
			archive.WriteObject(basic_capacity);
			archive.WriteObject(adjusted_capacity);
			archive.WriteObject(selected_area);
			archive.Write(deck_panel);

			// Deck efficiency
			archive.WriteObject(deck_efficiency);

			// Two new lines for new version 2.0.0.2
			archive.WriteObject(partitionCurves);
			archive.WriteObject(deck_undersize_efficiency);

			// Three new lines for new version 2.0.0.4
			archive.WriteObject(wirethickness);
			archive.WriteObject(screen_area);
			archive.Write(angle);

			// One new line for new version 2.0.0.5
			archive.Write(use_simulation_feedrate);
			
		}

		/// <summary>
		/// Items missing from older files keep their field initializer values because those
		/// initializers still run for this object. An older file leaves wire thickness, screen area
		/// and undersize efficiency as fresh empty objects, the angle at 0 and the simulation feedrate
		/// unused.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			// Read the version number and save it
			int deserialized_version = archive.ReadVersion(2, 0, 0, 5);

			// An as cast yields null when the archive returns an object of another type, so a
			// field can end up null here even though it was initialized.
			oversize = archive.ReadObject() as ValueAndPercentage;
			oversize_moisture = archive.ReadObject() as ValueAndPercentage;
			wash_ratio = archive.ReadDouble();
			material = archive.ReadString();
			aperture = archive.ReadObject() as LengthAndUnit;
			percent_passing = archive.ReadObject() as ValueAndPercentage;
			percent_passing_half = archive.ReadObject() as ValueAndPercentage;
			percent_open_area = archive.ReadObject() as ValueAndPercentage;
			slot_ratio = archive.ReadDouble();
			transmision_efficiency = archive.ReadBoolean();
			feed_bed_depth = archive.ReadObject() as LengthAndUnit;
			discharge_bed_depth = archive.ReadObject() as LengthAndUnit;

			basic_capacity = archive.ReadObject() as MassFluxAndUnit;
			adjusted_capacity = archive.ReadObject() as MassFluxAndUnit;
			selected_area = archive.ReadObject() as AreaAndUnit;
			
			deck_panel = archive.ReadString();

			// Deck efficiency
			deck_efficiency = archive.ReadObject() as ValueAndPercentage;

			// Two new lines for new version 2.0.0.2
			partitionCurves = archive.ReadObject() as PartitionCurves;
			if (deserialized_version > DottedVersion.BuildVersion(2, 0, 0, 2))
			{
				deck_undersize_efficiency = archive.ReadObject() as ValueAndPercentage;
			}

			// Three new lines for new version 2.0.0.4
			if (deserialized_version > DottedVersion.BuildVersion(2, 0, 0, 3))
			{
				wirethickness = archive.ReadObject() as LengthAndUnit;
				screen_area = archive.ReadObject() as AreaAndUnit;
				angle = archive.ReadDouble();
			}

			// One new line for new version 2.0.0.5
			if (deserialized_version > DottedVersion.BuildVersion(2, 0, 0, 4))
			{
				use_simulation_feedrate = archive.ReadBoolean();
			}
		}

		/// <summary>
		/// Hidden from the property grid; the flag is only stored and returned here.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get
			{
				return deserializing;
			}
			set
			{
				deserializing = value;
			}
		}

		public object Clone()
		{
			// MemberwiseClone copies field references, so the copy shares oversize, aperture, the
			// capacities and the other value objects with this deck, and a change made through
			// either deck shows in both.
			ScreenDeck p = (ScreenDeck)this.MemberwiseClone();
			// Only the partition curves are replaced by their own Clone result, so curve edits on
			// the copy stay apart from this deck.
			p.partitionCurves = (PartitionCurves)partitionCurves.Clone();

			return p;
		}

		[RecordableAttribute(false)]
		[HookableAttribute(false)]
		[Browsable(false)]
		public Element Parent
		{
			get { return this.parent; }
		}

		// Added for the property changing and changed events
		private void RaisePropertyChangingEvent(string s)
		{
		}

		private void RaisePropertyChangedEvent(string s)
		{
		}

		// Created in order to access the curves
		public PartitionCurves PartitionCurvesClass
		{
			get { return partitionCurves; }
			set
			{
				// Unlike the other setters, this one makes no change-notification calls.
				if (this.partitionCurves != value)
				{
					partitionCurves = value;
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Percentage of solids reporting to the oversize stream for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage OversizePercentage
		{
			get { return oversize; }
			set
			{
				if (this.oversize != value)
				{
					// Each setter calls the changing method before the assignment and the changed
					// method after it, passing a name. Only a value that differs from the current
					// one gets past the check.
					RaisePropertyChangingEvent("OversizePercentage");
					oversize = value;
					RaisePropertyChangedEvent("OversizePercentage");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Moisture in the oversize stream for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage MoistureInOversize
		{
			get { return oversize_moisture; }
			set
			{
				if (this.oversize_moisture != value)
				{
					RaisePropertyChangingEvent("MoistureInOversize");
					oversize_moisture = value;
					RaisePropertyChangedEvent("MoistureInOversize");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Efficiency (oversize) for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage Efficiency
		{
			get { return deck_efficiency; }
			set
			{
				if (this.deck_efficiency != value)
				{
					// The name passed here is DeckEfficiency, not the property name Efficiency.
					RaisePropertyChangingEvent("DeckEfficiency");
					deck_efficiency = value;
					RaisePropertyChangedEvent("DeckEfficiency");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Efficiency (oversize) for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage UndersizeEfficiency
		{
			get { return deck_undersize_efficiency; }
			set
			{
				if (this.deck_undersize_efficiency != value)
				{
					RaisePropertyChangingEvent("UndersizeEfficiency");
					deck_undersize_efficiency = value;
					RaisePropertyChangedEvent("UndersizeEfficiency");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Wire thickness for deck.")]
		[CycadElement]
		public virtual LengthAndUnit WireThickness
		{
			get { return wirethickness; }
			set
			{
				if (this.wirethickness != value)
				{
					RaisePropertyChangingEvent("WireThickness");
					wirethickness = value;
					RaisePropertyChangedEvent("WireThickness");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Wire thickness for deck.")]
		[CycadElement]
		public virtual AreaAndUnit ScreenArea
		{
			get { return screen_area; }
			set
			{
				if (this.screen_area != value)
				{
					RaisePropertyChangingEvent("ScreenArea");
					screen_area = value;
					RaisePropertyChangedEvent("ScreenArea");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Wire thickness for deck.")]
		[CycadElement]
		public virtual double ScreenAngle
		{
			get { return angle; }
			set
			{
				// Doubles are compared exactly, so any tiny difference counts as a change. A NaN
				// never equals itself, so it always passes this test.
				if (angle != value)
				{
					RaisePropertyChangingEvent("ScreenAngle");
					angle = value;
					RaisePropertyChangedEvent("ScreenAngle");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Wash water ratio for deck.")]
		[CycadElement]
		public virtual double WashWaterRatio
		{
			get { return wash_ratio; }
			set
			{
				if (wash_ratio != value)
				{
					RaisePropertyChangingEvent("WashWaterRatio");
					wash_ratio = value;
					RaisePropertyChangedEvent("WashWaterRatio");
				}
			}

		}
		[Category("Deck Parameters")]
		[Description("Material type for deck.")]
		[CycadElement]
		public virtual string MaterialType
		{
			get { return material; }
			set
			{
				// Strings compare by ordinal content, so a value that differs only in letter case
				// counts as a change.
				if (material != value)
				{
					RaisePropertyChangingEvent("MaterialType");
					material = value;
					RaisePropertyChangedEvent("MaterialType");
				}
			}

		}

		[Category("Deck Parameters")]
		[Description("Aperture for deck.")]
		[CycadElement]
		public virtual LengthAndUnit Aperture
		{
			get { return aperture; }
			set
			{
				if (aperture != value)
				{
					RaisePropertyChangingEvent("Aperture");
					aperture = value;
					RaisePropertyChangedEvent("Aperture");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Percent passing the aperture size for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage PercentPassing
		{
			get { return percent_passing; }
			set
			{
				if (percent_passing != value)
				{
					RaisePropertyChangingEvent("PercentPassing");
					percent_passing = value;
					RaisePropertyChangedEvent("PercentPassing");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Percent passing half the aperture size for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage PercentPassingHalf
		{
			get { return percent_passing_half; }
			set
			{
				if (percent_passing_half != value)
				{
					RaisePropertyChangingEvent("PercentPassingHalf");
					percent_passing_half = value;
					RaisePropertyChangedEvent("PercentPassingHalf");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Percent open area for deck.")]
		[CycadElement]
		public virtual ValueAndPercentage PercentOpenArea
		{
			get { return percent_open_area; }
			set
			{
				if (percent_open_area != value)
				{
					RaisePropertyChangingEvent("PercentOpenArea");
					percent_open_area = value;
					RaisePropertyChangedEvent("PercentOpenArea");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Slot ratio for deck.")]
		[CycadElement]
		public virtual double SlotRatio
		{
			get { return slot_ratio; }
			set
			{
				if (slot_ratio != value)
				{
					RaisePropertyChangingEvent("SlotRatio");
					slot_ratio = value;
					RaisePropertyChangedEvent("SlotRatio");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Transmission Efficiency is larger than 95% for deck.")]
		[CycadElement]
		public virtual bool TransmissionEfficiency
		{
			get { return transmision_efficiency; }
			set
			{
				if (transmision_efficiency != value)
				{
					RaisePropertyChangingEvent("TransmissionEfficiency");
					transmision_efficiency = value;
					RaisePropertyChangedEvent("TransmissionEfficiency");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Feed-end bed depth for deck.")]
		[CycadElement]
		public virtual LengthAndUnit FeedEndBedDepth
		{
			get { return feed_bed_depth; }
			set
			{
				if (feed_bed_depth != value)
				{
					RaisePropertyChangingEvent("FeedEndBedDepth");
					feed_bed_depth = value;
					RaisePropertyChangedEvent("FeedEndBedDepth");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Discharge-end bed depth for deck.")]
		[CycadElement]
		public virtual LengthAndUnit DischargeEndBedDepth
		{
			get { return discharge_bed_depth; }
			set
			{
				if (discharge_bed_depth != value)
				{
					RaisePropertyChangingEvent("DischargeEndBedDepth");
					discharge_bed_depth = value;
					RaisePropertyChangedEvent("DischargeEndBedDepth");
				}
			}
		}
	
		[Category("Deck Parameters")]
		[Description("Use simulation feedrate for design capacity for deck.")]
		[CycadElement]
		public virtual bool UseSimulationFeedrate
		{
			get { return use_simulation_feedrate; }
			set
			{
				if (use_simulation_feedrate != value)
				{
					RaisePropertyChangingEvent("UseSimulationFeedrate");
					use_simulation_feedrate = value;
					RaisePropertyChangedEvent("UseSimulationFeedrate");
				}
			}
		}

		/// <summary>
		/// BasicCapacity and AdjustedCapacity are not virtual, unlike the other deck properties, so
		/// subclasses cannot override them.
		/// </summary>
		[Category("Deck Parameters")]
		[Description("Basic capacity for deck.")]
		[CycadElement]
		public MassFluxAndUnit BasicCapacity
		{
			get { return basic_capacity; }
			set
			{
				if (basic_capacity != value)
				{
					RaisePropertyChangingEvent("BasicCapacity");
					basic_capacity = value;
					RaisePropertyChangedEvent("BasicCapacity");
				}
			}

		}

		[Category("Deck Parameters")]
		[Description("Adjusted capacity for deck.")]
		[CycadElement]
		public MassFluxAndUnit AdjustedCapacity
		{
			get { return adjusted_capacity; }
			set
			{
				if (adjusted_capacity != value)
				{
					RaisePropertyChangingEvent("AdjustedCapacity");
					adjusted_capacity = value;
					RaisePropertyChangedEvent("AdjustedCapacity");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Selected area for deck.")]
		[CycadElement]
		public virtual AreaAndUnit SelectedArea
		{
			get { return selected_area; }
			set
			{
				if (selected_area != value)
				{
					RaisePropertyChangingEvent("SelectedArea");
					selected_area = value;
					RaisePropertyChangedEvent("SelectedArea");
				}
			}
		}

		[Category("Deck Parameters")]
		[Description("Pre-defined panel for deck.")]
		[CycadElement]
		public virtual string Panel
		{
			get { return deck_panel; }
			set
			{
				if (deck_panel != value)
				{
					// The name passed here is DeckPanel, not the property name Panel.
					RaisePropertyChangingEvent("DeckPanel");
					deck_panel = value;
					RaisePropertyChangedEvent("DeckPanel");
				}
			}
		}
	}

	class ScreenDeckPropertiesConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Only the string display of a ScreenDeck is replaced. Every other conversion falls
			// through to ExpandableObjectConverter, which lets the grid expand the deck into its
			// properties.
			if (destinationType == typeof(string) && value is ScreenDeck)
			{
				return "ScreenDeck Properties";
			}
			else return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Holds no state; its methods build rounded number text and apply it as a format string.
	/// </summary>
	public class StringHelper
	{
		/// <summary>
		/// Return a string with required format
		/// from a double value
		/// </summary>
		/// <param name="d"></param>
		/// <param name="significant_digits"></param>
		/// <returns></returns>
		public string Value(double d, int significant_digits)
		{
			string s;
			// Precision usually returns the finished text rather than a placeholder, so Format
			// hands it back unchanged and d matters only when it is zero, where the format is
			// {0:f}. Example: Value(123.456, 4) rounds through G4 to "123.5"; Value(0, 3) prints 0
			// with the f format's default two decimals.
			s = string.Format(Precision(d, significant_digits), d);
			return s;
		}

		public string Value(string d, int significant_digits)
		{
			// Text that does not parse as a number comes back as given.
			double dd = 0.0;
			if (double.TryParse(d, out dd))
			{
				string s;
				// Because d is passed as a string, the f format in the zero case has no effect, so
				// a zero comes back as its original text, such as "0.0".
				s = string.Format(Precision(d, significant_digits), d);
				return s;
			}
			else
			{
				return d;
			}
			
		}

		public string RoundToSignificantDigits(double d, int significant_digits)
		{
			double v;
			v = d;
			// Rounds with the G format, parses the result back and rewrites it in fixed notation
			// with 99 decimals, so exponent forms such as 1.2E+03 become plain digits.
			string ret = Convert.ToDouble(string.Format("{0:G" + significant_digits.ToString() + "}", v)).ToString("F99");
			// Dropping trailing zeros leaves, for example, "2." for 2 and "1200." for 1200.
			ret = ret.TrimEnd('0');
			// ret2 holds only the significant digits, with the decimal point and leading zeros
			// removed; a minus sign stays in and counts toward its length.
			string ret2 = ret.Replace(".", "").TrimStart('0');
			// Pads with zeros when fewer digits survive than were asked for: 2 with 3 digits gives
			// "2.00", and zero leaves ret2 empty, so 0 with 3 gives "0.000". When more digits
			// remain, a dangling point is dropped: 1234.6 with 2 becomes 1200 and is returned as
			// "1200".
			if (significant_digits > ret2.Length)
				ret += new string('0', significant_digits - ret2.Length);
			else if (significant_digits < ret2.Length && ret.EndsWith("."))
				ret = ret.Substring(0, ret.Length - 1);
			return ret;
		}

		public string Precision(double v, int decimals)
		{
			int length = decimals;
			string format = "{0:f" + length.ToString() + "}";
			// Here decimals means significant digits, since that is what RoundToSignificantDigits
			// receives.
			string ret2 = RoundToSignificantDigits(v, decimals);
			// Every value below 0.001, including every negative, is parsed again and shown in
			// exponential form with that many decimals: 0.0001234 with 3 gives "1.230e-004", and
			// -5 gives "-5.000e+000".
			if (v < 0.001)
			{
				ret2 = string.Format("{0:e" + length.ToString() + "}", double.Parse(ret2));
			}
			// Zero is tested after the exponential branch and overrides it with a placeholder
			// format, so the caller's string.Format prints the value itself.
			if (v == 0)
			{
				ret2 = "{0:f}";
			}
			return ret2;
		}

		public string Precision(string s, int decimals)
		{
			int length = decimals;
			string format = "{0:f" + length.ToString() + "}";
			double v = 0;
			// A failed parse leaves v at 0 and returns "0"; Value(string, int) calls this only
			// after a successful parse.
			if (!double.TryParse(s, out v))
				return v.ToString("0.#");

			// From here on the steps match Precision(double, int).
			string ret2 = RoundToSignificantDigits(v, decimals);
			if (v < 0.001)
			{
				ret2 = string.Format("{0:e" + length.ToString() + "}", double.Parse(ret2));
			}
			if (v == 0)
			{
				ret2 = "{0:f}";
			}
			return ret2;
		}
	}
}

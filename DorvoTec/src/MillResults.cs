/*
 * Carries the solver's mill outputs as eleven unit-tagged values, each in its own object, behind
 * properties that the property grid expands and shows as read-only. The grid attributes do not
 * stop code from calling the setters. Serialize and Deserialize move the eleven objects in one
 * fixed order, and Clone gives a copy its own instance of each.
 */
using System;
using System.ComponentModel;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// The results of a mill calculation that the solver writes back: the mill powers by method,
	/// the feed and product D80, the gross specific energy and the operating work index.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MillResults : ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Each result starts as a default-constructed object, so every property is non-null on a
		/// new instance and Clone can call Clone on each one.
		/// </summary>
		private PowerAndUnit powerProcess = new PowerAndUnit();
		private PowerAndUnit powerGross = new PowerAndUnit();
		private PowerAndUnit powerNet = new PowerAndUnit();
		private PowerAndUnit powerAustin = new PowerAndUnit();
		private PowerAndUnit powerMorrell = new PowerAndUnit();
		private PowerAndUnit powerOverfilling = new PowerAndUnit();
		private PowerAndUnit powerSlurry = new PowerAndUnit();
		/// <summary>
		/// The two D80 sizes start with the text "0.0" in micron rather than the type's default
		/// values.
		/// </summary>
		private LengthAndUnit feedD80 = new LengthAndUnit("0.0", "micron");
		private LengthAndUnit productD80 = new LengthAndUnit("0.0", "micron");
		private SpecificEnergyAndUnit grossSpecificEnergy = new SpecificEnergyAndUnit();
		private WorkIndexAndUnit operatingWorkIndex = new WorkIndexAndUnit();
		/// <summary>
		/// Starts false. It is copied by MemberwiseClone in Clone but is not part of the archive
		/// record.
		/// </summary>
		private bool deserializing;

		public MillResults()
		{
		}

		/// <summary>
		/// Reads nothing from the archive. The field initializers still run, so the instance holds
		/// the default results until Deserialize replaces them.
		/// </summary>
		protected MillResults(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// ReadOnly(true) only tells the property grid not to edit the value; code can still call
		/// the setter.
		/// </summary>
		[ReadOnly(true)]
		public PowerAndUnit PowerProcess
		{
			get { return this.powerProcess; }
			set { this.powerProcess = value; }
		}

		[ReadOnly(true)]
		public PowerAndUnit PowerGross
		{
			get { return this.powerGross; }
			set { this.powerGross = value; }
		}

		[ReadOnly(true)]
		public PowerAndUnit PowerNet
		{
			get { return this.powerNet; }
			set { this.powerNet = value; }
		}

		[ReadOnly(true)]
		public PowerAndUnit PowerAustin
		{
			get { return this.powerAustin; }
			set { this.powerAustin = value; }
		}

		[ReadOnly(true)]
		public PowerAndUnit PowerMorrell
		{
			get { return this.powerMorrell; }
			set { this.powerMorrell = value; }
		}

		[ReadOnly(true)]
		public PowerAndUnit PowerOverfilling
		{
			get { return this.powerOverfilling; }
			set { this.powerOverfilling = value; }
		}

		[ReadOnly(true)]
		public PowerAndUnit PowerSlurry
		{
			get { return this.powerSlurry; }
			set { this.powerSlurry = value; }
		}

		[ReadOnly(true)]
		public LengthAndUnit FeedD80
		{
			get { return this.feedD80; }
			set { this.feedD80 = value; }
		}

		[ReadOnly(true)]
		public LengthAndUnit ProductD80
		{
			get { return this.productD80; }
			set { this.productD80 = value; }
		}

		[ReadOnly(true)]
		public SpecificEnergyAndUnit GrossSpecificEnergy
		{
			get { return this.grossSpecificEnergy; }
			set { this.grossSpecificEnergy = value; }
		}

		[ReadOnly(true)]
		public WorkIndexAndUnit OperatingWorkIndex
		{
			get { return this.operatingWorkIndex; }
			set { this.operatingWorkIndex = value; }
		}

		/// <summary>
		/// Writes the results in the order Deserialize reads them.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			// The version goes first, then the eleven results as objects. A new result needs its
			// write here and its read in Deserialize at the same position, because the reads are
			// matched by order.
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.powerProcess);
			archive.WriteObject(this.powerGross);
			archive.WriteObject(this.powerNet);
			archive.WriteObject(this.powerAustin);
			archive.WriteObject(this.powerMorrell);
			archive.WriteObject(this.powerOverfilling);
			archive.WriteObject(this.powerSlurry);
			archive.WriteObject(this.feedD80);
			archive.WriteObject(this.productD80);
			archive.WriteObject(this.grossSpecificEnergy);
			archive.WriteObject(this.operatingWorkIndex);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			// The as operator yields null rather than throwing when the stored object is of
			// another type, which leaves that result null.
			this.powerProcess = archive.ReadObject() as PowerAndUnit;
			this.powerGross = archive.ReadObject() as PowerAndUnit;
			this.powerNet = archive.ReadObject() as PowerAndUnit;
			this.powerAustin = archive.ReadObject() as PowerAndUnit;
			this.powerMorrell = archive.ReadObject() as PowerAndUnit;
			this.powerOverfilling = archive.ReadObject() as PowerAndUnit;
			this.powerSlurry = archive.ReadObject() as PowerAndUnit;
			this.feedD80 = archive.ReadObject() as LengthAndUnit;
			this.productD80 = archive.ReadObject() as LengthAndUnit;
			this.grossSpecificEnergy = archive.ReadObject() as SpecificEnergyAndUnit;
			this.operatingWorkIndex = archive.ReadObject() as WorkIndexAndUnit;
		}

		/// <summary>
		/// Hidden from the property grid and kept out of the archive record.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		/// <summary>
		/// Deep copy: each result is cloned.
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone copies the deserializing flag and the eleven references. Each line
			// after it replaces a shared reference with that result's own Clone, so every result
			// must be non-null here.
			MillResults mr = (MillResults)this.MemberwiseClone();
			mr.powerProcess = (PowerAndUnit)this.powerProcess.Clone();
			mr.powerGross = (PowerAndUnit)this.powerGross.Clone();
			mr.powerNet = (PowerAndUnit)this.powerNet.Clone();
			mr.powerAustin = (PowerAndUnit)this.powerAustin.Clone();
			mr.powerMorrell = (PowerAndUnit)this.powerMorrell.Clone();
			mr.powerOverfilling = (PowerAndUnit)this.powerOverfilling.Clone();
			mr.powerSlurry = (PowerAndUnit)this.powerSlurry.Clone();
			mr.feedD80 = (LengthAndUnit)this.feedD80.Clone();
			mr.productD80 = (LengthAndUnit)this.productD80.Clone();
			mr.grossSpecificEnergy = (SpecificEnergyAndUnit)this.grossSpecificEnergy.Clone();
			mr.operatingWorkIndex = (WorkIndexAndUnit)this.operatingWorkIndex.Clone();
			return mr;
		}
	}
}

/*
 * Models a distillation column as a diagram element that carries process data and draws itself
 * either as a labelled block or as a vessel with trays. Per-component separation factors,
 * reactions, operating conditions, energy balance and tray settings live in fields exposed as
 * designer properties. The same fields are written to a versioned archive, an XML parameter list
 * and spreadsheet reports. The movable equipment tag is stored both as a location and as an offset
 * from the bounding-rectangle centre; adding the element to a diagram, resizing it, dragging the
 * tag and reading it from an archive all keep those two values in step. SerializeObjectInfo and
 * DeserializeObjectInfo must keep the same field order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Xml;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using DorvoTec;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace DorvoTec
{
	/// <summary>
	/// Several base members are re-declared below with new only to attach different designer
	/// attributes, and the Category attribute on each property decides its group in the property
	/// grid.
	/// </summary>
	[CustomElementType("DistillationColumn", "Sam", "Old Library")]
	[Description("DistillationColumn")]
	[CycadElement("DistillationColumn")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class DistillationColumn : Custom2DElement, IProcessUnit, IDataPointContainer, IDesignPointContainer, ISeparator, IProcessUnitResults, IReactor, IVolume
	{
		/// <summary>
		/// The default constructor builds the element's data point and design point collections.
		/// Connection points for feed and products are added later, in OnAddToDiagram.
		/// </summary>
		public DistillationColumn()
		{
			// The outline is 0.75 point wide.
			MeasurementUnit weight = new MeasurementUnit(0.75, MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(weight);
			datapt = new DataPoint(ConnectionPointType.Output, ElementPointPositionType.TopMiddle, "Data Point");
			// The data point gets the same ArrayList object as componentsList, so components added
			// to that list later are visible through the data point. A later ComponentsList set
			// replaces only this class's field.
			datapt.ComponentsList = componentsList;
			dataPoints = new ConnectionPointCollection(this);
			if (dataPoints.Count == 0)
				dataPoints.Add(datapt);
			// designpt already exists here, because C# runs field initializers before any
			// constructor body.
			designPoints = new ConnectionPointCollection(this);
			if (designPoints.Count == 0)
				designPoints.Add(designpt);
		}

		/// <summary>
		/// Field initializers still run before the base constructor, so lists such as
		/// separationsList and reactionExtList already exist as empty objects when archive data is
		/// read into them. The default constructor body does not run, so dataPoints and
		/// designPoints stay null until the reader creates them.
		/// </summary>
		[Description("Constructor.")]
		protected DistillationColumn(IxdaLio.Serialization.StructuredDeserializationArchive archive) : 
			base(archive)
        {
		}

		/// <summary>
		/// Writes every field in a fixed order that DeserializeObjectInfo reads back one for one. A
		/// new field has to go at the end, with a raised version number and a matching version
		/// guard in the reader, so that older archives still load.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// The reader compares the stored version against thresholds to decide which trailing
			// fields are present.
			archive.WriteVersion(2, 0, 0, 7);
			archive.Write(processUnitID);

			// The count goes first so the reader knows how many separation objects to loop over.
			archive.Write(separationsList.Count);
			for (int i = 0; i < separationsList.Count; i++)
			{
				archive.WriteObject(separationsList[i]);
			}
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((System.Int32)energyBalance);
			archive.WriteObject(heatTransferDuty);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write((System.Int32)designMode);

			// A null collection is written as count 0, so the reader creates an empty collection
			// instead of failing.
			if (dataPoints == null)
				archive.Write((System.Int32)0);
			else
			{
				archive.Write((System.Int32)dataPoints.Count);
				for (Int32 i = 0; i < dataPoints.Count; i++)
					archive.WriteObject((DataPoint)dataPoints[i]);
			}
			// datapt is written again after the list, and the reader reads it last, so the field
			// ends up holding this copy.
			archive.WriteObject(datapt);

			// Only the tag's absolute location is stored. Its offset is rebuilt from the location
			// on read.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

			if (designPoints == null)
				archive.Write((System.Int32)0);
			else
			{
				archive.Write((System.Int32)designPoints.Count);
				for (Int32 i = 0; i < designPoints.Count; i++)
					archive.WriteObject((DesignPoint)designPoints[i]);
			}
			archive.WriteObject(designpt);
			archive.WriteObject(heatloss);
			archive.Write(numberOf);
			archive.Write(drawAsBlock);

			// Each value from here on was added in a later format version, and the reader reads
			// each one only when the stored version is above its threshold.
			archive.Write(equipmentType);	
			archive.Write((int)model);
			archive.Write(active);

			archive.Write(numberOfTrays);
			archive.Write(feedTray);
			archive.Write(condenserTemperature);
			archive.Write(reboilerEnergy);
			archive.Write(refluxCondenser);
		}

		/// <summary>
		/// Reads the fields back in exactly the order SerializeObjectInfo wrote them. Fields that
		/// an older archive lacks are skipped by the version checks and keep their
		/// field-initializer defaults.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			System.Int32 version = archive.ReadVersion(2, 0, 0, 7);
			processUnitID = archive.ReadInt32();

			System.Int32 num = 0;
			num = archive.ReadInt32();
			for (int i = 0; i < num; i++)
			{
				// A stored object that is not a Separation is added as null, because of the as
				// cast.
				separationsList.Add(archive.ReadObject() as Separation);
			}
			
			if (version < DottedVersion.BuildVersion(2,0,0,0))
			{
				System.Int32 x = archive.ReadInt32();
				for (int j = 0; j < x; j++)
				{
					reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}
			}
			else
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			volume = archive.ReadObject() as VolumeAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			energyBalance = (eEnergyBalance)archive.ReadInt32();
			heatTransferDuty =  archive.ReadObject() as EnergyRateAndUnit;
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			designMode = (eDesignMode)archive.ReadInt32();

			// The default constructor did not run, so dataPoints is normally null at this point
			// and gets created here.
			System.Int32 count = 0;	
			count = archive.ReadInt32();		
			if (dataPoints == null)
				dataPoints = new ConnectionPointCollection(this);
			if (dataPoints != null)
			{
				for(int k = 0; k < count; k++)
				{
					// Each point read becomes datapt in turn and is added when it is not null. The
					// separately written point read next then overwrites datapt.
					datapt = archive.ReadObject() as DataPoint;
					if (datapt != null)
						dataPoints.Add(datapt);
				}
			}
			datapt = archive.ReadObject() as DataPoint;

			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			
			count = 0;
			count = archive.ReadInt32();
			// A new design point collection is always created before the stored points are added,
			// so no earlier entries remain.
			designPoints = new ConnectionPointCollection(this);
			if(designPoints != null)
			{
				for(int l = 0; l < count; l++)
				{
					designpt = archive.ReadObject() as DesignPoint;
					if (designPoints != null)
						designPoints.Add(designpt);
				}
			}
			designpt = archive.ReadObject() as DesignPoint;
			heatloss = archive.ReadObject() as EnergyLoss;
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				numberOf = archive.ReadInt32();
			}
			if(version  > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				drawAsBlock = archive.ReadBoolean();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				equipmentType = archive.ReadString();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				model = (eSeparationModel)archive.ReadInt32();
			}
			if(version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				active = archive.ReadBoolean();
			}
			if(version > DottedVersion.BuildVersion(2, 0, 0, 5))
			{
				numberOfTrays = archive.ReadString();
				feedTray = archive.ReadString();
				condenserTemperature = archive.ReadString();
				reboilerEnergy = archive.ReadString();
			}
			if(version > DottedVersion.BuildVersion(2, 0, 0, 6))
			{
				refluxCondenser= archive.ReadBoolean();
			}
		}	
	

		#region Properties

		#region Base properties

		/// <summary>
		/// Re-declared with new so the designer can hook, record and invalidate on it. The change
		/// events fire only when the text really changes, and a redraw follows so that a block
		/// drawing shows the new text.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}	

		/// <summary>
		/// Switches DrawShape between the plain labelled rectangle and the vessel-with-trays
		/// outline. A change invalidates the element so it is redrawn at once.
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get
			{
				return drawAsBlock;
			}
			set
			{
				if (drawAsBlock != value)
				{
					RaisePropertyChangingEvent("DrawAsBlock");
					drawAsBlock = value;
					Invalidate();
					RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		/// <summary>
		/// The setter compares against the property itself, which reads base.Style, so an equal
		/// value raises no events.
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				if (Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		/// <summary>
		/// Read-only re-declaration that only exposes the base layers under this class's
		/// attributes.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		public new float Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				if (base.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}
		
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if (base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
		#endregion Base properties

		#region Process Unit

		/// <summary>
		/// Holds the heatloss field, which is the value serialized, cloned and written to XML. The
		/// similarly named heatLoss field is a different field.
		/// </summary>
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyLoss HeatLoss
		{
			get
			{
				return heatloss;
			}
			set
			{
				if(heatloss != value)
				{
					RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		/// <summary>
		/// Unlike most setters here, this one raises the change events even when the value is
		/// unchanged, and it does not invalidate the drawing.
		/// </summary>
		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary>
		/// Plain accessors with no change events. The collection is the one built in the
		/// constructor or by the reader.
		/// </summary>
		public  IxdaLio.CycadDOM.ConnectionPointCollection Datapoints
		{
			get
			{
				return dataPoints;
			}
			set
			{
				if(dataPoints != value)
				{
					dataPoints = value;
				}
			}
		}

		[Browsable(false)]
		public DataPoint Datapoint
		{
			get
			{
				return datapt;
			}
			set
			{
				if (datapt != value)
				{
					datapt = value;
				}
			}
		}

		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return designpt;
			}
			set
			{
				if(designpt != value)
				{
					designpt = value;
				}
			}
		}

		[Category("Process Unit")]
		public  IxdaLio.CycadDOM.ConnectionPointCollection DesignPoints
		{
			get
			{
				return designPoints;
			}
			set
			{
				if(designPoints != value)
				{
					designPoints = value;
				}
			}
		}

		#endregion Process Unit

		#region Calculation
		
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get
			{
				return designMode;
			}
			set
			{
				if(designMode != value)
				{
					designMode = value;
				}
			}
		}
		
		[Category("Calculation")]
		[Description("The type of model to be used.")]
		public eSeparationModel Model
		{
			get
			{
				return model;
			}
			set
			{
				if(model != value)
				{
					model = value;
				}
			}
		}
			
		#region Reactions Property

		[XmlIgnore]
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		[CycadElement]
		public string Reactions
		{
			get
			{
				return reactions;
			}
		}

		[Category("Process Unit")]
		[Description("Gets or sets the Reactor Model used.")]
		public eReactorModel ReactorModel
		{
			get
			{
				return reactorModel;
			}
			set
			{
				if(reactorModel != value)
				{
					reactorModel = value;
				}
			}
		}

		/// <summary>
		/// Returns the field as it is, which can be null only if a deserialized object was not a
		/// ReactionExtList.
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if(reactionExtList != null)
					return reactionExtList;
				else
					return null;
			}
			set
			{
				if (reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		#endregion Reactions Property

		/// <summary>
		/// The getter also stores its result in processType. EquipmentList and
		/// ProcessDesignCriteria read that field directly when equipmentType is empty.
		/// </summary>
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{	
			// Takes the second dot-separated part of ToString(); for a name like
			// "DorvoTec.DistillationColumn" this gives "DistillationColumn". If the
			// text holds no dot, words[1] throws.
			get
			{
				string type = this.ToString();
				string[] words = new string[]{"",""};
				words = type.Split('.');
				processType = words[1];
				return processType;
			}
			set
			{
				if (processType != value)
				{
					processType = value;
				}
			}
		}

		#region Separations Property
			
		/// <summary>
		/// The getter returns a fixed label for the property grid. The attached editor does the
		/// actual editing of separation factors.
		/// </summary>
		[XmlIgnore]
		[Category("Calculation")]
		[Description("Separation factors for each component in feed stream")]
		[Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[Editor(typeof(UISeparationEventEditor), typeof(UITypeEditor))]
		public string Separations
		{
			get
			{
				return sepProperty;
			}
		}
		#endregion Separations Property

		#region Parameters Property

		/// <summary>
		/// Like Separations, this holds label text for the grid, and the attached editor is the
		/// working part.
		/// </summary>
		[XmlIgnore]
		[Category("Calculation")]
		[Description("Parameter Property Editor")]
		[Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[Editor(typeof(UIParameterEventEditor), typeof(UITypeEditor))]
		public string Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}

		#endregion Parameters Property

		/// <summary>
		/// Replacing the list changes only this field. datapt keeps the list it was given in the
		/// constructor, and designpt is given the current list in OnAddToDiagram.
		/// </summary>
		public ArrayList ComponentsList
		{
			get
			{
				return componentsList;
			}
			set
			{
				componentsList = value;
			}
		}
				
		/// <summary>
		/// The change events fire only when a different list object is assigned. Changes made
		/// inside the same list do not raise them.
		/// </summary>
		[Browsable(false)]
		public ArrayList SeparationsList
		{
			get
			{
				if(separationsList != null)
					return separationsList;
				else
					return null;
			}
			set
			{
				if (separationsList != value)
				{
					RaisePropertyChangingEvent("SeparationsList", true);
					separationsList = value;
					RaisePropertyChangedEvent("SeparationsList", true);
				}
			}
		}

		[CycadElement]
		[Description("Sets the values for the Connection Points.")]
		[Category("Process Unit")]
		[InvalidateOnChanged(true)]
		public  new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}

		/// <summary>
		/// Tray settings are kept as the text entered and are not parsed or range-checked in this
		/// class. They are written as text to the archive and the XML.
		/// </summary>
		[Category("Calculation")]
		[Description("Sets the number of trays in the column.")]
		[CycadElement]
		public string NumberOfTrays
		{
			get
			{
				return numberOfTrays;
			}
			set
			{
				if(numberOfTrays!=value)
				{
					numberOfTrays=value;
					this.Invalidate();
				}
			}
		}
		[Category("Calculation")]
		[Description("Sets the number of the feed tray in the column. Tray 1 is the first tray from bottom.")]
		[CycadElement]
		public string FeedTray
		{
			get
			{
				return feedTray;
			}
			set
			{
				if(feedTray!=value)
				{
					feedTray=value;
					this.Invalidate();
				}
			}
		}
		[Category("Calculation")]
		[Description("Sets the temperature of the reflux condenser in Celcius.")]
		[CycadElement]
		public string CondenserTemperature
		{
			get
			{
				return condenserTemperature;
			}
			set
			{
				if(condenserTemperature!=value)
				{
					condenserTemperature=value;
					this.Invalidate();
				}
			}
		}
		[Category("Calculation")]
		[Description("Sets the amount of energy supplied to the reboiler in MW.")]
		[CycadElement]
		public string ReboilerEnergy
		{
			get
			{
				return reboilerEnergy;
			}
			set
			{
				if(reboilerEnergy!=value)
				{
					reboilerEnergy=value;
					this.Invalidate();
				}
			}
		}
		/// <summary>
		/// Turning the condenser off moves the feed to the top tray by copying the tray count. For
		/// example, with 10 trays, feedTray becomes "10". Turning it back on does not restore the
		/// old feed tray.
		/// </summary>
		[Category("Calculation")]
		[Description("Sets whether there is a reflux condenser present in the calcualtion of the distillation column.")]
		[CycadElement]
		public bool RefluxCondenser
		{
			get
			{
				return refluxCondenser;
			}
			set
			{
				if(refluxCondenser!=value)
				{
					refluxCondenser=value;
					if (refluxCondenser!=true) //if there is no reflux condenser feed is put into the top stage
					{
						feedTray=numberOfTrays;
					}
					this.Invalidate();
				}
			}
		}
		#endregion Calculation

		#region Equipment Data

		/// <summary>
		/// A redraw follows a change because DrawText shows the tag, and a tag that is empty or a
		/// single space is not drawn.
		/// </summary>
		[Category("Process Unit")]
		[Description("Sets the equipment number or tag name.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return equipmentTag;
			}
			set
			{
				if (equipmentTag != value)
				{
					equipmentTag = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("Sets the description of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentDescription
		{
			get
			{
				return equipmentDescription;
			}
			set
			{
				if (equipmentDescription != value)
				{
					equipmentDescription = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return equipmentType;
			}
			set
			{
				if (equipmentType != value)
				{
					equipmentType = value;
					Invalidate();
				}
			}
		}
 		#endregion Equipment Data

		#region Energy Balance
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				return heatTransferDuty;
			}
			set
			{
				if(heatTransferDuty != value)
				{
					RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}
		#endregion Energy Balance

		/// <summary>
		/// Fixed name shown for the element type. CanGlue in this class matches other elements by
		/// their Description text, so similar checks elsewhere may depend on this value.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "DistillationColumn";
			}
		}

		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "DistillationColumn";
			}
		}

		#region Process Unit

		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				if (active != value)
				{
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}

		/// <summary>
		/// Starts at -1 in the field initializer, and the grid shows it as read-only.
		/// </summary>
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
		[CycadElement]
		[Category("Process Unit")]
		public int ProcessUnitID
		{
			get
			{
				return processUnitID;
			}
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}
		#endregion Process Unit
		#region Calculation

		[Category("Calculation")]
		[Description("Total Volume")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public VolumeAndUnit Volume
		{
			get
			{
				return volume;
			}
			set
			{
				if (volume != value)
				{
					RaisePropertyChangingEvent("Volume", true);
					volume = value;
					RaisePropertyChangedEvent("Volume", true);
				}
			}
		}

		[Category("Vessel")]
		[Description("Vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				return materialsOfConstruction;
			}
			set
			{
				if (materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}
		#endregion Calculation

		#region Operating Conditions

		[Category("Operating Conditions")]
		[Description("Operating Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get
			{
				return temperature;
			}
			set
			{
				if (temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("Operating Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get
			{
				return pressure;
			}
			set
			{
				if (pressure != value)
				{
					RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		#endregion Operating Conditions

		#region Energy Balance

		[Category("EnergyBalance")]
		[Description("Heat loss mode")]
		[CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get
			{
				return energyBalance;
			}
			set
			{
				if (energyBalance != value)
				{
					RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}
		#endregion Energy Balance

		#region Equipment Data
		/// <summary>
		/// The setter reports a size/position change as well as a property change around the
		/// assignment. It updates only the location; MoveElementPointCallback updates the offset
		/// before it calls this.
		/// </summary>
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D newValue = value;
				if (pTagControlPointLocation != newValue)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newValue;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		/// <summary>
		/// Creates the yellow tag control point only once; later rebuilds add the existing instance
		/// again.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			// The yellow point is registered at TopMiddle, but its real position comes from
			// GetElementPointLocationCallback, which returns the stored tag location.
			ControlPointCollection tCPoints = base.BuildControlPoints();
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.TopMiddle, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			tCPoints.Add(pTagControlPoint);
			return tCPoints;
		}

		/// <summary>
		/// Claiming the callback for the tag point makes the framework ask this class for that
		/// point's location and moves. Other points go to the base class.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Every point may move by the offset as requested, and the offset is never adjusted.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// The offset is recomputed before the location is set because OnSizePositionChanged
		/// rebuilds the location from centre plus offset. For example, with the centre at (2, 3)
		/// and the tag at (2, 3.75), a drag by (0.5, 0) gives a location of (2.5, 3.75) and an
		/// offset of (0.5, 0.75).
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D newPosition = EquipmentTagControlPoint;
				newPosition.Offset(offset);

				pTagControlPointOffset.X = (newPosition.X - this.BoundingRectangle.Center.X);
				pTagControlPointOffset.Y = (newPosition.Y - this.BoundingRectangle.Center.Y);

				this.EquipmentTagControlPoint = newPosition;
			}
		}
		#endregion Equipment Data
		#endregion Properties

		#region Public methods

		/// <summary>
		/// Builds a ParameterList element holding separations, temperature, pressure, volume and
		/// the column settings. An EnergyBalanceList child holds the balance mode, duty and heat
		/// loss, and the reactions come last. The list is appended to node only at the end. The
		/// temperature, pressure, volume, duty and reaction objects must be non-null.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			//Parameter data into Xml
			XmlElement pList = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cx = new CycadXml();

			//Separations list
			Separation sf = new Separation();
			sf.XmlWriteSeparations(separationsList, pList);

			//Temperature
			cx.AppendXmlParameterNode(pList, "Temperature", temperature.Temperature, temperature.Unit);

			//Pressure
			cx.AppendXmlParameterNode(pList, "Pressure", pressure.Pressure, pressure.Unit);

			//Volume
			cx.AppendXmlParameterUtilNode(pList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);

			//Column parameters
			cx.AppendXmlParameterNode(pList, "Number Of Trays", numberOfTrays, "");
			cx.AppendXmlParameterNode(pList, "Feed Tray", feedTray, "");
			cx.AppendXmlParameterNode(pList, "Condenser Temperature", condenserTemperature, "");
			cx.AppendXmlParameterNode(pList, "Reboiler Energy", reboilerEnergy, "");
			cx.AppendXmlParameterNode(pList, "Reflux Condenser", refluxCondenser.ToString(), "");

			//Energy Balance
			XmlElement energyNode = pList.OwnerDocument.CreateElement("EnergyBalanceList");
			cx.AppendXmlParameterNode(energyNode, "Energy Balance", energyBalance.ToString(), "");
			cx.AppendXmlParameterNode(energyNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

			//Heat Loss
			EnergyLoss hl = new EnergyLoss();
			hl.XmlHeatLoss(heatloss, energyNode);
			pList.AppendChild(energyNode);

			//Reactions
			reactionExtList.XmlWriteReactions(pList);
			node.AppendChild(pList);
		}

		/// <summary>
		/// Fills one spreadsheet row in cells col+1 to col+11: type, volume, temperature, pressure,
		/// volume into the unit, design volume, material, mass in, mass out, their difference and
		/// heat duty. The cell at col is left untouched, and row is returned unchanged.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int column = col;
			int templateRow = row;

			column = column + 1;
			// An empty type is replaced by processType, and the replacement is kept in
			// equipmentType afterwards.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[templateRow, column].Text = equipmentType;

			column = column + 1;
			shv.Cells[templateRow, column].Text = Volume.Volume + ", " + Volume.Unit;

			column = column + 1;
			shv.Cells[templateRow, column].Text = Temperature.Temperature + ", " + Temperature.Unit;

			column = column + 1;
			shv.Cells[templateRow, column].Text = Pressure.Pressure + ", " + Pressure.Unit;

			column = column + 1;
			shv.Cells[templateRow, column].Text = VolumeToUnit();

			column = column + 1;
			shv.Cells[templateRow, column].Text = VolumeDesignToUnit();

			column = column + 1;
			shv.Cells[templateRow, column].Text = MaterialsOfConstruction.ToString();

			double massin = 0;
			double massout = 0;
			// One number cell type with four decimal places is shared by all three mass cells.
			FarPoint.Win.Spread.CellType.NumberCellType ncTmp = new FarPoint.Win.Spread.CellType.NumberCellType();
			ncTmp.DecimalPlaces = 4;

			column = column + 1;
			massin = MassToUnit();
			shv.Cells[templateRow, column].Value = MassToUnit();
			shv.Cells[templateRow, column].CellType = ncTmp;

			column = column + 1;
			massout = MassFromUnit();
			shv.Cells[templateRow, column].Value = massout;
			shv.Cells[templateRow, column].CellType = ncTmp;

			column = column + 1;
			// The difference is mass out minus mass in. For example, 10.0 in and 9.5 out shows as
			// -0.5.
			shv.Cells[templateRow, column].Value = massout - massin;
			shv.Cells[templateRow, column].CellType = ncTmp;

			column = column + 1;
			shv.Cells[templateRow, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			
			return templateRow;
		}

		/// <summary>
		/// Mass and volume figures come from a fresh MassAndEnergyFlowsProcessUnit that is passed
		/// this element.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
			return me.MassToUnit(this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
			return me.MassFromUnit(this);
		}

		/// <summary>
		/// Builds the format "{0:f2}" from numDP, so 3.14159 becomes "3.14" before the unit is
		/// appended.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
			int numDP = 2;
			string strDecPts = "{0:f" + numDP + "}";
			double volToUnit = me.VolumeToUnit(this);

			string strUnit = me.ProcessStreamVolumeUnits();
			return string.Format(strDecPts, volToUnit) + ", " + strUnit;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
			int numDP = 2;
			string strDecPts = "{0:f" + numDP + "}";
			double volToUnit = me.VolumeDesignToUnit(this);

			string strUnit = me.ProcessStreamVolumeUnits();
			return string.Format(strDecPts, volToUnit) + ", " + strUnit;
		}

		/// <summary>
		/// Writes a design-criteria block below row, with labels in column 1, values in column 3
		/// and units in column 4. With row 10, the Equipment heading lands on 12, Type on 13,
		/// Number of units on 14, Volume on 15, Materials on 16, the Operating Conditions heading
		/// on 18, Temperature on 19 and Pressure on 20. After that, the reaction writer decides the
		/// row. The returned row is the one after the Mass Balance heading.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int at = 0;
			at = row;

			at = at + 2;
			pdc.Cells[at, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, System.Drawing.FontStyle.Underline);
			pdc.Cells[at, 1].Text = "Equipment";

			at = at + 1;
			pdc.Cells[at, 1].Text = "Type";
			if(equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[at, 3].Text = equipmentType;

			at = at + 1;
			pdc.Cells[at, 1].Text = "Number of units";
			pdc.Cells[at, 3].Text = numberOf.ToString();
			
			at = at + 1;
			pdc.Cells[at, 1].Text = "Volume";
			pdc.Cells[at, 3].Text = Volume.Volume;
			pdc.Cells[at, 4].Text = Volume.Unit;
			
			at = at + 1;
			pdc.Cells[at, 1].Text = "Materials Of Construction";
			pdc.Cells[at, 3].Text = materialsOfConstruction.ToString();
			
			at = at + 2;
			pdc.Cells[at, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, System.Drawing.FontStyle.Underline);
			pdc.Cells[at, 1].Text = "Operating Conditions";
			
			at = at + 1;
			pdc.Cells[at, 1].Text = "Temperature";
			pdc.Cells[at, 3].Text = Temperature.Temperature;
			pdc.Cells[at, 4].Text = Temperature.Unit;

			at = at + 1;
			pdc.Cells[at, 1].Text = "Pressure";
			pdc.Cells[at, 3].Text = Pressure.Pressure;
			pdc.Cells[at, 4].Text = Pressure.Unit;

			// The reaction writer advances the row by however many rows it uses and returns the
			// last one.
			at = reactionExtList.WriteReactionsPDC(at, pdc, reactionExtList.ReactionList);
						
			// The separations table appears only when at least one separation exists.
			if (SeparationsList.Count > 0)
			{				
				at = at + 2;
				pdc.Cells[at, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, System.Drawing.FontStyle.Italic);
				pdc.Cells[at, 1].Text = "Formula";

				pdc.Cells[at, 3].Font = new System.Drawing.Font("Segoe UI", 8.0f, System.Drawing.FontStyle.Italic);
				pdc.Cells[at, 3].Text = "Separation Factors";
				for (int i = 0; i < SeparationsList.Count; i++)
				{
					at = at + 1;
					pdc.Cells[at, 1].Text = ((Separation)SeparationsList[i]).ChemicalFormulaName;
					pdc.Cells[at, 3].Text = ((Separation)SeparationsList[i]).Expression;
				}

				FarPoint.Win.ComplexBorderSide tbcbs = new FarPoint.Win.ComplexBorderSide(true, Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, null, new float[] { 0,1});
				// at minus the count is the heading row. For example, with 3 separations and the
				// heading on 25, rows 26 to 28 hold the factors and the border range covers 25 to
				// 28. The row below, 29, is then stepped over.
				pdc.Cells[at - SeparationsList.Count, 1, at, 3].Border = new FarPoint.Win.ComplexBorder(tbcbs, tbcbs, null, null);
				pdc.Cells[at - SeparationsList.Count, 4, at, 4].Border = new FarPoint.Win.ComplexBorder(tbcbs, null, null, null);
				pdc.Cells[at + 1, 1, at + 1, 3].Border = new FarPoint.Win.ComplexBorder(null, tbcbs, null, null);
				at = at + 1;
			}	
	
			at = at + 2;
			pdc.Cells[at, 1].Font = new System.Drawing.Font("Segoe UI", 8.0f, System.Drawing.FontStyle.Underline);
			pdc.Cells[at, 1].Text = "Mass Balance";
			at = at + 1;
			
			// Values and units are centred on every row written here, from the starting row down
			// to the returned row.
			for (int i = row; i <= at;i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Center;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Center;
			}
			return at;
		}
		
		#endregion Public methods

		#region Drawing
				
		/// <summary>
		/// In block mode, the element fills and outlines its rectangle and centres its Text, with
		/// the graphics state restored afterwards. Otherwise it draws a vessel outline with trays.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			//if condition for block flow diagram: just draw the rectangle with text 
			if (drawAsBlock)
			{
				engine.FillGeometryPrimitive(this.BoundingRectangle);
				engine.DrawGeometryPrimitive(this.BoundingRectangle);
				//use this to rotate text
				IRenderGraphics cp = engine.Graphics;
				// The angle is zero, so the rotation transform leaves the text unrotated. The
				// block text is centred on the element.
				Angle angle = new Angle(0, AngleUnitType.Radian);

				// Save the current graphic state
				IRenderGraphicsState savedState = cp.SaveState();

				// Create a transform operation queue for the rotation.
				TransformOperationQueue tTransform = new TransformOperationQueue();
				Point2D shiftPoint = new Point2D();
				
				ParagraphText tPT = new ParagraphText(this.Text, Rectangle2D.Empty);
				if(tPT != null)
				{
					Size2D area = engine.MeasureString(tPT.Text);
					tPT.BoundingRectangle = this.BoundingRectangle;
					shiftPoint = tPT.BoundingRectangle.Center;
					tTransform.Enqueue(new TransformRotate(angle, shiftPoint));
					cp.Transform = tTransform.GetCompositeMatrix(cp.UnitType);
					Point2D tPnew = new Point2D();
					tPnew.X = tPT.BoundingRectangle.Center.X;
					tPnew.Y = tPT.BoundingRectangle.Center.Y;
					tPnew = GetTransformedPoint(tPnew);

					Rectangle2D rn = new Rectangle2D(tPnew.X - (this.BoundingRectangle.Width / 2), tPnew.Y - (this.BoundingRectangle.Height / 2), this.BoundingRectangle.Width, this.BoundingRectangle.Height);
					tPT.BoundingRectangle = rn;

					CoordinateConverter.WorldToPage(this, tPT).RenderFill(cp);
				}
				cp.RestoreState(savedState);
			}
			else
			{
				// The vessel is a rectangle body with a half-ellipse cap at each end, and each cap
				// is half the width tall. At the default size of 0.5 by 1.5 inches, the radius is
				// 0.25 and the body runs from top+0.125 to bottom-0.125. The 0.25-tall caps are
				// centred on the body edges, so the drawing fills the bounding rectangle exactly.
				MeasurementUnit radius = new MeasurementUnit();
				radius = ((BoundingRectangle.Right - BoundingRectangle.Left)/2);
				Point2D p1 = new Point2D();
				p1.Y = BoundingRectangle.Top + radius/2;
				p1.X = BoundingRectangle.Left;
				Point2D p2 = new Point2D();
				p2.Y = BoundingRectangle.Top + radius/2;
				p2.X = BoundingRectangle.Right;
				Point2D p3 = new Point2D();
				p3.Y = BoundingRectangle.Bottom - radius/2;
				p3.X = BoundingRectangle.Left;
				Rectangle2D r = new Rectangle2D(p1.X, p1.Y, p2.X - p1.X, p3.Y - p1.Y);
				Rectangle2D r1 = new Rectangle2D(p1.X, p1.Y - radius/2, p2.X - p1.X, radius);
				Rectangle2D r2 = new Rectangle2D(p3.X, p3.Y - radius/2, p2.X - p1.X, radius);
			
				engine.DrawRectangle( r);
				engine.DrawArc(r1, 180, 180);
				engine.DrawArc(r2, 0, 180);

				//trays
				Point2D pp1 = new Point2D();
				Point2D pp2 = new Point2D();
				int set=0;
				// Seven tray lines are spaced one seventh of the body height apart, starting at
				// the body top. They alternate between touching the left wall and touching the
				// right wall, each spanning four fifths of the width. At 0.5 inch wide, that
				// leaves a 0.1 inch gap, on the right for even lines and on the left for odd ones.
				for (int i=0; i<7; i++)
				{
					pp1.X = p1.X + (set * r.Width/5 );
					pp1.Y = p2.Y  + (i * r.Height/7);
					pp2.X = p2.X + ((set-1) * r.Width/5);
					pp2.Y = p2.Y  + (i * r.Height/7);
					engine.DrawLine(pp1, pp2);
					if (set==0)
						set=1;
					else if (set==1) 
						set=0;
				}
			}
		}

		/// <summary>
		/// The tag is drawn only when it is neither empty nor a single space.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);	
			}
		}

		/// <summary>
		/// The tag text gets a box sized to its measured extent and centred on the tag control
		/// point. The text is filled and the box outlined with a 0.5 point line. The temporary
		/// style and font are disposed when the using blocks end.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (Style style = new Style())
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				
				style.OutlineProperties.Weight = LineWeight.Thin;
		
				using (Font tFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					style.TextProperties.Font = tFont;
					
					engine.Graphics.SetStyle(style);

					
					IRenderGraphics cp = engine.Graphics;

					ParagraphText tPT = new ParagraphText("", Rectangle2D.Empty);
					tPT.Text = this.equipmentTag;
					
					Size2D area = engine.MeasureString(equipmentTag);

					tPT.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - area.Width / 2,
						EquipmentTagControlPoint.Y - area.Height / 2, area.Width, area.Height);

					// The zero angle leaves the tag horizontal. The transform pivots on the tag
					// centre after it is converted to page coordinates.
					Angle angle = new Angle(0, AngleUnitType.Radian);

					// Save the current graphic state
					IRenderGraphicsState savedState = cp.SaveState();

					// Create a transform operation queue for the rotation.
					TransformOperationQueue tTransform = new TransformOperationQueue();
					Point2D shiftPoint = new Point2D();
					if(tPT != null)
						shiftPoint = CoordinateConverter.WorldToPage(this, tPT.BoundingRectangle.Center);

					if(tPT == null)
						return;

					tTransform.Enqueue(new TransformRotate(angle, shiftPoint));
					cp.Transform = tTransform.GetCompositeMatrix(cp.UnitType);
						
					cp.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));

					CoordinateConverter.WorldToPage(this, tPT).RenderFill(cp);

					CoordinateConverter.WorldToPage(this, tPT.BoundingRectangle).RenderOutline(cp);
					cp.RestoreState(savedState);
				}
			}
		}

		/// <summary>
		/// Matching is done on description text. A ProcessStream plug may not attach to the data
		/// output point, and a routing connector may attach only to that point. Every other pairing
		/// is left to the base rule.
		/// </summary>
		public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			if (plugPoint.Owner.Description == "ProcessStream" &&
				connectionPoint.Description =="Data Point - Output")
				return false;
			if (plugPoint.Owner.Description == "Routing connector" && 
				connectionPoint.Description !="Data Point - Output")
				return false;
			return base.CanGlue(plugPoint, connectionPoint);
		}

		/// <summary>
		/// Text is changed only through the Text property, never by in-place editing on the
		/// diagram.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		#endregion Drawing
		
		#region Events

		/// <summary>
		/// The feed, tops, bottoms and design points are added only when the element has no
		/// connection points yet, so an element that already has them keeps its own.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(output2);
				ConnectionPoints.Add(designpt);
			}
			Point2D tTagControlPointLocation = BoundingRectangle.Center;
			// A tag not yet placed goes 0.75 of the height below the centre; a placed one keeps
			// its offset.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = BoundingRectangle.Height /2 * 1.5;
			// For example, at a height of 1.5 inches, a new tag sits 1.125 inches below the
			// centre, which is 0.375 inches under the bottom edge.
			tTagControlPointLocation.Offset(pTagControlPointOffset);
			pTagControlPointLocation = tTagControlPointLocation;
			
			// Adds a separation with factor "0.0" for every component, only when no separations
			// exist yet.
			if (separationsList.Count == 0)
			for(int i = 0; i < componentsList.Count; i++)
			{
				separationsList.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
			}
			// The design point is given the same component list object.
			designpt.ComponentsList = componentsList;
		
			PositionConnectionPoints();	
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);
		
			// When the size is still in pixels (not sized yet), the element is given its default size of 0.5 by
			// 1.5 inches.
			if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Inch), new MeasurementUnit(1.5, MeasurementUnitType.Inch));
			}
			// The tag keeps its offset from the centre, so it follows the element when it moves or
			// resizes. For example, with the centre at (1, 2) and an offset of (0, 1.125), the tag
			// is placed at (1, 3.125).
			Point2D tTagControlPointLocation = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			
			tTagControlPointLocation.X = tTagControlPointLocation.X + pTagControlPointOffset.X;
			tTagControlPointLocation.Y = tTagControlPointLocation.Y + pTagControlPointOffset.Y;
			
		
			pTagControlPointLocation = tTagControlPointLocation;
		}

		private void PositionConnectionPoints()
		{

		}
		#endregion Events

		#region Membervariables and constructors

		/// <summary>
		/// Adds components to a separations array that are not already there and removes ones 
		/// which are no longer connected
		/// </summary>
		/// <returns>Separations array</returns>
		public ArrayList UpdateComponentsList()
		{
			// The order of the result follows componentsList. Separations whose formula and state
			// match no current component are dropped, and existing matches keep their factors. For
			// example, old separations [A, B] and components [B, C] give [B] after the first pass
			// and [B, C] after the second, so A is dropped.
			bool isFound = false;
			int insPosition = -1;
			int i;
			int j;

			//Initialize array
			ArrayList tempList = new ArrayList();
			for(i = 0; i < separationsList.Count; i++)
			{
				tempList.Add(separationsList[i]);
			}
			separationsList.Clear();

			// When there were no separations, every component is first given a "0.0" entry, so the
			// passes below keep them all.
			if(tempList.Count == 0)
			{
				for(i = 0; i < componentsList.Count; i++)
				{
					tempList.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
				}
			}
		
			//For those components which have been in connected to the unit before
			for(i = 0; i < componentsList.Count; i++)
			{
				isFound = false;
				insPosition = 0;
				for(j = 0; j < tempList.Count; j++)
				{
					// A match needs both the chemical formula name and the state to agree. The
					// same formula in another state counts as a different component.
					if(((Separation)tempList[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName &&
						((Separation)tempList[j]).State == ((ProcessComponent)componentsList[i]).State)
					{
						isFound = true;
						break;
					}
					else
						isFound = false;
				}
				if(isFound == true)
				{
					separationsList.Add(tempList[j]);
				}
			}

			for(i = 0; i < componentsList.Count; i++)
			{
				isFound = false;
				insPosition = 0;
				// A component still missing is inserted at its own index in componentsList, or at
				// 0 when the list is empty, so new entries keep the component order.
				for(j = 0; j < separationsList.Count; j++)
				{
					if(((Separation)separationsList[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName &&
						((Separation)separationsList[j]).State == ((ProcessComponent)componentsList[i]).State)
					{
						isFound = true;
						break;
					}
					else
					{
						isFound = false;
						insPosition = i;
					}
				}
				if(isFound == false)
				{
					separationsList.Insert(insPosition, new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
				}
			}
			return separationsList;
		}

		/// <summary>
		/// Called to hook up events when a line or input or output line is connected and tranfer composition
		/// and flow is required
		/// </summary>
		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}
	
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
		}

		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
		}	
		/// <summary>
		/// Copies this element's data into the new copy after the base copy. Value objects are
		/// copied through Clone, so the two elements do not share them. Most values are assigned
		/// through properties, so any change events those setters raise fire on the copy.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			if (!(shallowCopy is DistillationColumn))
				return;

			DistillationColumn cpy = shallowCopy as DistillationColumn;
			cpy.Temperature = (TemperatureAndUnit)temperature.Clone();
			cpy.Pressure = (PressureAndUnit)pressure.Clone();
			cpy.EnergyBalance = energyBalance;
			cpy.HeatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
			// The separations are copied through the first separation's CloneSeparations. An empty
			// list gets a new ArrayList instead.
			if (this.separationsList.Count > 0)
				cpy.SeparationsList = ((Separation)this.separationsList[0]).CloneSeparations(this.separationsList);
			else
				cpy.SeparationsList = new ArrayList();
			cpy.reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			cpy.Volume = (VolumeAndUnit)volume.Clone();
			cpy.EquipmentTag = equipmentTag;
			cpy.EquipmentDescription = equipmentDescription;
			cpy.DesignMode = designMode;
			cpy.HeatLoss = (EnergyLoss)heatloss.Clone();
			cpy.NumberOf = numberOf;
			cpy.DrawAsBlock = drawAsBlock;
			cpy.EquipmentType = equipmentType;
			cpy.pTagControlPointLocation = pTagControlPointLocation;
			cpy.pTagControlPointOffset = pTagControlPointOffset;
			cpy.Model = model;
			cpy.ReboilerEnergy = reboilerEnergy;
			cpy.NumberOfTrays = numberOfTrays;
			cpy.CondenserTemperature = condenserTemperature;
			cpy.FeedTray = feedTray;
			// The field is set directly, so the RefluxCondenser setter's rule that moves the feed
			// tray does not fire. The copied feed tray is kept.
			cpy.refluxCondenser = refluxCondenser;
		}

		#endregion Membervariables and constructors

		#region Member Variables

		private bool								active = true;
		private string								parameters = "Parameters";
		private string								sepProperty = "Separations";
		private bool								drawAsBlock;	
		private DataPoint							datapt;
		private ConnectionPointCollection			dataPoints;
		private ControlPoint						pTagControlPoint;
		private ConnectionPointCollection			designPoints;
		private eReactorModel						reactorModel;
		private eSeparationModel					model = eSeparationModel.SeparationFactors;
		/// <summary>
		/// A zero offset is taken by OnAddToDiagram to mean the tag has not been placed yet.
		/// </summary>
		public Point2D								pTagControlPointOffset = new Point2D();

		#region Setup Connection points and Design Points

		/// <summary>
		/// These points are created with each element but joined to it only in OnAddToDiagram, when
		/// it has no connection points.
		/// </summary>
		private ConnectionPoint						input1 = new ConnectionPoint(
														ConnectionPointType.Input, 
														ElementPointPositionType.CenterLeft, 
														"Feed");
		private ConnectionPoint						output1 = new ConnectionPoint(
														ConnectionPointType.Output, 
														ElementPointPositionType.TopRight, 
														"Tops");
		private ConnectionPoint						output2 = new ConnectionPoint(
														ConnectionPointType.Output, 
														ElementPointPositionType.BottomRight, 
														"Bottoms");																																											
		private DesignPoint							designpt = new DesignPoint(
														ConnectionPointType.Input, 
														ElementPointPositionType.TopMiddle, 
														"Design Point");																			
		#endregion Setup Connection points and Design Points	

		private string								reactions = "Reactions";
		private ArrayList							reactionList = new ArrayList();
		private ReactionExtList						reactionExtList = new ReactionExtList();		

		private ArrayList							separationsList = new ArrayList();
		private ArrayList							componentsList = new ArrayList();
		
		private string								processType = "";
		private int									processUnitID = -1;

		private VolumeAndUnit						volume = new VolumeAndUnit();
		private TemperatureAndUnit					temperature = new TemperatureAndUnit();
		private PressureAndUnit						pressure = new PressureAndUnit();
		private eEnergyBalance						energyBalance = eEnergyBalance.Isothermal;
		private string								equipmentTag = "";
		private string								equipmentDescription = "";
		private string								equipmentType = "";
		private EnergyRateAndUnit					heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit					heatLoss = new EnergyRateAndUnit();
		private eDesignMode							designMode = eDesignMode.Design;
		/// <summary>
		/// The starting location of (0.5, 0.5) inches is replaced once the element is added to a
		/// diagram or resized.
		/// </summary>
		public Point2D								pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
		private eVesselMaterialsOfConstruction		materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		EnergyLoss									heatloss = new EnergyLoss();
		private int									numberOf = 1;
		/// <summary>
		/// Tray settings start as "2" trays with the feed on tray 2, a condenser at "25" and a
		/// reboiler energy of "0.0". They are kept as text.
		/// </summary>
		private string feedTray = "2";			// feed stage number
		private	string		numberOfTrays = "2";	// column stages
		private	string		condenserTemperature = "25";	//Temperature of reflux condenser
		private	string		reboilerEnergy = "0.0";	//Reboiler energy in MW
		private bool refluxCondenser = true;	// boolean for if there is a reflux condenser
		#endregion Member Variables
	}
}

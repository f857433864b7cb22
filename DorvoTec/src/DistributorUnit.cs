using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Collections;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;

using IxdaLio.CycadDOM.Design;


using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using CycadStyle = IxdaLio.CycadDOM.Style;

namespace DorvoTec
{
	/// <summary>
	/// Represents a DistributorUnit that represents pipe junctions or splitters.
	/// </summary>
	[CustomElementType("DistributorUnit", "Designer", "Old Library")]
	[Description("DistributorUnit")]
	[CycadElement("DistributorUnit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class DistributorUnit : Custom2DElement, IProcessUnit, IDataPointContainer
	{
		bool												active = true;
		
		DataPoint											datapt;
		ConnectionPointCollection							dataPoints;
		ConnectionPointCollection							designPoints;

		bool												drawAsBlock = true;																
		ReactionExtList										reactionExtList = new ReactionExtList();	

		ConnectionPoint										input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.West, "Feed");	
		ConnectionPoint										input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.North, "Known Feed");	
        
		string												reactions = "Reactions";								
		ConnectionPoint[]									outputPoints = new ConnectionPoint[20];						
		int													processUnitID = -1;
		string												equipmentTag = "";
		string												equipmentDescription = "";
		string												equipmentType = "";
		int													numberOutputPoints = 20;
		
		ArrayList										    componentsList = new ArrayList();						
		DesignPoint															designpt =
			new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");		

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DistributorUnit()
		{
			MeasurementUnit	width = new MeasurementUnit(0.75, MeasurementUnitType.Millimeter);
			this.Style.OutlineProperties.Weight = new LineWeight (width);

			// The collection is owned by this element, and the default design point is added once
			// so that each unit starts with one.
			designPoints = new ConnectionPointCollection(this);

			if (this.DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}
		/// <summary>
		/// Collection of design points.
		/// </summary>
		/// <remarks>
		/// Collection of design points.
		/// </remarks>
		[ Category ( "Process Unit" ) ]
		public IxdaLio.CycadDOM.ConnectionPointCollection DesignPoints
		{
			get
			{
				return this.designPoints;
			}
			set
			{
				if (this.designPoints != value)
				{
					this.designPoints = value;
				}
			}
		}
		/// <summary>
		/// Called after this object has been added to a Document.
		/// </summary>
		/// <remarks>
		/// Called after this object has been added to a Document.
		/// </remarks>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);

			// Fresh output points are built and added only when the collection is empty. An
			// element that already has connection points keeps its existing ones, and the feeds
			// and outputPoints, which PositionConnectionPoints offsets, refer to those same objects.
			// The order here is feed, known feed, then outputs. PositionConnectionPoints relies on
			// that order by subtracting two from the count.
			if (ConnectionPoints.Count == 0)
			{
				for (int i = 0;	i < numberOutputPoints;	i++)
				{
					outputPoints[i] = new ConnectionPoint (ConnectionPointType.Output, ElementPointPositionType.East);
					outputPoints[i].Name = "Output" + i.ToString();
				}
				ConnectionPoints.Add (input1);
				ConnectionPoints.Add (input2);
				for (int i = 0;	i < numberOutputPoints;	i++)
				{
					ConnectionPoints.Add (outputPoints[i]);
				}
			}
			else
			{
				input1 = ConnectionPoints[0];
				input2 = ConnectionPoints[1];
				for (int i = 0;	i < numberOutputPoints && i + 2 < ConnectionPoints.Count;	i++)
				{
					outputPoints[i] = ConnectionPoints[i + 2];
				}
			}
			PositionConnectionPoints();
		}

		/// <summary>
		/// Called before the SizePosition property of the object has changed.
		/// </summary>
		protected override void OnSizePositionChanging(EventArgs e)
		{
			base.OnSizePositionChanging (e);
		}

		/// <summary>
		/// Called after the SizePosition property has changed.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);

			// A size still in pixels (not sized yet) is swapped for a fixed 1 by 1.25 inch box, so
			// the connection points are positioned in absolute terms.
			if (base.Size.GetUnitType() ==  MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit (1.0, MeasurementUnitType.Inches), new MeasurementUnit (1.25, MeasurementUnitType.Inches));
			}

			Point2D		origin = new Point2D (this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			PositionConnectionPoints();
		}

		private void PositionConnectionPoints()
		{
			MeasurementUnit separatorsize = new MeasurementUnit();
			MeasurementUnit distance = new MeasurementUnit();

			distance = this.BoundingRectangle.Width;

			// Spaces the outputs evenly down the full height; the divisor is the connection point
			// count less the two feeds. Example: with two feeds and 20 outputs on a 1.25 inch tall
			// unit, each output is 1.25 / 20 = 0.0625 inch below the previous one.
			separatorsize = this.BoundingRectangle.Height / (ConnectionPoints.Count - 2);

			Point2DExtended		offset;
			Point2D				point1 = new Point2D();

			point1.X = new MeasurementUnit (0.0, MeasurementUnitType.Meter);

			// The loop bound counts every connection point except two, so it relies on the
			// collection holding exactly the two feeds plus the outputs in that order. More points
			// than outputPoints has slots would index past the 20-element array.
			for (int i = 0; i < ConnectionPoints.Count - 2; i++)
			{
				point1.Y = (separatorsize * i);
				offset = new Point2DExtended(point1);
				// Slots are null until OnAddToDiagram fills them, so this guards calls made before
				// the element is on a diagram.
				if (outputPoints[i] != null)
				{
					outputPoints[i].Offset = offset;
				}
			}
			// Only the symbol form moves the known feed. Its X offset is a quarter of the width to
			// the left of the origin, so the block form keeps the offset it had before.
			if (!this.drawAsBlock)
			{
				point1.Y = new MeasurementUnit (0.0, MeasurementUnitType.Meter);
				point1.X = -distance * 0.25;
				offset = (new Point2DExtended(point1));
				if (input2 != null)
				{
					input2.Offset = offset;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected DistributorUnit(StructuredDeserializationArchive archive)
			:
			base(archive)
		{
		}

		/// <summary>
		/// Serializes the 'objInfo' chunk for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// The version written here must match the one read back in DeserializeObjectInfo. A
			// new trailing field needs a new version, written last and read behind a version
			// check.
			archive.WriteVersion(2, 0, 0, 3);
			archive.Write(this.processUnitID);
			archive.Write(this.equipmentTag);
			archive.Write(this.equipmentDescription);
			archive.Write(this.equipmentType);
			archive.Write(this.active);
			archive.WriteObject(this.reactionExtList);
			// This field was added last, so it must stay at the end of the stream for older
			// readers to ignore it.
			archive.Write(this.drawAsBlock);	// 3
		}

		/// <summary>
		/// Deserializes the 'objInfo' chunk for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// Each field after the description is read only when the stored version is above the
			// version that added it. Older files keep the field's initial value, for example
			// active stays true and drawAsBlock stays true.
			int	storedVersion = archive.ReadVersion(2, 0, 0, 3);

			this.processUnitID = archive.ReadInt32();
			this.equipmentTag = archive.ReadString();
			this.equipmentDescription = archive.ReadString();
			// The read order must match the write order in SerializeObjectInfo exactly, or every
			// later field will be misread.
			if (storedVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				this.equipmentType = archive.ReadString();
			}
			if (storedVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.active = archive.ReadBoolean();
			}
			if (storedVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				// Reads null if the stored object is not a ReactionExtList. XmlProcessUnit and
				// ProcessDesignCriteria would then fail, because they use the list without
				// checking it.
				this.reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			if (storedVersion > DottedVersion.BuildVersion(2, 0, 0, 2))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}
		}

		#region CycadProperties

		/// <summary>
		/// Draw the unit as a block. Used when the drawing type is a Block Flow Diagram
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement()]
		public bool DrawAsBlock
		{
			get 
			{
				return this.drawAsBlock;
			}
			set 
			{
				if (this.drawAsBlock != value)
				{
					RaisePropertyChangingEvent("DrawAsBlock");
					this.drawAsBlock = value;
					// Switching between block and symbol changes where the known feed sits, so the
					// points are placed again before the repaint.
					this.PositionConnectionPoints();
					this.Invalidate();
					RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		/// <summary>
		/// Property for visibility.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement()]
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
		/// Property for style.
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement()]
		public new CycadStyle Style
		{
			get 
			{
				return base.Style;
			}
			set 
			{
				if (this.Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		/// <summary>
		/// Property for layers.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement()]
		public new ElementLayerCollection Layers
		{
			get 
			{
				return base.Layers;
			}
		}
		/// <summary>
		/// Property for Size.
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement()]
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

		/// <summary>
		/// Property for opacity.
		/// </summary>
		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement()]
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

		/// <summary>
		/// Property for Pinpoint.
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement()]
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

		#endregion

		#region Unit Properties

		/// <summary>
		/// Gets or sets Design Point required in column sizing. one required for every unit.
		/// </summary>
		/// <remarks>
		/// Gets or sets the DesignPoint value.
		/// </remarks>
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
				return this.designpt;
			}
			set
			{
				if (this.designpt != value)
				{
					this.designpt = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets ComponentsList value.
		/// </summary>
		/// <remarks>
		/// Gets or sets ComponentsList value.
		/// </remarks>
		[Browsable (false)]
		public ArrayList ComponentsList
		{
			get
			{
				return this.componentsList;
			}
			set
			{
				componentsList = value;
			}
		}

		/// <summary>
		/// Gets or sets dataPoints data collection value.
		/// </summary>
		/// <remarks>
		/// Gets or sets dataPoints data collection value.
		/// </remarks>
		[Browsable(false)]
		public IxdaLio.CycadDOM.ConnectionPointCollection Datapoints
		{
			get
			{
				return this.dataPoints;
			}
			set
			{
				if (this.dataPoints != value)
				{
					this.dataPoints = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the data point for this unit.
		/// </summary>
		/// <remarks>
		/// Designate the DataPoint of input from process data.
		/// </remarks>
		[Browsable(false)]
		public DataPoint Datapoint
		{
			get
			{
				return this.datapt;
			}
			set
			{
				if (this.datapt != value)
				{
					this.datapt = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the EquipmentTag value.
		/// </summary>
		/// <remarks>
		/// Gets or sets the EquipmentTag value.
		/// </remarks>
		[Category ( "Process Unit" ) ]
		[Description ("Gets or sets the ProcessUnitID value.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return this.equipmentTag;
			}
			set
			{
				if (this.equipmentTag != value)
				{
					this.equipmentTag = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the EquipmentDescription value.
		/// </summary>
		/// <remarks>
		/// Gets or sets the EquipmentDescription value.
		/// </remarks>
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentDescription
		{
			get
			{
				return this.equipmentDescription;
			}
			set
			{
				if (this.equipmentDescription != value)
				{
					this.equipmentDescription = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the EquipmentType value.
		/// </summary>
		/// <remarks>
		/// Gets or sets the EquipmentType value.
		/// </remarks>
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement()]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

		/// <summary>
		/// Property for friendly type name.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get 
			{
				return "DistributorUnit";
			}
		}

		/// <summary>
		/// Property for name.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get 
			{
				return "DistributorUnit";
			}
		}

		/// <summary>
		/// Set whether the unit is to be calculated.
		/// </summary>
		/// <remarks>
		/// Set whether the unit is to be calculated.
		/// </remarks>
		[CycadElement()]
		[Category ( "Calculation" ) ]
		[Description("Set whether the unit is to be calculated.")]
		public bool Active
		{
			get
			{
				return this.active;
			}
			set
			{
				if (this.active != value)
				{
					RaisePropertyChangingEvent("Active");
					this.active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}
		/// <summary>
		/// Gets the Reactions value.
		/// </summary>
		/// <remarks>
		/// Gets the Reactions value.
		/// </remarks>
		[Editor (typeof (UIReactionEventEditor),
			typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get
			{
				return this.reactions;
			}
		}
		/// <summary>
		/// Gets or sets ReactionList value.
		/// </summary>
		/// <remarks>
		/// Gets or sets ReactionList value.
		/// </remarks>
		[Browsable (false)]
		public ReactionExtList ReactionList
		{
			get
			{
				// Both branches return the field, so the result is null whenever the field is
				// null.
				if (this.reactionExtList != null)
				{
					return this.reactionExtList;
				}
				return null;
			}
			set
			{
				if (this.reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);
					this.reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// Gets and sets the ID for the unit.
		/// </summary>
		/// <remarks>
		/// Gets and sets the ID for the unit.
		/// </remarks>
		[ Category ( "Process Unit" ) ]
		[ Description ("ID the the currect unit.")]
		[ ReadOnly ( true )]
		[CycadElement()]
		public int ProcessUnitID
		{
			get
			{
				return this.processUnitID;
			}
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}
		/// <summary>
		/// Gets or sets the NumberOf value.
		/// </summary>
		/// <remarks>
		/// Gets or sets the NumberOf value.
		/// </remarks>
		[CycadElement()]
		[Category ( "Process Unit" ) ]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				// Always reports one piece of equipment, and values that are set are thrown away.
				// The attribute still exposes it as an editable property.
				return 1;
			}
			set
			{
			}
		}

		/// <summary>
		/// Property for ConnectionPoints.
		/// </summary>
		/// <remarks>
		/// Connection points for the connection of input and output streams to the unit
		/// </remarks>
		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement()]
		public new ConnectionPointCollection ConnectionPoints
		{
			get 
			{
				return base.ConnectionPoints;
			}
		}

		/// <summary>
		/// Writes out a specific section to the XML document as text.
		/// </summary>
		/// <remarks>
		/// Writes out a specific section to the XML document as text.
		/// </remarks>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement		parmNode = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml		cyXml = new CycadXml();

			reactionExtList.XmlWriteReactions(parmNode);

			node.AppendChild(parmNode);
		}

		/// <summary>
		/// Writes the equipment list row for this unit to the worksheet.
		/// </summary>
		/// <remarks>
		/// Writes the equipment list row for this unit to the worksheet.
		/// </remarks>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int		newCol = col;
			int		newRow = row;

			newCol = newCol + 1;		//Tag no.
			newCol = newCol + 1;		//Description
			newCol = newCol + 1;		//Type
			newCol = newCol + 1;		//Opertion
			newCol = newCol + 1;		//Operating
			// The five increments above step over the tag, description, type and operation
			// columns, which are left blank for other code to fill. The operating volume therefore
			// lands five columns to the right of col.
			shv.Cells[newRow, newCol].Text = this.VolumeToUnit();
				
			newCol = newCol + 1;		//Design
			shv.Cells[newRow, newCol].Text = this.VolumeDesignToUnit();
			// An extra step leaves one blank column between the design volume and the mass
			// figures.
			newCol = newCol + 1;

			double			orig;
			double			tot;
			NumberCellType	numType = new NumberCellType();

			numType.DecimalPlaces = 4;

			newCol = newCol + 1;		//Design
			orig = this.MassToUnit();
			shv.Cells[newRow, newCol].Value = this.MassToUnit();
			shv.Cells[newRow, newCol].CellType = numType;

			newCol = newCol + 1;		//Design
			tot = this.MassFromUnit();
			shv.Cells[newRow, newCol].Value = tot;
			shv.Cells[newRow, newCol].CellType = numType;

			newCol = newCol + 1;		//Design
			// The net mass change is what leaves the unit minus what enters it. Example: 120.5 in
			// and 118.0 out gives -2.5.
			shv.Cells[newRow, newCol].Value = tot - orig;
			shv.Cells[newRow, newCol].CellType = numType;

			newCol = newCol + 1;		//Note
			shv.Cells[newRow, newCol].Text = "0.0";

			// The row is returned as given, because this method writes a single row and does not
			// advance it.
			return newRow;
		}

		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit		mefpu = new MassAndEnergyFlowsProcessUnit();
			return mefpu.MassToUnit(this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit		mefpu = new MassAndEnergyFlowsProcessUnit();
			return mefpu.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit		mefpu = new MassAndEnergyFlowsProcessUnit();
			int									vPlaces = 2;
			// Builds the format string "{0:f2}", so the volume shows with two decimals, followed
			// by a comma and the stream volume units.
			string								vFormat = "{0:f" + vPlaces.ToString() + "}";
			double								vol = mefpu.VolumeToUnit(this);

			string								units = mefpu.ProcessStreamVolumeUnits();
		
			return (String.Format(vFormat, vol) + ", " + units);
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit		mefpu = new MassAndEnergyFlowsProcessUnit();
			int									vPlaces = 2;
			string								vFormat = "{0:f" + vPlaces.ToString() + "}";
			double								vol = mefpu.VolumeDesignToUnit(this);
			string								units = mefpu.ProcessStreamVolumeUnits();

			return (String.Format(vFormat, vol) + ", " + units);
		}

		/// <summary>
		/// Write the ProcessDesignCriteria to the worksheet passed.
		/// </summary>
		/// <param name = "Row">Start worksheet row number.</param>
		/// <param name = "pdc">Pointer to the ProcessDesignCriteria worksheet.</param>
		/// <returns>
		/// r - return value from the last data row.
		/// </returns>
		public int ProcessDesignCriteria(int Row, SheetView pdc)
		{
			int						r = 0;

			r = Row;

			ArrayList				rList = new ArrayList();

			// The copy in rList is never read. Only reactionExtList.ReactionList is passed to the
			// writer.
			foreach (Reaction rl in this.reactionExtList.ReactionList)
			{
				rList.Add(rl);
			}

			r = this.reactionExtList.WriteReactionsPDC(r, pdc, this.reactionExtList.ReactionList);

			// Moves one row past the last written reaction row, so the next writer starts on a
			// fresh row.
			r = r + 1;

			return r;
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Called when the element is to draw its contents.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			// An invisible fill of the whole bounds makes the element clickable anywhere inside
			// it, not only on its drawn lines.
			Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);	// For picking

			if (this.drawAsBlock == true)
			{
				Rendering.DrawGeometryPrimitive (engine, this.BoundingRectangle);

				IRenderGraphics			graphics = engine.Graphics;
				Angle					angle = new Angle(0.0, AngleUnitType.Degree);

				// The rotation transform below changes the shared graphics state. It is restored
				// after the text is drawn so that later elements are not rotated.
				IRenderGraphicsState	oldState = graphics.SaveState();

				TransformOperationQueue	transQueue = new TransformOperationQueue();

				Point2D					pt = new Point2D();

				ParagraphText			myText = new ParagraphText(this.Text, Rectangle2D.Empty);

				if (myText != null)
				{
					Size2D	size = Rendering.MeasureString(engine, myText.Text);

					Rectangle2D		tempRect = new Rectangle2D(
						this.BoundingRectangle.Center.X - size.Width / 2,
						this.BoundingRectangle.Center.Y - size.Height / 2,
						size.Width,
						size.Height);

					myText.BoundingRectangle = this.BoundingRectangle;		//Center the Text
					pt = myText.BoundingRectangle.Center;
					// The angle is always zero, so this rotation leaves the text unturned. It
					// still sets graphics.Transform, which is why the state is saved and restored.
					transQueue.Enqueue(new TransformRotate(angle, pt));
					graphics.Transform = transQueue.GetCompositeMatrix(graphics.UnitType);
				
					Point2D	p2 = new Point2D();
					p2.X = myText.BoundingRectangle.Center.X;
					p2.Y = myText.BoundingRectangle.Center.Y;
					// Maps the text centre through this element's transform, then builds a
					// rectangle of the element's size around that point. The text is then drawn
					// centred on the element.
					p2 = GetTransformedPoint(p2);				//Fix the rectangle
					tempRect = new Rectangle2D(
					p2.X - this.BoundingRectangle.Width / 2,
					p2.Y - this.BoundingRectangle.Height / 2,
					this.BoundingRectangle.Width,
					this.BoundingRectangle.Height);
					myText.BoundingRectangle = tempRect;

					CoordinateConverter.WorldToPage(this, myText).RenderFill(graphics);
				}
				graphics.RestoreState(oldState);
			}
			else
			{
				MeasurementUnit	ext;
				// ext is half the width and scales every part of the symbol. Example: on a 1 m
				// wide unit ext is 0.5 m, the stem runs 0.5 m above the top edge, and the centre
				// sits 0.25 m above the bottom.
				ext = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

				Point2D			tl = new Point2D();
				tl.Y = this.BoundingRectangle.Top;
				tl.X = this.BoundingRectangle.Left;

				Point2D			tr = new Point2D();
				tr.Y = this.BoundingRectangle.Top;
				tr.X = this.BoundingRectangle.Right;

				Point2D			bl = new Point2D();
				bl.Y = this.BoundingRectangle.Bottom;
				bl.X = this.BoundingRectangle.Left;

				Point2D			br = new Point2D();
				br.Y = this.BoundingRectangle.Bottom;
				br.X = this.BoundingRectangle.Right;

				Point2D			center = new Point2D();
				center.X = this.BoundingRectangle.Center.X;
				center.Y = (br.Y - ext / 2);

				Point2D			tCent = new Point2D();
				tCent.X = (bl.X + br.X) / 2;
				tCent.Y = tr.Y - ext;

				Point2D			tick = new Point2D();
				tick.Y = (this.BoundingRectangle.Top + ext / 2) + (ext / 6);
				tick.X = (this.BoundingRectangle.Right + ext / 6);

				Point2D			tick2 = new Point2D();
				tick2.Y = (this.BoundingRectangle.Bottom - ext / 2) - (ext / 6);
				tick2.X = (this.BoundingRectangle.Right + ext / 6);

				Point2D			tick3 = new Point2D();
				tick3.Y = (this.BoundingRectangle.Top + ext / 2) + (ext / 6);
				tick3.X = (this.BoundingRectangle.Left - ext / 6);

				Point2D			tick4 = new Point2D();
				tick4.Y = (this.BoundingRectangle.Bottom - ext / 2) - (ext / 6);
				tick4.X = (this.BoundingRectangle.Left - ext / 6);

				Point2D			pointThird = new Point2D();
				pointThird.Y = this.BoundingRectangle.Bottom;
				pointThird.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right) / 2;

				Point2D			point2nd = new Point2D();
				point2nd.Y = this.BoundingRectangle.Top;
				point2nd.X = (this.BoundingRectangle.Right + this.BoundingRectangle.Left) / 2;

				Point2D			bt = new Point2D();
				bt.Y = this.BoundingRectangle.Bottom;
				bt.X = this.BoundingRectangle.Left;

				Point2D			bb = new Point2D();
				bb.Y = this.BoundingRectangle.Bottom;
				bb.X = this.BoundingRectangle.Right;

				Rectangle2D		tubeSheet = new Rectangle2D(
					tl.X, 
					tl.Y, 
					(tr.X - tl.X), 
					(bl.Y - tl.Y));

				Rectangle2D		tubeSheet2 = new Rectangle2D(
					tl.X, 
					tl.Y - ext / 4, 
					(tr.X - tl.X), 
					(ext / 2));

				Rectangle2D		tubeSheet3 = new Rectangle2D(
					bl.X, 
					bl.Y - ext / 4, 
					(tr.X - tl.X), 
					(ext / 2));

				Point2D			pointStart = new Point2D();
				Point2D			point = new Point2D();
				MeasurementUnit	hub = new MeasurementUnit();

				// hub is a default-constructed measurement, so the side lines end at the bottom
				// corners.
				Point2D			tomp = new Point2D();
				tomp.Y = bb.Y - hub;
				tomp.X = bb.X;
				Rendering.DrawLine(engine, tr, tomp);

				tomp.X = bl.X;
				Rendering.DrawLine(engine, tl, tomp);
				Rendering.DrawLine(engine, bt, bl);
				Rendering.DrawLine(engine, bb, br);

				Rendering.DrawLine(engine, bt, bb);

				// The thinner 0.5 mm outline applies only to the symbol details inside this block.
				// The border above uses the element's 0.75 mm style.
				using (CycadStyle style = new CycadStyle())
				{
					MeasurementUnit		lineWidth = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
					style.OutlineProperties.Weight = new LineWeight (lineWidth);
					engine.Graphics.SetStyle(style);

					Point2D				pointA = new Point2D();
					Point2D				pointB = new Point2D();
					MeasurementUnit		h;
					MeasurementUnit		width;
					MeasurementUnit		topY;
		
					pointA.X = center.X - ext / 4;
					pointA.Y = center.Y;

					pointB.X = center.X + ext / 4;
					pointB.Y = center.Y;
				
					Rectangle2D		rectQ2 = new Rectangle2D(
						pointA.X - ext / 2, 
						center.Y - ext / 4, 
						ext / 2, 
						ext / 3);

					Rectangle2D		rectQ3 = new Rectangle2D(
						center.X + ext / 4, 
						center.Y - ext / 4, 
						ext / 2, 
						ext / 3);

					Rendering.DrawLine(engine, tCent, center);

					// The arc size follows the height rather than the width. Example: a 1.25 inch
					// tall unit gives 0.125 inch arcs.
					h = this.BoundingRectangle.Height / 10;

					Rectangle2D		rectQ1 = new Rectangle2D(
						center.X - ext / 3 - h, 
						center.Y - h / 2, 
						h, 
						h);

					Rectangle2D		rectQ4 = new Rectangle2D(
						center.X + ext / 3, 
						center.Y - h / 2, 
						h, 
						h);

					Rendering.DrawArc(engine, rectQ4, 270, 180);

					Rendering.DrawArc(engine, rectQ1, 90, 180);

					pointStart.X = center.X - ext / 3 - h / 2;
					pointStart.Y = center.Y - h / 2;

					point.X = center.X + ext / 3 + h / 2;
					point.Y = center.Y + h / 2;

					Rendering.DrawLine(engine, pointStart, point);

					pointStart.X = center.X - ext / 3 - h / 2;
					pointStart.Y = center.Y + h / 2;

					point.X = center.X + ext / 3 + h / 2;
					point.Y = center.Y - h / 2;

					Rendering.DrawLine(engine, pointStart, point);

					// The head glyph at the top of the stem is sized from the height. Example: at
					// 1.25 inches tall, h and width are about 0.036 inch, so the glyph is about 0.21 inch
					// wide and starts 0.025 inch below the stem top.
					width = this.BoundingRectangle.Height / 35;
					h = this.BoundingRectangle.Height / 35;
					topY = tCent.Y + new MeasurementUnit(0.025, MeasurementUnitType.Inches);

					pointStart.X = tCent.X - 3 * h;
					pointStart.Y = topY;
					point.X = tCent.X + 3 * h;
					point.Y = topY;
					Line			lne = new Line(pointStart, point);

					pointStart.X = tCent.X + 3 * h;
					pointStart.Y = topY;
					point.X = tCent.X + 3 * h;
					point.Y = topY + 5 * width;
					Line			lne1 = new Line(pointStart, point);

					pointStart.X = tCent.X + 3 * h;
					pointStart.Y = topY + 5 * width;
					point.X = tCent.X + 2 * h;
					point.Y = topY + 6.5 * width;
					Line			lne2 = new Line(pointStart, point);

					pointStart.X = tCent.X + 2 * h;
					pointStart.Y = topY + 6.5 * width;
					point.X = tCent.X - 2 * h;
					point.Y = topY + 6.5 * width;
					Line			lne3 = new Line(pointStart, point);

					pointStart.X = tCent.X - 2 * h;
					pointStart.Y = topY + 6.5 * width;
					point.X = tCent.X - 3 * h;
					point.Y = topY + 5 * width;
					Line			lne4 = new Line(pointStart, point);

					pointStart.X = tCent.X - 3 * h;
					pointStart.Y = topY + 5 * width;
					point.X = tCent.X - 3 * h;
					point.Y = topY;
					Line			lne5 = new Line(pointStart, point);

					// The six lines run in order around the outline so that CloseFigure yields one
					// closed shape that can be filled.
					Polyspline		poly = new Polyspline();

					poly.AddToTail(lne);
					poly.AddToTail(lne1);
					poly.AddToTail(lne2);
					poly.AddToTail(lne3);
					poly.AddToTail(lne4);
					poly.AddToTail(lne5);
					poly.CloseFigure(engine);

					Rendering.FillGeometryPrimitive(engine, poly);
					Rendering.DrawGeometryPrimitive(engine, poly);

					pointStart.X = tCent.X - 3 * h;
					pointStart.Y = topY + width;

					point.X = tCent.X + 3 * h;
					point.Y = topY + width;
					Rendering.DrawLine(engine, pointStart, point);

					pointStart.X = tCent.X - 3 * h;
					pointStart.Y = topY + 5 * width;

					point.X = tCent.X + 3 * h;
					point.Y = topY + 5 * width;
					Rendering.DrawLine(engine, pointStart, point);
				}
			}
		}

		#endregion

		/// <summary>
		/// Called to determine if text can be edited in place.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		/// <summary>
		/// Determines if this element can glue to a specific connection point on another element.
		/// </summary>
		/// <remarks>
		/// Determines if this element can glue to a specific connection point on another element.
		/// </remarks>
		public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			// A process stream may not attach to a data point output.
			if (plugPoint.Owner.Description == "ProcessStream" &&
				connectionPoint.Description == "Data Point - Output")
			{
				return false;
			}
			// A routing connector may attach only to a data point output. Both checks compare
			// description strings, so renaming any of them changes which connections are allowed.
			if (plugPoint.Owner.Description == "Routing connector" &&
				connectionPoint.Description != "Data Point - Output")
			{
				return false;
			}
			return base.CanGlue (plugPoint, connectionPoint);
		}

		/// <summary>
		/// Called when an object has been connected to the plug point.
		/// </summary>
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);

			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Output)
			{
				if (connectionPoint.Name == "Tops")
				{
				}
			}
		}

		/// <summary>
		/// Called when a connection has been detached from the plug point.
		/// </summary>
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);
		}

		/// <summary>
		/// Connects to event for the connection points of this element.
		/// </summary>
		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}

		/// <summary>
		/// Completes the cloning of this object.
		/// </summary>
		/// <param name="shallowCopy">A clone of this object which was created with CreateShallowCopy.</param>
		/// <param name="resetNontransferableData">True if data that should not be transferred to a new object is to be reset.</param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			DistributorUnit clone = shallowCopy as DistributorUnit;

			if (clone == null)
			{
				return;
			}
			clone.equipmentTag = this.equipmentTag;
			clone.equipmentDescription = this.equipmentDescription;
			clone.equipmentType = this.equipmentType;
			// Copies drawAsBlock through the property, which raises change events and places the
			// clone's connection points again to suit the copied form.
			clone.DrawAsBlock = this.drawAsBlock;
		}
	}
}

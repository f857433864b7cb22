/*
 * Holds the settings of a stirred tank reactor on a process diagram, draws it as a vessel symbol,
 * and writes its state to a binary archive, to XML and to a spreadsheet row. The lid, bottom,
 * agitator and heat transfer settings each pick a branch in DrawShape. DrawShape also adds or
 * removes the two heat transfer connection points, so which points the element exposes follows the
 * most recent redraw. OnAddToDiagram creates the connection points and places the equipment tag.
 * The tag then keeps a fixed offset from the element's centre, which OnSizePositionChanged and
 * MoveElementPointCallback maintain. SerializeObjectInfo and DeserializeObjectInfo must read and
 * write in exactly the same order, and fields added later are gated by the archive version.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

using System.Collections;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Design;
using System.Collections.Generic;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;

using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Provides a simplified tank reactor.
	/// </summary>
	[Serializable]
	[CustomElementType("TankReactor", "Jordan", "Deprecated")]
	[Description("TankReactor")]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class TankReactor:Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IVolume, IEvaporationRate
	{	

		#region Properties
		
        private bool active = true;
        /// <summary>
        /// Backs UndoableProperty. It is neither serialized nor copied in CloneInternals.
        /// </summary>
        private string undoableProperty;

		/// <summary>
		/// Fixed text that the Reactions property returns so the property grid has a value to show.
		/// The reactions themselves live in reactionExtList.
		/// </summary>
		private string reactions   = "Reactions";

		/// <summary>
		/// Backs ReactionSingle. It is neither serialized nor copied in CloneInternals.
		/// </summary>
		private Reaction reactionSingle;

		private ArrayList reactionList  = new ArrayList();
		private ReactionExtList reactionExtList  = new ReactionExtList();

		/// <summary>
		/// In OnAddToDiagram this list is handed to the design point by reference. The
		/// ComponentsList setter also passes each new list to heatingFluid.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();


		/// <summary>
		/// Each value-with-unit field below is stored with WriteObject and ReadObject. A setter
		/// raises its change events only when != reports a difference from the current object.
		/// </summary>
		private PowerAndUnit motorPower = new PowerAndUnit();
		
		
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();

		/// <summary>
		/// Stored as an int, so the numeric values of the enum members are part of the file format.
		/// The same holds for every enum field below.
		/// </summary>
		private eEnergyBalance          energyBalance = eEnergyBalance.Isothermal;

		private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
		private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
		private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		/// <summary>
		/// Chooses the branch in DrawShape that shows coils and adds the heat transfer points to
		/// ConnectionPoints, or removes them.
		/// </summary>
		private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		/// <summary>
		/// Together with bottom, selects the outline DrawShape draws. Open adds no lid line and
		/// Flat closes the base with a straight line.
		/// </summary>
		private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;

		/// <summary>
		/// Written to the XML twice, under both "Model" and "Type".
		/// </summary>
		private eReactorModel reactorModel = eReactorModel.Extent;
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;


		/// <summary>
		/// Shown as the last spreadsheet column in EquipmentList.
		/// </summary>
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit(); //Calculated
		private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();

        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

		/// <summary>
		/// The heating and cooling fluids are deep-copied in CloneInternals. Only heatingFluid
		/// receives the components list.
		/// </summary>
		private CompositionSelection heatingFluid = new CompositionSelection();
		private CompositionSelection coolingFluid = new CompositionSelection();


        /// <summary>
        /// Stays -1 until a value is assigned through ProcessUnitID. It is stored as an int.
        /// </summary>
        private int processUnitID = -1;
		/// <summary>
		/// Overwritten on every read of ProcessType, which derives the value from ToString.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
        private string equipmentType = "";

		private eDesignMode designMode = eDesignMode.Design;

        /// <summary>
        /// The four stream points are assigned only in OnAddToDiagram, and only when the element
        /// has no connection points yet. Nothing in this class reads these fields afterwards.
        /// </summary>
        private ConnectionPoint input1;
        private ConnectionPoint output1;
        private ConnectionPoint gasOut;
        private ConnectionPoint gasIn;

        /// <summary>
        /// Created in OnAddToDiagram or restored in DeserializeObjectInfo. DrawShape gives them
        /// offsets and adds them to ConnectionPoints for Coils, and removes them for None.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn;
        private HeatTransferPoint heatTransferPtOut;

        /// <summary>
        /// World position of the centre of the equipment tag. OnAddToDiagram recomputes it, and
        /// OnSizePositionChanged recomputes it from pTagControlPointOffset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
        /// <summary>
        /// Stays null until OnAddToDiagram runs or a loaded file lists at least one heat transfer
        /// point. A null collection is written as a count of 0.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints = null;

        /// <summary>
        /// The design point. It is written twice: once inside designPoints and once on its own
        /// after that collection.
        /// </summary>
        private DesignPoint   designpt;
        private ConnectionPointCollection  designPoints;

        /// <summary>
        /// Created on the first BuildControlPoints and reused afterwards. The callbacks recognise
        /// the tag handle by comparing against this instance.
        /// </summary>
        private ControlPoint pTagControlPoint;

        /// <summary>
        /// Vector from the bounding-rectangle centre to the tag. It is set on add, on load and when
        /// the tag is dragged, and added back to the centre whenever the element moves or resizes.
        /// </summary>
        private Point2D pTagControlPointOffset;
        
        private int numberOf = 1;

		#endregion

		#region Constructors and serialization
		
		/// <summary>
		/// Creates a new tank reactor.
		/// </summary>
		public TankReactor()
		{ 

		}

		/// <summary>
		/// Constructor. You must implement this (even if you provide no code) if you
		/// have serializable fields.
		/// </summary>
		/// <param name="archive">The restore archive.</param>
		[Description("Constructor.")]
		protected TankReactor(StructuredDeserializationArchive archive)
            : base(archive)
		{
		}
		
		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Archive into which to serialize state.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base state is written first, and DeserializeObjectInfo reads it first, so this
			// class's fields always follow it in the stream.
			base.SerializeObjectInfo (archive);


			// DeserializeObjectInfo uses the version written here to decide the reaction format
			// and which trailing fields are present.
			archive.WriteVersion(2, 0, 0,3); //Version 2.0.0.3

			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(motorPower);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.WriteObject(volumeUtilisation);
			archive.WriteObject(gearboxEfficiency);
			// The order of the writes from here on is the file format. Inserting a write anywhere
			// except after the last one makes every later read take the wrong value.
			archive.Write((int)energyBalance);

			archive.Write((int)reactorModel);
			archive.Write((int)designMode);
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
            archive.Write(processType);

			archive.Write((int)heatTransferEquipment);
			archive.WriteObject(heatTransferCoefficient);
			archive.WriteObject(heatTransferDuty);
			archive.WriteObject(heatTransferDeltaT);
			archive.WriteObject(evaporationRate);
			archive.Write((int)lid);
			archive.Write((int)bottom);

			archive.Write((int)agitationEquipment);
            archive.Write((int)materialsOfConstruction);
            
            
            // Writing a count first tells the loader how many objects follow. A null collection
            // writes 0, so nothing follows it.
            if (heatTransferPoints == null)
            { 
                archive.Write(0);
            }
            else
            {                
                archive.Write(heatTransferPoints.Count);
                for (int i = 0; i < heatTransferPoints.Count; i++)
                {
                    // Written in collection order. The loader takes entry 0 as the inlet and every
                    // later entry as the outlet.
                    archive.WriteObject(heatTransferPoints[i] as HeatTransferPoint);
                }
            }
            // Same count-then-objects layout as the heat transfer points.
            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                {
                    archive.WriteObject(designPoints[i] as DesignPoint);
                }
            }
            // The standalone design point, read back into designpt after the collection.
            archive.WriteObject(designpt);
            // Only the tag location is stored. The loader recomputes the offset from it and the
            // bounding rectangle.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

			archive.WriteObject(heatingFluid);
			archive.WriteObject(coolingFluid);
            
            archive.Write(numberOf);

            archive.Write(equipmentType);
            archive.Write(active);
        }
		
		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Archive from which to deserialize state.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// The base state is read before this class's fields to mirror SerializeObjectInfo.
			base.DeserializeObjectInfo (archive);
            // The returned number is compared below with values from DottedVersion.BuildVersion to
            // decide which fields the file holds.
            int version = archive.ReadVersion(2, 0, 0, 3);
            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            { 
                int count = archive.ReadInt32();
                for(int i=0;i<count;i++)
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
            }
            else
            { 
                // Newer files store the whole ReactionExtList, which replaces the initializer's
                // instance.
                this.reactionExtList=archive.ReadObject() as ReactionExtList;
            }
			// Each read below must match the write at the same position in SerializeObjectInfo.
			volume = archive.ReadObject() as VolumeAndUnit;
			motorPower = archive.ReadObject() as PowerAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
			gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
			energyBalance = (eEnergyBalance)archive.ReadInt32();

			reactorModel = (eReactorModel)archive.ReadInt32();
			designMode = (eDesignMode)archive.ReadInt32();
			processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
			heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();
			heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
			evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			lid = (eLid)archive.ReadInt32();
			bottom = (eBottom)archive.ReadInt32();

			agitationEquipment = (eAgitatorType)archive.ReadInt32();
			materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
           

                       // The count tells how many HeatTransferPoint objects follow.
                       int heatTransferPointCount = 0;
		    heatTransferPointCount = archive.ReadInt32();

            // The collection is created only when there is something to add, so a stored count of
            // 0 leaves it null as it was saved.
            if ((heatTransferPoints == null) && (heatTransferPointCount > 0))
            {
                heatTransferPoints = new ConnectionPointCollection(this);
            }
            if (heatTransferPoints != null)
            {
                for (int i = 0; i < heatTransferPointCount; i++)
                {
                    // Example: with a count of 2, i = 0 sets heatTransferPtIn and i = 1 sets
                    // heatTransferPtOut. A third entry would replace the outlet reference.
                    HeatTransferPoint ht = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null)
                        heatTransferPoints.Add(ht);
                    // The inlet is written first, the outlet second: the redraw moves and removes
                    // the restored points.
                    if (i == 0)
                        heatTransferPtIn = ht;
                    else
                        heatTransferPtOut = ht;
                }
            }
            
          
            // The same local variable is reused for the design-point count.
            heatTransferPointCount = 0;
            heatTransferPointCount = archive.ReadInt32();
            if ((designPoints == null) && (heatTransferPointCount > 0))
            {
                designPoints = new ConnectionPointCollection(this);
            }
            if (designPoints != null)
            {
                for (int i = 0; i < heatTransferPointCount; i++)
                {
                    // designpt is assigned on each pass, but the standalone read after the loop
                    // replaces it.
                    designpt = archive.ReadObject() as DesignPoint; 
                    if (designPoints != null)
                        designPoints.Add(designpt);
                }
            }
            // The separately written design point. After a load, designpt refers to this object
            // rather than to the last collection entry.
            designpt = archive.ReadObject() as DesignPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The offset is not written: it is taken back from the place read.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

			// The fluids are read after the tag location, matching the write order.
			heatingFluid = archive.ReadObject() as CompositionSelection;
			coolingFluid = archive.ReadObject() as CompositionSelection;
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
                numberOf = archive.ReadInt32();

            // equipmentType is present only in files newer than 1.0.0.1. Otherwise it stays empty.
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
                equipmentType = archive.ReadString();
            // active is present only in files newer than 1.0.0.2. Otherwise it stays true.
            if(version>DottedVersion.BuildVersion(1,0,0,2))
                active = archive.ReadBoolean();
        }

        /// <summary>
        /// Deep-copies the unit and value objects with Clone, so the copy and the original do not
        /// share mutable objects. Enums and strings are assigned directly. Volume, MotorPower,
        /// Temperature, Pressure, VolumeUtilisation, GearboxEfficiency, EnergyBalance, ProcessType,
        /// Style and EquipmentType go through their setters, so the copy raises their change
        /// events. Lid, bottom, agitation, evaporation rate, the tag location and the point
        /// collections are not set here.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base class copies its own data first.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Returns early when the target is not a TankReactor, so every cast below is valid.
            if (!(shallowCopy is TankReactor))
                return;
            (shallowCopy as TankReactor).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as TankReactor).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as TankReactor).MotorPower = (PowerAndUnit)MotorPower.Clone();
            (shallowCopy as TankReactor).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as TankReactor).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as TankReactor).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            (shallowCopy as TankReactor).GearboxEfficiency = (ValueAndPercentage)GearboxEfficiency.Clone();
            (shallowCopy as TankReactor).EnergyBalance = energyBalance;
            
            (shallowCopy as TankReactor).reactorModel = this.reactorModel;
            (shallowCopy as TankReactor).designMode = this.designMode;

            (shallowCopy as TankReactor).equipmentTag = this.equipmentTag;
            (shallowCopy as TankReactor).equipmentDescription = this.equipmentDescription;
            (shallowCopy as TankReactor).ProcessType = this.processType;

            (shallowCopy as TankReactor).heatTransferEquipment = this.heatTransferEquipment;

            (shallowCopy as TankReactor).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
            (shallowCopy as TankReactor).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as TankReactor).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
            
            (shallowCopy as TankReactor).Style = (Style)Style.Clone();

            (shallowCopy as TankReactor).heatingFluid = (CompositionSelection)this.heatingFluid.Clone();
            (shallowCopy as TankReactor).coolingFluid = (CompositionSelection)this.coolingFluid.Clone();

            (shallowCopy as TankReactor).EquipmentType = equipmentType;
            
        }
		#endregion

		#region Rendering
		
		/// <summary>
		/// Gets the friendly element type. This is just the type of the
		/// element (no namespace or assembly).
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			// FriendlyTypeName and Description both return the fixed type name.
			get
			{ 
				return ("TankReactor");
			}
		}

		/// <summary>
		/// Gets the friendly element type description. This is just the type of the
		/// element (no namespace or assembly).
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get
			{ 
				return ("TankReactor");
			}
		}

		/// <summary>
		/// Draws the shape. This method is responsible for actually rendering. Although
		/// the initial rendering state is as if you called BeginRendering, you should not
		/// depend upon this (it can change in future implementations). The object does not
		/// need to save/restore the graphics state, just call Flush.
		/// </summary>
		/// <param name="engine">Rendering engine.</param>
		protected override void DrawShape(IRenderEngine engine)
		{
            // r is half the bounding width, and every other measure in the drawing is a fraction
            // of it. Example: at the default 1.5 by 2.5 inches, r = 0.75 inches.
            MeasurementUnit r = 0;

            r = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;
			Point2D topLeft			= new Point2D();
			Point2D topRight		= new Point2D();
			Point2D bottomLeft		= new Point2D();
			Point2D bottomRight		= new Point2D();
			Point2D impellerStart	= new Point2D();
			Point2D impellerEnd		= new Point2D();
			Point2D impellerBaseLeft	= new Point2D();
			Point2D impellerBaseRight	= new Point2D();

			// The top corners sit r/2 inside the top edge, which leaves room for the dished lid
			// arc. That arc's rectangle topEllipse is centred on this rim line.
			topLeft.Y		= (BoundingRectangle.Top + r / 2.0);
			topLeft.X		= BoundingRectangle.Left;
			topRight.Y		= (BoundingRectangle.Top + r / 2.0);
			topRight.X		= BoundingRectangle.Right;
			// The bottom corners sit exactly on the bottom edge.
			bottomLeft.Y	= BoundingRectangle.Bottom;
			bottomLeft.X	= BoundingRectangle.Left;
			bottomRight.Y	= BoundingRectangle.Bottom;
			bottomRight.X	= BoundingRectangle.Right;

			// The shaft starts r/2 inside the bottom edge on the centre line.
			impellerStart.X = (bottomLeft.X + bottomRight.X) / 2.0;
			impellerStart.Y = bottomRight.Y - r / 2.0;

			// The shaft ends r past the rim, which is r/2 beyond the bounding top. Example: r =
			// 0.75 puts the shaft end 0.375 inches outside the top edge.
			impellerEnd.X = (bottomLeft.X + bottomRight.X) / 2.0; 
			impellerEnd.Y = topRight.Y - r;

			// The impeller bar spans r/2, centred on the shaft.
			impellerBaseLeft.X = impellerStart.X - r/4.0;
			impellerBaseLeft.Y = impellerStart.Y;

			impellerBaseRight.X = impellerStart.X + r/4.0;
			impellerBaseRight.Y = impellerStart.Y;

            // Apex of the conical bottom, r/2 beyond the bottom edge on the centre line.
            Point2D bottomPoint = new Point2D();
            bottomPoint.Y = BoundingRectangle.Bottom + r / 2.0;
            bottomPoint.X = (BoundingRectangle.Right + BoundingRectangle.Left)/2;

            // The bottom-right corner, used as the anchor for the coil drawing.
            Point2D dPharmaceuticalPoint = new Point2D();
            dPharmaceuticalPoint.Y = BoundingRectangle.Bottom;
            dPharmaceuticalPoint.X = BoundingRectangle.Right;

            // Both ellipse rectangles are as wide as the tank and r tall, centred on the rim and
            // on the bottom edge respectively. The arcs use half of each.
            Rectangle2D topEllipse = new Rectangle2D(topLeft.X, topLeft.Y - r/2, topRight.X - topLeft.X, r);
            Rectangle2D botEllipse = new Rectangle2D(bottomLeft.X, bottomLeft.Y - r/2, topRight.X - topLeft.X, r);

			// The path runs down the right side, along the base and up the left side. The top is
			// left open so the lid branch decides how it is closed.
			Polyspline ps = new Polyspline();
			Line line1 = new Line(topRight, bottomRight);
			Line line2 = new Line(bottomRight, bottomLeft);
			Line line3 = new Line(bottomLeft, topLeft);
			ps.AddToTail(line1);
			ps.AddToTail(line2);
			ps.AddToTail(line3);
			// The fill is drawn before the outline so the fill does not cover the outline.
			engine.FillGeometryPrimitive (ps);
			engine.DrawGeometryPrimitive (ps);

			// Open draws nothing at the top, Flat draws the rim line, and DishedEnd adds the upper
			// half of topEllipse above the rim.
			switch(lid)
			{
				case eLid.Flat:
                    engine.DrawLine(topLeft,topRight);
					break; 

				// The arc starts at 180 degrees and sweeps 180, which gives the half of topEllipse
				// beyond the rim.
				case eLid.DishedEnd:
                    engine.DrawArc(topEllipse, 180, 180);
                    engine.DrawLine(topLeft, topRight);
					break;

				case eLid.Open:
					break;
			}
            // tankLeft and tankRight are the same points as bottomLeft and bottomRight.
            Point2D tankLeft = new Point2D();
            tankLeft.X = BoundingRectangle.Left;
            tankLeft.Y = BoundingRectangle.Bottom;
            Point2D tankRight = new Point2D();
            tankRight.X = BoundingRectangle.Right;
            tankRight.Y = BoundingRectangle.Bottom;

           
            // Conical draws two lines to bottomPoint. DishedEnd draws half of botEllipse, which
            // extends r/2 past the bottom edge. Any other value adds nothing.
            switch (bottom)
            {
                case eBottom.Flat:
                    engine.DrawLine(tankLeft,bottomLeft);
                    engine.DrawLine(tankRight,bottomRight);
                    engine.DrawLine(tankLeft,tankRight);
                    break;

                case eBottom.Conical:
                    engine.DrawLine(bottomLeft,bottomPoint);
                    engine.DrawLine(bottomPoint,bottomRight);
                    break;

                case eBottom.DishedEnd:
                    engine.DrawArc(botEllipse, 0, 180);
                    engine.DrawLine(bottomLeft, bottomRight);
                    break;

                default:
                    break;
            }



			// Only Mechanical draws anything. Pneumatic and None leave the tank empty.
			switch(agitationEquipment)
			{
				case eAgitatorType.Mechanical:
                    // With a flat bottom, the shaft foot and impeller bar are raised a further
                    // r/2. Example: r = 0.75 moves them from 0.375 to 0.75 inches inside the
                    // bottom edge.
                    if (bottom == eBottom.Flat)
                    {
                        impellerBaseLeft.Y = impellerBaseLeft.Y - (r / 2);
                        impellerBaseRight.Y = impellerBaseRight.Y - (r / 2);
                        impellerStart.Y = impellerStart.Y - (r / 2);
                    }
                    // Two boxes, r/2 by r/3, sit on either side of the shaft foot. One spans 3r/4
                    // to r/4 left of the centre line, the other r/4 to 3r/4 right of it.
                    Rectangle2D motorShape = new Rectangle2D(impellerBaseLeft.X - r / 2, impellerStart.Y - r / 4, r / 2, r / 3);
                    Rectangle2D motor = new Rectangle2D(impellerStart.X + r / 4, impellerStart.Y - r / 4, r / 2, r / 3);
					engine.DrawLine(impellerEnd,impellerStart);
					engine.DrawLine(impellerBaseLeft,impellerBaseRight);
                    engine.DrawRectangle(motorShape); 
                    engine.DrawRectangle(motor);
					break;
				
				case eAgitatorType.None:
					break;

				case eAgitatorType.Pneumatic:
					break;
			}

			// Drawing has a side effect here: the heat transfer points are attached to or detached
			// from ConnectionPoints. A changed HeatTransferEquipment takes effect on the element's
			// points only at the next draw.
			switch(heatTransferEquipment)
			{
				// None detaches both heat transfer points. Jacket, further down, leaves
				// ConnectionPoints as it is and draws nothing.
				case eHeatTransferEquipment.None:
                    if(heatTransferPtIn!=null)
                        ConnectionPoints.Remove(heatTransferPtIn);
                    if (heatTransferPtOut != null)
                        ConnectionPoints.Remove(heatTransferPtOut);
					break;

				case eHeatTransferEquipment.Coils:
                    // The coil rises r/3 from a point 9r/16 in from the right edge, then steps
                    // left in half circles of diameter r/8. The final point coilOut5 ends 10·r/8
                    // left of coilBack. Example: with r = 0.75 that is about 1.36 inches from the
                    // right edge, which is still inside a 1.5 inch wide tank.
                    Point2D coilTop = new Point2D(dPharmaceuticalPoint.X - r / 2 - r / 16, dPharmaceuticalPoint.Y);
				    Point2D coilBack = new Point2D(coilTop.X, coilTop.Y - (r/3));
					Point2D coilC1 = new Point2D(coilBack.X - r/8, coilBack.Y - r/8);
					Point2D coilOut1 = new Point2D(coilC1.X - r/8,coilBack.Y);
					Point2D coilInT1 = new Point2D(coilOut1.X, coilOut1.Y - r/8);
					Point2D coilInB1 = new Point2D(coilInT1.X - r/8,coilInT1.Y - r/8);
					Point2D coilIn1 = new Point2D(coilInB1.X, coilBack.Y);
					Point2D coilOut2 = new Point2D(coilIn1.X - r/8, coilBack.Y - r/8);
					Point2D coilInT2 = new Point2D(coilOut2.X, coilIn1.Y);
					Point2D coilInB2 = new Point2D(coilInT2.X - r/8, coilInT2.Y - r/8);
					Point2D coilIn2 = new Point2D(coilInB2.X, coilBack.Y);
					Point2D coilOut3 = new Point2D(coilIn2.X - r/8,coilBack.Y - r/8);
					Point2D coilInT3 = new Point2D(coilOut3.X, coilIn2.Y);
					Point2D coilInB3 = new Point2D(coilInT3.X - r/8, coilInT3.Y - r/8);
					Point2D coilIn3 = new Point2D(coilInB3.X, coilBack.Y);
					Point2D coilOut4 = new Point2D(coilIn3.X - r/8, coilBack.Y - r/8);
					Point2D coilInT4 = new Point2D(coilOut4.X, coilIn3.Y);
					Point2D coilInB4 = new Point2D(coilInT4.X - r/8, coilInT4.Y - r/8);
					Point2D coilIn4 = new Point2D(coilInB4.X, coilBack.Y);
					Point2D coilOut5 = new Point2D(coilIn4.X - r/8, coilBack.Y - r/8);
                    
					// Each half circle uses an r/8 square whose corner is the matching coil point.
					Rectangle2D circleOut1 = new Rectangle2D(coilC1.X, coilC1.Y, r/8, r/8);
					Rectangle2D circIn1T = new Rectangle2D(coilOut1.X, coilOut1.Y, r/8, r/8);
					Rectangle2D circIn1B = new Rectangle2D(coilInB1.X, coilInB1.Y, r/8, r/8);
					Rectangle2D circOut2 = new Rectangle2D(coilIn1.X, coilIn1.Y, r/8, r/8);
					Rectangle2D circIn2T = new Rectangle2D(coilOut2.X, coilOut2.Y, r/8, r/8);
					Rectangle2D circIn2B = new Rectangle2D(coilInB2.X, coilInB2.Y, r/8, r/8);
					Rectangle2D circOut3 = new Rectangle2D(coilIn2.X, coilIn2.Y, r/8, r/8);
					Rectangle2D circIn3T = new Rectangle2D(coilOut3.X, coilOut3.Y, r/8, r/8);
					Rectangle2D circIn3B = new Rectangle2D(coilInB3.X, coilInB3.Y, r/8, r/8);
					Rectangle2D circOut4 = new Rectangle2D(coilIn3.X, coilIn3.Y, r/8, r/8);
					Rectangle2D circIn4T = new Rectangle2D(coilOut4.X, coilOut4.Y, r/8, r/8);
					Rectangle2D circIn4B = new Rectangle2D(coilInB4.X, coilInB4.Y, r/8, r/8);
					Rectangle2D circOut5 = new Rectangle2D(coilIn4.X, coilIn4.Y, r/8, r/8);

					Polyspline psCoil = new Polyspline();
					Line viewCoil = new Line(coilTop, coilBack);

					// The sweep alternates between -180 and 180, so successive half circles bulge
					// to opposite sides and form the wavy coil line.
					Arc CoilOut1 = new Arc(circleOut1, 0, -180);
					Arc CoilIn1T = new Arc(circIn1T, 0, 180);
					Arc CoilIn1B = new Arc(circIn1B, 0, -180);
					Arc CoilOut2 = new Arc(circOut2,0, 180);
					Arc CoilIn2T = new Arc(circIn2T,0, -180);
					Arc CoilIn2B = new Arc(circIn2B,0, 180);
					Arc CoilOut3 = new Arc(circOut3, 0, -180);
					Arc CoilIn3T = new Arc(circIn3T, 0, 180);
					Arc CoilIn3B = new Arc(circIn3B,0, -180);
					Arc CoilOut4 = new Arc(circOut4,0, 180);
					Arc CoilIn4T = new Arc(circIn4T,0, -180);
					Arc CoilIn4B = new Arc(circIn4B,0 , 180);
					Arc CoilOut5 = new Arc(circOut5, 0, -180);

					// The path closes with a line from the last half circle back to the
					// bottom-right corner.
					Line CoilViewOut = new Line(coilOut5, bottomRight);
					psCoil.AddToTail(viewCoil);
					psCoil.AddToTail(CoilOut1);
					psCoil.AddToTail(CoilIn1T);
					psCoil.AddToTail(CoilIn1B);
					psCoil.AddToTail(CoilOut2);
					psCoil.AddToTail(CoilIn2T);
					psCoil.AddToTail(CoilIn2B);
					psCoil.AddToTail(CoilOut3);
					psCoil.AddToTail(CoilIn3T);
					psCoil.AddToTail(CoilIn3B);
					psCoil.AddToTail(CoilOut4);
					psCoil.AddToTail(CoilIn4T);
					psCoil.AddToTail(CoilIn4B);
					psCoil.AddToTail(CoilOut5);
					psCoil.AddToTail(CoilViewOut);
					engine.DrawGeometryPrimitive (psCoil);
                    // The inlet is offset -7r/16 horizontally and the outlet +7r/16. Example: r =
                    // 0.75 gives about ±0.33 inches. The offsets are recomputed on each draw, so
                    // they follow resizing.
                    if (heatTransferPtIn != null)
                    {
                        heatTransferPtIn.Offset = new Point2DExtended(new Point2D(
                            (-r / 2 + r / 16), 0));
                        // The Contains check stops each redraw from adding the same point again.
                        if (!ConnectionPoints.Contains(heatTransferPtIn))
                            ConnectionPoints.Add(heatTransferPtIn);
                    }
                    if (heatTransferPtOut != null)
                    {
                        heatTransferPtOut.Offset = new Point2DExtended(new Point2D(
                            (r / 2 - r / 16), 0));
                        if (!ConnectionPoints.Contains(heatTransferPtOut))
                            ConnectionPoints.Add(heatTransferPtOut);
                    }
                    break;

				case eHeatTransferEquipment.Jacket:
					break;

			}
		}

		/// <summary>
		/// Draws the equipment tag for this element, unless the tag is empty.
		/// </summary>
		/// <param name="engine">Rendering engine.</param>
		protected override void DrawText(IRenderEngine engine)
		{
            // Only an empty tag or a tag that is exactly one space is skipped. A tag of two spaces
            // is still drawn.
            if (equipmentTag != "" && equipmentTag != " ")
                RotateTag(engine);
		}

		/// <summary>
		/// Draws the equipment tag centred on the tag control point, with an outline around it.
		/// </summary>
		/// <param name="engine">Rendering engine.</param>
		private void RotateTag(IRenderEngine engine)
		{
            // The using blocks dispose the temporary style and font after drawing. The font copies
            // the name, size and style of the element's own Style.
            using (Style tagStyle = new Style())
            {
                tagStyle.TextProperties.VerticalAlignment = default(VerticalAlignment);
                tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                tagStyle.OutlineProperties.Weight = LineWeight.Thin;
                using (Font tagFont = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    tagStyle.TextProperties.Font = tagFont;
                    engine.Graphics.SetStyle(tagStyle);
                    IRenderGraphics graphics = engine.Graphics;

                    // The text box is centred on EquipmentTagControlPoint at its measured size.
                    // Example: a tag measuring 1.0 by 0.2 at (2, 3) gets a box starting at (1.5,
                    // 2.9).
                    ParagraphText tagText = new ParagraphText("", Rectangle2D.Empty);
                    tagText.Text = equipmentTag;
                    Size2D tagSize = engine.MeasureString(equipmentTag);
                    tagText.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - tagSize.Width / 2,
                        EquipmentTagControlPoint.Y - tagSize.Height / 2, tagSize.Width, tagSize.Height);

                    // The angle is fixed at 0 degrees, so the rotation transform leaves the tag
                    // horizontal.
                    Angle tagAngle = new Angle(0, AngleUnitType.Degrees);
                    // The saved state is restored at the end, so the transform and the 0.5 point
                    // outline weight do not carry over to later drawing.
                    IRenderGraphicsState savedState = graphics.SaveState();
                    TransformOperationQueue transforms = new TransformOperationQueue();
                    // The rotation centre is converted to page coordinates because the composite
                    // matrix is applied to the graphics in page units.
                    Point2D rotationCenter = CoordinateConverter.WorldToPage(this, tagText.BoundingRectangle.Center);

                    transforms.Enqueue(new TransformRotate(tagAngle, rotationCenter));
                    graphics.Transform = transforms.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Points));
                    CoordinateConverter.WorldToPage(this, (IGeometryPrimitive)tagText).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, tagText.BoundingRectangle).RenderOutline(graphics);
                    graphics.RestoreState(savedState);
                }
            }
		}
		#endregion

		#region Interface Implementations
		
		#region IReactor Members
		
		/// <summary>
		/// Changing this value raises the changing and changed events only when the value actually
		/// differs.
		/// </summary>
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
                    base.RaisePropertyChangingEvent("Active");
                    active= value;
                    base.RaisePropertyChangedEvent("Active");
                }
			}
		}

		#endregion

		#region IProcessUnit Members
		
		/// <summary>
		/// Read-only in the property grid. The setter raises no change events.
		/// </summary>
		[Category("Process Unit"), Description("Gets or sets the ProcessUnitID value."), ReadOnly (true)]
		[CycadElement]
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
					processUnitID= value;  
				}
			}
		}
		
		/// <summary>
		/// The getter ignores any value set earlier. It rebuilds processType from ToString on every
		/// read and stores the result.
		/// </summary>
		[Category("Process Unit"), Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType { 
			get
			{
				string tempName= this.ToString();
				string[] spiltline=new string[]{"",""};
				// Example: if ToString returns "DorvoTec.TankReactor", segment 1 is "TankReactor".
				// A result with no dot gives a single segment, so index 1 throws
				// IndexOutOfRangeException.
				spiltline = tempName.Split('.');
               processType =spiltline[1];
				return processType;
			}
			set
			{ 
				if(processType != value)
				{
					processType = value;
				}
			}
		}

		/// <summary>
		/// Changing the tag calls Invalidate so DrawText shows the new tag. No change events are
		/// raised.
		/// </summary>
		[Category("Process Unit"), Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement]
		[EditorAttribute(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
		
		[Category("Process Unit"), Description("A description of the equipment.")]
		[CycadElement]
		[EditorAttribute(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
		
		/// <summary>
		/// EquipmentList uses processType in place of this value when it is empty.
		/// </summary>
		[Category("Process Unit"), Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[EditorAttribute(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
		/// The setter raises no change events.
		/// </summary>
		[Category("Process Unit"), Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get
			{
				return designMode;
			}
			set
			{
				if (designMode != value)
				{
					designMode= value;  
				}
			}
		}
		
		#endregion

		#region IReactor Members
		
		/// <summary>
		/// Written to the XML as both "Model" and "Type". The setter raises no change events.
		/// </summary>
		[Category("Reactions"), Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement]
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
		/// Has only a getter. Editing goes through the editor named in the attribute, and XmlIgnore
		/// keeps the property out of XML serialization.
		/// </summary>
		[XmlIgnore]                                                    
		[Category("Reactions"), Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
		[CycadElement]
        [EditorAttribute(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get
			{ 		
				return reactions;
			}
		}

		
		/// <summary>
		/// Get and Set the reaction list for External Access
		/// </summary>
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			// Returns the field as it is, including when it is null.
			get
			{
                if (this.reactionExtList != null)
                    return this.reactionExtList;
                return null;
			}
			set
			{
                if (this.reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
			}
		}
		
		/// <summary>
		/// The change events use the name "Power", not the property name, so any listener keyed by
		/// name must match "Power".
		/// </summary>
		[Category("Vessel"), Description("TankReactor Mixer Power")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public PowerAndUnit MotorPower
		{
			get
			{ 
				return motorPower;
			}
			set
			{ 
				if(motorPower != value)
				{ 
                    this.RaisePropertyChangingEvent("Power", true);
					motorPower = value;
                    this.RaisePropertyChangedEvent("Power", true);
                }
			}
		}
	
		/// <summary>
		/// The setter raises its events with the true flag, as MotorPower, Temperature and Pressure
		/// do.
		/// </summary>
		[Category("Calculation"), Description("TankReactor Volume")]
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
                    this.RaisePropertyChangingEvent("Volume", true);
					volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }
			}
		}

        [Category("Vessel"), Description("TankReactor Temperature")]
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
				if(temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					RaisePropertyChangedEvent("Temperature", true);

				}
			}
		}
        [Category("Vessel"), Description("TankReactor Pressure")]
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
				if(pressure != value)
				{
					RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					RaisePropertyChangedEvent("Pressure", true);
                }
			}
		}

		/// <summary>
		/// The change events here are raised without the flag used by the Volume setter.
		/// </summary>
		[Category("Vessel")]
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
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
			}
		}

		
		[Category("Equipment"), ]
		[CycadElement]
		public eAgitatorType AgitationEquipment
		{
			get
			{
				return agitationEquipment;
			}
			set
			{
                if (agitationEquipment != value)
                { 
                    this.RaisePropertyChangingEvent("AgitationEquipment");
                    agitationEquipment = value;
                    this.RaisePropertyChangedEvent("AgitationEquipment");
                }
			}
		}

		/// <summary>
		/// The event name contains spaces. DrawShape applies the new value to the heat transfer
		/// connection points on its next run.
		/// </summary>
		[Category("Equipment")]
		[CycadElement]
		public eHeatTransferEquipment HeatTransferEquipment
		{ 
			get
			{ 
				return heatTransferEquipment;
			}
			set
			{ 
                if (heatTransferEquipment != value)
                { 
                    this.RaisePropertyChangingEvent("Heat Transfer Equipment");
                    heatTransferEquipment = value;
                    this.RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
			}
		}

		/// <summary>
		/// The ComponentsList setter passes its list into this object.
		/// </summary>
		[Category("HeatTransfer")]
		[CycadElement]
		public CompositionSelection HeatingFluid
		{ 
			get
			{ 
				return heatingFluid;
			}
			set
			{ 
				if(heatingFluid != value)
				{ 
                    this.RaisePropertyChangingEvent("HeatingFluid");
					heatingFluid = value;
                    this.RaisePropertyChangedEvent("HeatingFluid");
                }
			}
		}

		[Category("HeatTransfer")]
		[CycadElement]
		public CompositionSelection CoolingFluid
		{ 
			get
			{ 
				return coolingFluid;
			}
			set
			{ 
                if (coolingFluid != value)
                { 
                    this.RaisePropertyChangingEvent("CoolingFluid");
					coolingFluid = value;
                    this.RaisePropertyChangedEvent("CoolingFluid");
                }
			}
		}

		/// <summary>
		/// Stored in the archive and deep-copied in CloneInternals.
		/// </summary>
		[Category("HeatTransfer"), Description("Change in temperature between inlet and outlet of heat transfer equipment")]
		[CycadElement]
		public TemperatureAndUnit HeatTransferDeltaT
		{  
			get
			{
				return heatTransferDeltaT;
			}
			set
			{  
				if(heatTransferDeltaT !=value)
				{  
                    this.RaisePropertyChangingEvent("Heat Transfer DeltaT");
					heatTransferDeltaT = value;
                    this.RaisePropertyChangedEvent("Heat Transfer DeltaT");
				}
			}
		}

		/// <summary>
		/// Stored in the archive and written to the XML through a separate writer object.
		/// CloneInternals does not copy it.
		/// </summary>
		[Category("Vessel")]
		[CycadElement]
		public EvaporationRateAndUnit EvaporationRate {
			get
			{
				return evaporationRate;
			}
			set
			{
                if (evaporationRate != value)
                { 
                    this.RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    this.RaisePropertyChangedEvent("EvaporationRate");
                }
			}
		}

		/// <summary>
		/// Written to the spreadsheet as its value followed by its unit.
		/// </summary>
		[Category("HeatTransfer"), Description("Calculated heat transfer duty")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{ 
			get
			{  
				return heatTransferDuty;
			}
			set
			{  
                if (heatTransferDuty != value)
                { 
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
			}
		}

		/// <summary>
		/// Lid and Bottom choose the DrawShape branches. Neither setter calls Invalidate.
		/// </summary>
		[Category("Equipment"), ]
		[CycadElement]
		public eLid Lid
		{
			get
			{
				return lid;
			}
			set
			{ 
                if (lid != value)
                { 
                    this.RaisePropertyChangingEvent("Lid");
                    lid = value;
                    this.RaisePropertyChangedEvent("Lid");
                }
			}
		}

		[Category("Equipment"), ]
		[CycadElement]
		public eBottom Bottom
		{
			get
			{
				return bottom;
			}
			set
			{ 
                if (bottom != value)
                {
                    this.RaisePropertyChangingEvent("Bottom");
                    bottom = value;
                    this.RaisePropertyChangedEvent("Bottom");
                }
			}
		}

		/// <summary>
		/// Stored in the archive, deep-copied in CloneInternals and written to the XML with its
		/// unit.
		/// </summary>
		[Category("HeatTransfer"), Description("Overall heat transfer coefficient between vessel and heat transfer equipment")]
		[CycadElement]
		public HeatTransferAndUnit HeatTransferCoefficient
		{ 
			get
			{ 
				return heatTransferCoefficient;
			}
			set
			{  
                if (heatTransferCoefficient != value)
                { 
                    this.RaisePropertyChangingEvent("Heat Transfer Coefficient");
					heatTransferCoefficient = value;
                    this.RaisePropertyChangedEvent("Heat Transfer Coefficient");
                }
			}
		}
		
		
		/// <summary>
		/// Written to the XML as a percentage together with its unit.
		/// </summary>
		[Category("Vessel"), Description("Percentage of the total volume that is active")]
		public ValueAndPercentage VolumeUtilisation 
		{
			get
			{
				return volumeUtilisation;
			}
			set
			{
                if (volumeUtilisation != value)
                { 
                    this.RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    this.RaisePropertyChangedEvent("VolumeUtilisation");
				}
			}
		}

        /// <summary>
        /// Written to the XML as a percentage together with its unit. The change events use the
        /// name "Gearbox Efficiency".
        /// </summary>
        [Category("Vessel"), Description("Efficiency of the motorgearbox for stirring")]
		[CycadElement]
		public ValueAndPercentage GearboxEfficiency 
		{
			get
			{ 
				return gearboxEfficiency;
			}
			set
			{ 
                if (gearboxEfficiency != value)
                { 
                    this.RaisePropertyChangingEvent("Gearbox Efficiency");
                    gearboxEfficiency = value;
                    this.RaisePropertyChangedEvent("Gearbox Efficiency");
				}
			}
		}

		/// <summary>
		/// Shown as text in the spreadsheet row through the enum name.
		/// </summary>
		[Category("Vessel"), Description("Vessel materials of construction")]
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
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
			}
		}

		#endregion
		/// <summary>
		/// A plain field wrapper. It raises no events and is not stored in the archive.
		/// </summary>
		[Browsable(false)]
		public Reaction ReactionSingle
		{
			get
			{
				return reactionSingle;
			}
			set
			{
				reactionSingle = value;
			}
		}
		#endregion
		
		#region Properties For External Access

		/// <summary>
		/// Gets the NonUndoableProperty value.
		/// </summary>
		[Category("Custom Properties"), Description("Gets or sets the NonUndoableProperty's value.")]
        [InvalidateOnChanged(true)]
		public string UndoableProperty
		{
			// Raises its change events with the false flag, unlike the reactor settings, which
			// pass true.
			get
			{
				return undoableProperty;
			}
			set
			{
				if (undoableProperty != value)
				{
                    RaisePropertyChangingEvent("UndoableProperty", false);
					undoableProperty = value;
                    RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}

		#endregion
				
		#region Inherited properties
        /// <summary>
        /// The inherited members below are redeclared with new so they can carry this class's grid
        /// attributes. Each setter raises changing, sets the base value, redraws, then raises
        /// changed.
        /// </summary>
        [Category("Appearance"), Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [MergableProperty(false)]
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
                    RaisePropertyChangingEvent("Visible",false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible",false);
                }
            }
        }
        /// <summary>
        /// this.Style reads base.Style, so the comparison is against the current base value.
        /// </summary>
        [Category("Appearance"), Description("Style")]
        [CycadElement]
        public new Style Style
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
        /// Has only a getter and passes the base collection through.
        /// </summary>
        [Category("Appearance"), Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }
        /// <summary>
        /// Size is set to the default size by OnAddToDiagram when it is still in pixels.
        /// </summary>
        [Category("Appearance"), Description("Size")]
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
                    base.Invalidate();
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }
        [Category("Appearance"), Description("Opacity")]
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
        [Category("Appearance"), Description("Pinpoint")]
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
                    base.Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// The same collection that DrawShape and OnAddToDiagram add points to and remove them
        /// from.
        /// </summary>
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        [Category("Process Unit")]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }
		#endregion

        /// <summary>
        /// Stored in the archive.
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
                // The events are raised on every set, even when the value is unchanged.
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Neither this setter nor the DesignPoints setter raises change events.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return designPoints;
            }
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid.
        /// </summary>
        [Category("Process Unit"), Browsable(false)]

        public ArrayList ComponentsList
        {
            get
            {
                return componentsList;
            }
            set
            {    
                componentsList = value;
                // The new list reaches heatingFluid only. designpt keeps the list reference it was
                // given in OnAddToDiagram.
                if (heatingFluid != null)
                {
                    heatingFluid.ComponentList = value;
                }
            }
        }
        #region ISelectable Members
		/// <summary>
		/// The change events use the name "Selected".
		/// </summary>
		[Browsable(false)]
		public ArrayList SelectedList { 
			get
			{ 
                if (selectedList != null)
                    return selectedList;
                else
                    return null;
			}
			set
			{ 
                if (selectedList != value)
                {
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
			}
		}

		#endregion

        #region Control points and manipulation events

        /// <summary>
        /// Read-only in the grid. Drags go through MoveElementPointCallback, which updates
        /// pTagControlPointOffset before calling this setter.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit"), Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                if (pTagControlPointLocation != value)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    // The size-position events wrap the assignment, so the element is treated as
                    // moved when the tag moves.
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = value;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// The tag control point is created once and added on every build. Later builds reuse
        /// it.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base control points come first and the tag handle is appended after them.
            ControlPointCollection cpc = base.BuildControlPoints();

            // The handle is created only once, so the identity checks in the callbacks keep
            // matching the same instance.
            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom,
                    Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            cpc.Add(pTagControlPoint);
            return cpc;
        }

        /// <summary>
        /// Claims the callbacks only for the tag handle and leaves every other point to the base
        /// class.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// The tag handle's location is the stored field, not a position derived from the bounding
        /// rectangle.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {             
                return pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }


        /// <summary>
        /// Tells whether an ElementPoint on the element may be moved. All points
        /// of this element may be moved.
        /// </summary>
        /// <param name="elementPoint">ElementPoint moved.</param>
        /// <param name="offset">Offset by which to move the point.</param>
        /// <returns>Always true.</returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Returns true without adjusting the offset.
            return (true);
        }
        /// <summary>
        /// Only the tag handle is handled here, and the base class is not called for any other
        /// point. Example: a tag at (2, 3) with the centre at (1.5, 2), dragged by (0.25, -0.1),
        /// moves to (2.25, 2.9) and stores the offset (0.75, 0.9).
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                Point2D tempTagPoint = this.EquipmentTagControlPoint;
                tempTagPoint.Offset((Point2D)offset);
                pTagControlPointOffset.X = (tempTagPoint.X - this.BoundingRectangle.Center.X);
                pTagControlPointOffset.Y = (tempTagPoint.Y - this.BoundingRectangle.Center.Y);
                this.EquipmentTagControlPoint = tempTagPoint;
            }
        }
        #endregion

		#region Position and size changing


		/// <summary>
		/// Called when added to a document. Sets the outline weight, the default size,
		/// the connection points and the tag control point.
		/// </summary>
		/// <param name="document">Document to which this element was added.</param>
		protected override void OnAddToDiagram(Document document) 
		{ 
			// The base class runs first, so Style, Size and ConnectionPoints are available below.
			base.OnAddToDiagram (document);

			// The outline weight is reset to 0.75 point on every add.
			Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(3.0/4.0, MeasurementUnitType.Points));
			// The default size is 1.5 by 2.5 inches, which gives r = 0.75 inches in DrawShape, for a size
			// still in pixels (not sized yet); a pasted or re-added unit keeps the size it has.
			Size2D size = new Size2D(new Point2D(){X = new MeasurementUnit(1.5, MeasurementUnitType.Inches), Y = new MeasurementUnit(2.5, MeasurementUnitType.Inches)});
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = size;


            // A unit added again (its delete undone, or ungrouped) keeps the points it has; only a
            // unit without any gets new ones.
            if (ConnectionPoints.Count == 0)
            {
                // The main inlet sits 0.1 and 0.25 inches from the left-top anchor, and the outlet
                // -0.1 and 0.25 inches from the left-bottom anchor.
                Point2DExtended inLocation = new Point2DExtended(new Point2D()
                            {X = new MeasurementUnit(0.1, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches)});
                input1 = new ConnectionPoint(ConnectionPointType.Input,
					ElementPointPositionType.LeftTop, inLocation);
                input1.Name = "Main Inlet";
                ConnectionPoints.Add(input1);

				Point2DExtended outLocation = new Point2DExtended(new Point2D(){X = new MeasurementUnit(-0.1, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches)});
            
				output1 = new ConnectionPoint(ConnectionPointType.Output,
					ElementPointPositionType.LeftBottom, outLocation);
                output1.Name = "Main Outlet";
                ConnectionPoints.Add(output1);

                // The gas inlet uses the centre-top anchor with no offset.
                gasIn = new ConnectionPoint(ConnectionPointType.Input,
					ElementPointPositionType.CenterTop);
                gasIn.Name = "Gas In";
                ConnectionPoints.Add(gasIn);

                // The vent shares the left-bottom anchor with the outlet, with a -0.25 inch
                // horizontal offset.
                Point2DExtended gasOutLocation = new Point2DExtended(new Point2D() { X = new MeasurementUnit(-0.25, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches)});

                gasOut = new ConnectionPoint(ConnectionPointType.Output,
                    ElementPointPositionType.LeftBottom, gasOutLocation);
                gasOut.Name = "Vent";
                ConnectionPoints.Add(gasOut);

                // Both heat transfer points start at the left-middle anchor in their own
                // collection, not in ConnectionPoints. DrawShape offsets and attaches them when
                // Coils is selected.
                heatTransferPoints = new ConnectionPointCollection(this);
                heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input,
                    ElementPointPositionType.LeftMiddle);
                heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output,
                    ElementPointPositionType.LeftMiddle);
                heatTransferPtIn.Name = "Heat Transfer Inlet";
                heatTransferPtOut.Name = "Heat Transfer Outlet";
                heatTransferPoints.Add(heatTransferPtIn);
                heatTransferPoints.Add(heatTransferPtOut);
                // The design point goes into both designPoints and ConnectionPoints, and shares
                // the componentsList reference.
                designpt= new DesignPoint(ConnectionPointType.Input,
                       ElementPointPositionType.CenterBottom);
                designpt.ComponentsList = componentsList;
                designpt.Name = "Design Point";
                designPoints = new ConnectionPointCollection(this);
                designPoints.Add(designpt);
                ConnectionPoints.Add(designpt);
            }
            Point2D tagControlPosition;

            // Runs on every add, so the tag position is reset even when the existing connection
            // points are kept.
            tagControlPosition = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
            pTagControlPointLocation.X = BoundingRectangle.Left + tagControlPosition.X;
            pTagControlPointLocation.Y = BoundingRectangle.Bottom + tagControlPosition.Y;
            // Example: at the default 1.5 by 2.5 inches, the tag is 0.5 inches right of the left
            // edge and 0.5 inches past the bottom edge. That gives an offset of (-0.25, 1.75) from
            // the centre.
            pTagControlPointOffset.X = (pTagControlPointLocation.X - BoundingRectangle.Center.X);
            pTagControlPointOffset.Y = (pTagControlPointLocation.Y - BoundingRectangle.Center.Y);
             PositionConnectionPoints();
		}

		/// <summary>
		/// Called when the position or size changed. Keeps the tag control point
		/// at its offset from the centre of the element.
		/// </summary>
		/// <param name="e"></param>
		protected override void 
			OnSizePositionChanged(EventArgs e)
		{
			// The base class handles the size and position change first, so BoundingRectangle
			// below holds the new geometry.
			base.OnSizePositionChanged (e);
            // The tag is placed by re-adding the stored offset to the new centre. The offset is
            // set when the element is added and when the tag is dragged in MoveElementPointCallback.
            Point2D tempPoint = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            // Example: with the offset (-0.25, 1.75) and a new centre of (3, 4), the tag moves to
            // (2.75, 5.75).
            tempPoint.X = tempPoint.X + pTagControlPointOffset.X;
            tempPoint.Y = tempPoint.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = tempPoint; 
		}

		/// <summary>
		/// Positions the connection points.
		/// </summary>
		private void		PositionConnectionPoints ()
		{
		}
		#endregion

        #region XML Save
        /// <summary>
        /// Builds a ParameterList element through node.OwnerDocument and appends it to node only
        /// after all children are added.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {            
            XmlElement root = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml Cycadxml = new CycadXml();
			// "Model" and "Type" both take the reactor model name.
			Cycadxml.AppendXmlNode(root, "Model", reactorModel.ToString());
            Cycadxml.AppendXmlNode(root, "EquipmentTag", equipmentTag);
            Cycadxml.AppendXmlNode(root, "Type", reactorModel.ToString());
            // Volume is written together with its liquid volume.
            Cycadxml.AppendXmlParameterUtilNode(root, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            Cycadxml.AppendXmlParameterNode(root, "Temperature", Temperature.Temperature, Temperature.Unit);
            Cycadxml.AppendXmlParameterNode(root, "Pressure", Pressure.Pressure, Pressure.Unit);
            Cycadxml.AppendXmlParameterNode(root, "Volume Utilisation", VolumeUtilisation.Percentage, VolumeUtilisation.Unit);

            Cycadxml.AppendXmlParameterNode(root, "Motor Power", MotorPower.Power, MotorPower.Unit);            
            Cycadxml.AppendXmlParameterNode(root, "Gearbox Efficiency", GearboxEfficiency.Percentage, GearboxEfficiency.Unit);
            // Enum and fluid entries are written as text with an empty unit.
            Cycadxml.AppendXmlParameterNode(root, "Energy Balance", energyBalance.ToString(), "");
			Cycadxml.AppendXmlParameterNode(root, "Heat Transfer Equipment", heatTransferEquipment.ToString(), "");
			Cycadxml.AppendXmlParameterNode(root, "Heat Transfer Coefficient", heatTransferCoefficient.HeatTransferCoefficient, heatTransferCoefficient.Unit);
			Cycadxml.AppendXmlParameterNode(root, "Heating Fluid", heatingFluid.Component, "");
			Cycadxml.AppendXmlParameterNode(root, "Cooling Fluid", coolingFluid.Component, "");
			// A new EvaporationRateAndUnit acts only as the writer. The stored evaporationRate is
			// passed in as the data.
			EvaporationRateAndUnit evaporationWriter = new EvaporationRateAndUnit();
			evaporationWriter.XmlWriteEvaporation(evaporationRate, root);
			// The reactions are written under the same ParameterList.
			reactionExtList.XmlWriteReactions(root);
			node.AppendChild(root);
        }

        /// <summary>
        /// Fills one row from column col+1 to col+11 and leaves col+2 empty. The order is type,
        /// temperature, pressure, inlet volume, design volume, material, mass in, mass out, their
        /// difference and duty. The row is returned unchanged.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int column = col;
            int rows = row;
            column++;
            // An empty type is replaced permanently by the processType field, which the
            // ProcessType getter refreshes.
            if (equipmentType == "")
                equipmentType = processType;
            shv.Cells[rows, column].Text = equipmentType;
            column++;
            column++;
            shv.Cells[rows, column].Text = Temperature.Temperature + ", " + Temperature.Unit;
            column++;
            shv.Cells[rows, column].Text = Pressure.Pressure + ", " + Pressure.Unit;
            column++;
            shv.Cells[rows, column].Text = VolumeToUnit();
            column++;
            shv.Cells[rows, column].Text = VolumeDesignToUnit();
            column++;
            shv.Cells[rows, column].Text = MaterialsOfConstruction.ToString();
            double m1 = 0;
            
            double m2 = 0;

            // The three mass cells show four decimal places.
            NumberCellType nct1 = new NumberCellType();
            nct1.DecimalPlaces = 4;

            column++;
            // MassToUnit is called twice, once for m1 and once for the cell. Each call builds a
            // new calculator.
            m1 = MassToUnit();
            shv.Cells[rows, column].Value = MassToUnit();
            shv.Cells[rows, column].CellType = nct1;
            column++;
            m2 = MassFromUnit();
            shv.Cells[rows, column].Value = m2;
            shv.Cells[rows, column].CellType = nct1;
            column++;
            // Example: 10 in and 12 out give a difference of 2.
            shv.Cells[rows, column].Value = m2-m1;
            shv.Cells[rows, column].CellType = nct1;
            column++;
            shv.Cells[rows, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            
            return rows;
        }

        /// <summary>
        /// Each helper builds a fresh MassAndEnergyFlowsProcessUnit, so no state carries over
        /// between calls.
        /// </summary>
        private double MassToUnit() 
        {
            MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
            return mef.MassToUnit((Custom2DElement)this);
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
            return mef.MassFromUnit(this);
        }


        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit MEF = new MassAndEnergyFlowsProcessUnit();
            int d = 2;
            // With d = 2 the format is "{0:f2}". Example: 3.14159 becomes "3.14", followed by ", "
            // and the stream volume unit.
            string sn = "{0:f" + d.ToString() + "}";

            double vol = MEF.VolumeToUnit(this);
            string sU = MEF.ProcessStreamVolumeUnits();
            return String.Format(sn, vol) + ", " + sU;
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit MEF = new MassAndEnergyFlowsProcessUnit();
            int d = 2;
            string sn = "{0:f" + d.ToString() + "}";

            double vol = MEF.VolumeDesignToUnit(this);
            string sU = MEF.ProcessStreamVolumeUnits();
            return String.Format(sn, vol) + ", " + sU;
        }
        #endregion

        #region Process Design Criteria Sheet
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            return (0);
        }
        #endregion


        /// <summary>
        /// Returns false, so the element's text cannot be edited directly. The tag changes only
        /// through EquipmentTag.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

	}
}

/*
 * Models a thermocompressor as a process-unit element on a CycadDOM diagram. It stores process
 * data such as temperature, pressure, entrainment ratio, energy balance and reactions, and draws a
 * body shape for a horizontal or vertical orientation. It also carries three gas connection
 * points, a design point and a movable equipment-tag label. Most setters wrap a field change in
 * property-changing and property-changed events and request a redraw. OnAddToDiagram,
 * OnSizePositionChanged, the element-point callbacks and deserialization share the tag position,
 * kept as an offset from the bounding rectangle's centre plus the absolute location derived from
 * it. Reporting methods write the unit into spreadsheet sheets and an XML node, and the archive
 * methods must read fields in the exact order they are written.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using System.Collections;
using IxdaLio.Serialization;
using AxAcroPDFLib;
using System.Xml;
using IxdaLio;
using IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
    /// <summary>
    /// Serializable goes with the archive constructor and the SerializeObjectInfo and
    /// DeserializeObjectInfo overrides in the serialization region. On properties below,
    /// Browsable(false) hides a member from the property grid, while Category and Description group
    /// and label the ones shown.
    /// </summary>
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    [Description("Thermocompressor")]
    [CustomElementTypeAttribute("Thermocompressor", "Alex Doe", "Old Library")]
    [Serializable]
    public class Thermocompressor : Custom2DElement, DorvoTec.IProcessUnit, DorvoTec.IReactor, DorvoTec.IDesignPointContainer, DorvoTec.IProcessUnitResults, IProcessUnitResultsExtended
    {
        /// <summary>
        /// Hides the base Text with new so the property can carry its own attributes while the
        /// value is still stored in the base. The setter follows the pattern most properties below
        /// repeat: compare, raise the changing event, assign, invalidate, raise the changed event.
        /// The boolean second argument to the event helpers varies from property to property.
        /// </summary>
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [CycadElement, Category("Appearance"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        public new string Text
        {
            get { return base.Text; }
            set
            {
                // An equal value skips the whole block, so setting the text to itself raises no
                // events and requests no redraw.
                if (base.Text != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Text", false);

                    // change value
                    base.Text = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// The value lives only in drawAsBlock. CloneInternals copies it, but SerializeObjectInfo
        /// does not write it, so after a save and reload it takes the field's initial value of
        /// false.
        /// </summary>
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement, Category("Appearance")]
        public bool DrawAsBlock
        {
            get { return drawAsBlock; }
            set
            {
                if (drawAsBlock != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("DrawAsBlock");

                    // change value
                    drawAsBlock = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Same guarded pattern as Text: an unchanged value raises no events and causes no redraw.
        /// </summary>
        [Description("Visibility")]
        [CycadElement, Category("Appearance"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (base.Visible != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Visible", false);

                    // change value
                    base.Visible = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// The guard reads Style through this property, which returns base.Style, so it compares
        /// against the same object the setter replaces. The events here pass true as the flag.
        /// </summary>
        [Description("Style")]
        [CycadElement, Category("Appearance")]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                if (Style != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Style", true);

                    // change value
                    base.Style = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Re-declared read-only so it shows with these attributes; callers change layers through
        /// the returned collection, not by assignment.
        /// </summary>
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement, Category("Appearance")]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }

        /// <summary>
        /// Setting Size here raises change events. OnSizePositionChanged writes base.Size directly
        /// when it swaps a pixel-based size for the default, so that swap raises none of these
        /// property events.
        /// </summary>
        [Description("Size")]
        [CycadElement, Category("Appearance")]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                if (base.Size != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Size", false);

                    // change value
                    base.Size = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// Same guarded pattern as Size; the value itself is stored in the base element.
        /// </summary>
        [Description("Opacity")]
        [CycadElement, Category("Appearance")]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if (base.Opacity != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Opacity", false);

                    // change value
                    base.Opacity = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// The events are raised under the name "Pinpoint", so a handler that filters by name must
        /// use that spelling rather than the property name.
        /// </summary>
        [Description("Pinpoint")]
        [CycadElement, Category("Appearance")]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Pinpoint", false);

                    // change value
                    base.PinPoint = value;

                    // update
                    this.Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// The getter has side effects. Whenever the stored equipment type is None it is switched
        /// to Coils, and every read calls Invalidate, so code that only reads this property still
        /// requests a redraw. The setter raises events but does not invalidate.
        /// </summary>
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        [CycadElement, Category("EnergyBalance")]
        public HeatTransfer HeatTransfer
        {
            get
            {
                if (heatTransfer.HeatTransferEquipment == eHeatTransferEquipment.None)
                    heatTransfer.HeatTransferEquipment = eHeatTransferEquipment.Coils;
                Invalidate();
                return heatTransfer;
            }
            set
            {

                // Assigning replaces the stored object outright. CloneInternals relies on this
                // setter to give a copy its own cloned HeatTransfer.
                if (heatTransfer != (HeatTransfer)value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("HeatTransfer");

                    // change value
                    heatTransfer = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        /// <summary>
        /// Held as one EnergyLoss object that CloneInternals clones and SerializeObjectInfo writes
        /// with WriteObject. XmlProcessUnit passes it to a fresh EnergyLoss helper for output.
        /// </summary>
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        [CycadElement, Category("EnergyBalance")]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
            set
            {
                if (heatloss != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("HeatLoss");

                    // change value
                    heatloss = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// No events fire here. OnAddToDiagram hands this list object to designpt.ComponentsList,
        /// so assigning a new list after the element has been added leaves the design point holding
        /// the earlier list.
        /// </summary>
        [Category("Process Unit"), Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set { componentsList = value; }
        }

        /// <summary>
        /// Both branches of the getter return selectedList, so it yields the field as it is, null
        /// included. The events use the name "Selected", not the property name.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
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
                    // raise the property changing event
                    RaisePropertyChangingEvent("Selected", true);

                    // change value
                    selectedList = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        /// <summary>
        /// Written last in the archive and read back only when the stored archive version is above
        /// 1.0.0.7. Older files leave it at its initial value of true.
        /// </summary>
        [CycadElement, Category("Calculation"), Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value) // value is of Type (bool)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Active");

                    // change value
                    active = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Starts at -1 and raises no events when changed. ReadOnly affects only the property grid,
        /// so code can still assign it.
        /// </summary>
        [CycadElement, ReadOnly(true), Category("Process Unit"), Description("The ProcessUnitID value, which is set automatically")]
        public int ProcessUnitID
        {
            get { return processUnitID; }
            set
            {
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// The getter rebuilds the value from ToString on every read, taking the second
        /// dot-separated part. With the default type name in the DorvoTec namespace,
        /// this gives "Thermocompressor", and any value set earlier is overwritten.
        /// </summary>
        [CycadElement, Category("Process Unit"), Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                string s = this.ToString();
                // The two-element array is replaced at once by the result of Split, so its
                // contents never matter. Index 1 needs at least one dot in ToString; for a name
                // such as A.B.C it picks the middle part B.
                string[] Separator = new string[] { "", "" };
                Separator = s.Split('.');
                processType = Separator[1];
                return this.processType;
            }
            // A value set here lasts only until the next read, which recomputes processType from
            // ToString. EquipmentList, ProcessDesignCriteria, XmlProcessUnit and
            // SerializeObjectInfo read the field directly, so they see whatever was last stored.
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        }

        /// <summary>
        /// Changing the tag requests a redraw but raises no property events. DrawText draws nothing
        /// when the tag is an empty string or a single space.
        /// </summary>
        [CycadElement, Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor)), Category("Process Unit"), Description("The equipment number or tag.")]
        public string EquipmentTag
        {
            get
            {
                return this.equipmentTag;
            }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Changing it invalidates the element and raises no property events. It is written to the
        /// archive and copied when the element is cloned.
        /// </summary>
        [CycadElement, Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor)), Category("Process Unit"), Description("A description of the equipment.")]
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescription;
            }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// EquipmentList and ProcessDesignCriteria overwrite an empty value with the processType
        /// field. After either report runs, this property stays empty only if processType was empty
        /// too.
        /// </summary>
        [CycadElement, Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor)), Category("Process Unit"), Description("The type, model or additional name of the equipment.")]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Not marked CycadElement and raises no events. It starts as Extent, is archived as a
        /// number and is copied by CloneInternals.
        /// </summary>
        [Category("Reactions"), Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set
            {
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Setting the location does not change pTagControlPointOffset, and OnSizePositionChanged
        /// recomputes the location as centre plus offset. A location set here alone is therefore
        /// lost on the next size or position change, which is why MoveElementPointCallback updates
        /// the offset before assigning.
        /// </summary>
        [Category("Process Unit"), Description("Position of the TagControlPoint"), ReadOnly(true)]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }

            set
            {
                Point2D P2D = value;
                if (pTagControlPointLocation != P2D)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("pTagControlPoint");
                    // The size-position events nest inside the property events. Listeners see
                    // property-changing, size-position-changing, size-position-changed, then
                    // property-changed.
                    RaiseSizePositionChangingEvent();
                    // change value
                    pTagControlPointLocation = P2D;
                    // raise the property changed event
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// The tag control point is created once and added to the collection the base class builds.
        /// Later rebuilds add the same point to the new collection, because the field is already set.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // Make sure the BaseClass Control Points are Built as we add on to  the collections
            // returned by BaseClasses BuildControlPoints() Call
            ControlPointCollection controlPointCollection = base.BuildControlPoints();

            // Add an ElementControlPoint to the displayed CP Collection
            if (pTagControlPoint == null)
            {
                // Create a new Element Control Point here specifing the type and location from the centre
                // - 0.5, 0.5 is at the top right outside of the element.
                // - 0.5, -0.5 is at the bottom left, outside of the element.
                // - 0, 0 is at the center.          
                // - 0 5, 1 is at the right center 
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPointCollection.Add(pTagControlPoint);
            return controlPointCollection;
        }

        /// <summary>
        /// Claiming the tag control point here routes its location and move requests to the
        /// callbacks below. Every other element point is left to the base class.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            //Return true if we are expecting to handle this elementPoint
            if (elementPoint == pTagControlPoint) return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Returns the stored tag location rather than one worked out from the bounding rectangle.
        /// The handle therefore sits where RotateTag centres the tag text, since both read
        /// EquipmentTagControlPoint.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D point2D = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);
            if (elementPoint == pTagControlPoint)
                return EquipmentTagControlPoint;
            else
                return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Accepts every requested move for every element point, never adjusts the offset and does
        /// not call the base implementation.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag point is handled, and moves of other element points are not passed to the
        /// base here. Example: centre (1.0, 2.0), tag at (1.0, 3.125) and a drag of (0.2, -0.1)
        /// give location (1.2, 3.025) and a stored offset of (0.2, 1.025). Later resizes then keep
        /// the tag at that spot relative to the centre.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                Point2D location = EquipmentTagControlPoint;
                location.Offset(offset);
                pTagControlPointOffset.X = location.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = location.Y - BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = location; // Sets the pTag back and forces the refresh of the line etc
            }

        }

        /// <summary>
        /// Runs when the element joins a document. Connection points are added only when the
        /// collection is empty, so an element that already has its points does not get duplicates.
        /// The order added is motive gas in, suction gas in, gas out, then the design point.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The design point receives the same list object that ComponentsList exposes, so later
            // changes to that list's contents show through both.
            designpt.ComponentsList = componentsList;
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(gasMotiveIn);
                ConnectionPoints.Add(gasIn);
                ConnectionPoints.Add(gasOut);
                ConnectionPoints.Add(designpt);
            }
            // Places a tag not yet placed 0.75 of the height below the centre; a placed tag (a
            // copy, an element added again) keeps its offset. For a height of 1.5 m, the tag sits
            // 1.125 m from the centre.
            Point2D pTagCenter = BoundingRectangle.Center;
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = (BoundingRectangle.Height / 2 * 1.5);
            pTagCenter.Offset(pTagControlPointOffset);
            pTagControlPointLocation = pTagCenter;

            // Offsets are computed from the bounding rectangle at this moment. Nothing else in
            // this class calls PositionConnectionPoints, so later resizes or orientation changes
            // leave the connection-point offsets as set here.
            PositionConnectionPoints();
        }

        /// <summary>
        /// The base handler runs first, then any pixel-based size is swapped, and only then is the
        /// tag location rebuilt from the current centre plus the stored offset. Example: with the
        /// default 1.5 inch height, OnAddToDiagram gives an offset of (0, 1.125) in; a centre at
        /// (2.0, 3.0) in puts the tag at (2.0, 4.125).
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced with a fixed 0.35 by 1.5 inches. Setting the base size
            // directly avoids this class's Size setter and its change events.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(.35, MeasurementUnitType.Inches), new MeasurementUnit(1.5, MeasurementUnitType.Inches));
            Point2D pTagCenter = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            pTagCenter.X += pTagControlPointOffset.X;
            pTagCenter.Y += pTagControlPointOffset.Y;
            pTagControlPointLocation = pTagCenter;
        }

        /// <summary>
        /// Re-declared read-only with these attributes. The points themselves are added in
        /// OnAddToDiagram and, for the vertical layout, in PositionConnectionPoints.
        /// </summary>
        [Category("Process Unit"), CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
        }

        /// <summary>
        /// Unlike the other setters there is no equality guard, so assigning the same number still
        /// raises both events. There is no range check either, so zero or negative counts are
        /// stored and reported as given.
        /// </summary>
        [CycadElement, Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Swapping the design point here raises no events. It also leaves ConnectionPoints and
        /// DesignPoints holding the instance they were given earlier.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }

            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// Created by the public constructor holding designpt. The archive constructor does not run
        /// that code, so on a deserialized element this field starts out null.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get => designPoints;
            set
            {
                if (designPoints != value)
                    designPoints = value;
            }
        }

        /// <summary>
        /// Starts as Design, raises no events, and is archived as a number and copied on clone.
        /// </summary>
        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set { if (designMode != value) designMode = value; }
        }

        /// <summary>
        /// The event helpers receive "EntraimentRatio" as the name, so listeners matching by name
        /// must use that spelling. The initial ratio is 1.
        /// </summary>
        [CycadElement, Category("Calculation"), Description("Sets the ratio of motive steam to suction steam.")]
        public double EntrainmentRatio
        {
            get => entrainmentRatio;

            set
            {
                if (entrainmentRatio != value)
                {
                    RaisePropertyChangingEvent("EntraimentRatio", true);
                    entrainmentRatio = value;
                    RaisePropertyChangedEvent("EntraimentRatio", true);
                }
            }
        }

        /// <summary>
        /// Read-only, and always returns the reactions field, which nothing in this class reassigns
        /// after its initial "Reactions". The grid shows that word, and the Editor attribute
        /// supplies the editing UI.
        /// </summary>
        [Description("Reactions Property Editor"), Category("Calculation"), CycadElement, Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor)), Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
        public string Reactions
        {
            get { return reactions; }
        }

        /// <summary>
        /// Both getter branches return reactionExtList, null included. ProcessDesignCriteria and
        /// XmlProcessUnit write this list out, and the archive stores it.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                    return reactionExtList;
                else
                    return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("ReactionList", true);

                    // change value
                    reactionExtList = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// Chooses the branch in DrawShape and PositionConnectionPoints. Values other than
        /// Horizontal and Vertical draw no body and leave the connection points untouched. A change
        /// redraws but does not reposition connection points, which only happens from
        /// OnAddToDiagram. The events use "Vessel Orientation" with a space.
        /// </summary>
        [CycadElement, Category("Equipment"), Description("Set the orientation of the equipment.")]
        public eVesselOrientation VesselOrientation
        {
            get { return vesselOrientation; }
            set
            {
                if (vesselOrientation != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Vessel Orientation");

                    // change value
                    vesselOrientation = value;

                    // update
                    Invalidate();

                    // raise the property changed event
                    RaisePropertyChangedEvent("Vessel Orientation");
                }
            }
        }

        /// <summary>
        /// The reports write it with ToString, so the sheet shows the enum member name, such as
        /// MildSteel for the initial value.
        /// </summary>
        [CycadElement, Description("Vessel materials of construction"), Category("Vessel"), Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
            set
            {
                if (materialsOfConstruction != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);

                    // change value
                    materialsOfConstruction = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// The getter returns the stored object itself, so callers that edit its members change
        /// this unit's temperature without going through the setter and its events. The reports
        /// read its Temperature and Unit members as text.
        /// </summary>
        [Category("Operating Conditions"), CycadElement, Hookable(true), Recordable(true), InvalidateOnChanged(true), Description("Thermocompressor Temperature")]
        public TemperatureAndUnit Temperature
        {
            get { return temperature; }
            set
            {
                if (temperature != value) // value is of Type (TemperatureAndUnit)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Temperature", true);

                    // change value
                    temperature = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// Behaves like Temperature when it comes to shared objects. CloneInternals clones it, so a
        /// copied unit gets its own PressureAndUnit.
        /// </summary>
        [Category("Operating Conditions"), CycadElement, Hookable(true), Recordable(true), InvalidateOnChanged(true), Description("Thermocompressor Pressure")]
        public PressureAndUnit Pressure
        {
            get { return pressure; }
            set
            {
                if (pressure != value) // value is of Type (PressureAndUnit)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("Pressure", true);

                    // change value
                    pressure = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Starts as Isothermal. XmlProcessUnit writes it into both the ParameterList and the
        /// EnergyBalanceList.
        /// </summary>
        [Category("EnergyBalance"), CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
            set
            {
                if (energyBalance != value)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("EnergyBalance");

                    // change value
                    energyBalance = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// EquipmentList prints its EnergyRate and Unit, separated by a space, in the last column.
        /// XmlProcessUnit writes them as the Heat Duty parameter.
        /// </summary>
        [Category("EnergyBalance"), CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
            set
            {
                if (heatTransferDuty != value) // value is of Type (EnergyRateAndUnit)
                {
                    // raise the property changing event
                    RaisePropertyChangingEvent("HeatTransferDuty");

                    // change value
                    heatTransferDuty = value;

                    // raise the property changed event
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Neither archived nor cloned, so the value does not survive a save or a copy.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get { return reactionSingle; }
            set
            {
                reactionSingle = value;
            }
        }

        /// <summary>
        /// Builds the body from the bounding rectangle for the current orientation and passes each
        /// piece to Rendering for filling and outlining. An orientation other than Horizontal or
        /// Vertical draws nothing.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            if (vesselOrientation == eVesselOrientation.Horizontal)
            {
                MeasurementUnit widthSeq;
                widthSeq = base.BoundingRectangle.Right - base.BoundingRectangle.Left;

                Point2D topLeftSeq;
                topLeftSeq = new Point2D();
                topLeftSeq.Y = base.BoundingRectangle.Top;
                // Horizontal layout works in sixths of the width. For a 1.2 m wide element the
                // inner corners sit at left+0.2 and right-0.2.
                topLeftSeq.X = base.BoundingRectangle.Left + widthSeq / 6;

                Point2D topRightSeq;
                topRightSeq = new Point2D();
                topRightSeq.Y = base.BoundingRectangle.Top;
                topRightSeq.X = base.BoundingRectangle.Right - widthSeq / 6;

                Point2D BottomLeftSeq;
                BottomLeftSeq = new Point2D();
                BottomLeftSeq.Y = base.BoundingRectangle.Bottom;
                BottomLeftSeq.X = base.BoundingRectangle.Left + widthSeq / 6;

                Point2D BottomRightSeq;
                BottomRightSeq = new Point2D();
                BottomRightSeq.Y = base.BoundingRectangle.Bottom;
                BottomRightSeq.X = base.BoundingRectangle.Right - widthSeq / 6;

                //Nozzle LHS
                Rectangle2D nozzleLHS = new Rectangle2D(topLeftSeq.X - widthSeq / 6, topLeftSeq.Y, widthSeq / 6, BottomLeftSeq.Y - topLeftSeq.Y);

                //Nozzle RHS
                Rectangle2D nozzleRHS = new Rectangle2D(topRightSeq.X, topRightSeq.Y, widthSeq / 6, BottomLeftSeq.Y - topLeftSeq.Y);

                //The body outline.
                Point2D tempPointSeqPoly;
                tempPointSeqPoly = new Point2D();
                tempPointSeqPoly.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                tempPointSeqPoly.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                // The top line starts a twelfth of the width left of the inner left corner, at
                // left+0.1 for 1.2 m. The bottom line ends at the inner corner, left+0.2.
                tempPointSeqPoly.X = topLeftSeq.X - widthSeq / 12;
                tempPointSeqPoly.Y = topLeftSeq.Y;

                Polyspline tempSeqPoly = new Polyspline();
                Line bezierlineTop = new Line(tempPointSeqPoly, topRightSeq);
                Arc bezierRHS = new Arc(nozzleRHS, 270, 180);
                Line bezierlineBtm = new Line(BottomRightSeq, BottomLeftSeq);
                Arc bezierLHS = new Arc(nozzleLHS, 90, 180);
                Line leftLine = new Line(topLeftSeq, BottomLeftSeq);
                Line rightLine = new Line(BottomRightSeq, topRightSeq);

                // Segments are appended in outline order: top line, arc in the right rectangle
                // from 270 degrees sweeping 180, bottom line, then arc in the left rectangle from
                // 90 degrees sweeping 180. After that the figure is closed.
                tempSeqPoly.AddToTail(bezierlineTop);
                tempSeqPoly.AddToTail(bezierRHS);
                tempSeqPoly.AddToTail(bezierlineBtm);
                tempSeqPoly.AddToTail(bezierLHS);
                tempSeqPoly.CloseFigure(engine);

                // now render the line
                Rendering.FillGeometryPrimitive(engine, tempSeqPoly);
                Rendering.DrawGeometryPrimitive(engine, tempSeqPoly);
                // The two vertical lines at the inner corners are drawn after the fill, so they
                // stay visible over it.
                Rendering.DrawLine(engine, topLeftSeq, BottomLeftSeq);
                Rendering.DrawLine(engine, BottomRightSeq, topRightSeq);
            }
            else if (vesselOrientation == eVesselOrientation.Vertical)
            {
                // Vertical layout uses Dn3, a third of the width. With the default 0.35 by 1.5
                // inch size: Dn3 ≈ 0.117, Dn3/2 ≈ 0.058, Dn3/1.5 ≈ 0.078, height/6 = 0.25 and
                // height/2.5 = 0.6.
                MeasurementUnit Dn3 = new MeasurementUnit();
                Dn3 = base.BoundingRectangle.Width / 3;
                MeasurementUnit columnWidth = new MeasurementUnit();
                columnWidth = base.BoundingRectangle.Width;
                MeasurementUnit columnHeight = new MeasurementUnit();
                columnHeight = base.BoundingRectangle.Height;

                // Corners of the Bounding Rectangle
                Point2D tlSep;
                tlSep = new Point2D();
                tlSep.Y = base.BoundingRectangle.Top;
                tlSep.X = base.BoundingRectangle.Left;

                Point2D trSep;
                trSep = new Point2D();
                trSep.Y = base.BoundingRectangle.Top;
                trSep.X = base.BoundingRectangle.Right;

                Point2D blSep;
                blSep = new Point2D();
                blSep.Y = base.BoundingRectangle.Bottom;
                blSep.X = base.BoundingRectangle.Left;

                Point2D brSep;
                brSep = new Point2D();
                brSep.Y = base.BoundingRectangle.Bottom;
                brSep.X = base.BoundingRectangle.Right;

                //Temporary point.
                Point2D temp1Sep;
                temp1Sep = new Point2D();
                temp1Sep.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                temp1Sep.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);

                //Temporary point.
                Point2D temp2Sep;
                temp2Sep = new Point2D();
                temp2Sep.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                temp2Sep.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);

                //Temporary Rectangle.
                Rectangle2D myCircle = new Rectangle2D(tlSep.X + Dn3, tlSep.Y, Dn3, Dn3 / 2);

                //Temporary Rectangle.
                Rectangle2D mySeperator = new Rectangle2D(tlSep.X, tlSep.Y + Dn3 / 2, columnWidth, columnHeight / 6);

                //Temporary Rectangle.
                Rectangle2D mydemisterNozzle = new Rectangle2D(tlSep.X, brSep.Y - Dn3 / 2, columnWidth, Dn3 / 2);

                //Temporary Rectangle.
                Rectangle2D mydemisterNozzle2 = new Rectangle2D(trSep.X, trSep.Y + Dn3, (Dn3 / 2), columnHeight / 6 - Dn3);

                Rendering.FillGeometryPrimitive(engine, myCircle);
                Rendering.DrawGeometryPrimitive(engine, myCircle);

                Rendering.FillGeometryPrimitive(engine, mySeperator);
                Rendering.DrawGeometryPrimitive(engine, mySeperator);

                Rendering.FillGeometryPrimitive(engine, mydemisterNozzle);
                Rendering.DrawGeometryPrimitive(engine, mydemisterNozzle);

                Rendering.FillGeometryPrimitive(engine, mydemisterNozzle2);
                Rendering.DrawGeometryPrimitive(engine, mydemisterNozzle2);

                // A line along the top edge from left+0.078 to right-0.078.
                temp1Sep.X = tlSep.X + Dn3 / 1.5;
                temp1Sep.Y = trSep.Y;

                temp2Sep.X = trSep.X - Dn3 / 1.5;
                temp2Sep.Y = trSep.Y;

                Line upperLine = new Line(temp1Sep, temp2Sep);
                Rendering.DrawGeometryPrimitive(engine, upperLine);

                temp1Sep.X = trSep.X + Dn3 / 2;
                temp1Sep.Y = trSep.Y + Dn3 / 1.5;

                temp2Sep.X = trSep.X + Dn3 / 2;
                temp2Sep.Y = trSep.Y + columnHeight / 6 + Dn3 - Dn3 / 1.5;

                Line upperRight = new Line(temp1Sep, temp2Sep);
                Rendering.DrawGeometryPrimitive(engine, upperRight);

                // The body polygon runs from the right edge at top+0.308 (height/6 + Dn3/2) in to
                // right-0.078 at top+0.6, then down to right-0.023 at bottom-0.058. It continues
                // from left+0.023 at bottom-0.058 up to left+0.078 at top+0.6, out to the left
                // edge at top+0.308, and straight across to the right edge.
                Polyspline tempSep = new Polyspline();

                temp1Sep.X = trSep.X;
                temp1Sep.Y = trSep.Y + columnHeight / 6 + Dn3 / 2;

                temp2Sep.X = trSep.X - Dn3 / 1.5;
                temp2Sep.Y = trSep.Y + columnHeight / 2.5;

                Line bezierV1 = new Line(temp1Sep, temp2Sep);

                temp1Sep.X = trSep.X - Dn3 / 1.5;
                temp1Sep.Y = trSep.Y + columnHeight / 2.5;

                temp2Sep.X = trSep.X - Dn3 / 5;
                temp2Sep.Y = brSep.Y - Dn3 / 2;

                Line bezierV2 = new Line(temp1Sep, temp2Sep);

                temp1Sep.X = blSep.X + Dn3 / 5;
                temp1Sep.Y = blSep.Y - Dn3 / 2;

                temp2Sep.X = tlSep.X + Dn3 / 1.5;
                temp2Sep.Y = tlSep.Y + columnHeight / 2.5;

                Line bezierV3 = new Line(temp1Sep, temp2Sep);

                temp1Sep.X = tlSep.X + Dn3 / 1.5;
                temp1Sep.Y = tlSep.Y + columnHeight / 2.5;

                temp2Sep.X = tlSep.X;
                temp2Sep.Y = tlSep.Y + columnHeight / 6 + Dn3 / 2;

                Line bezierV4 = new Line(temp1Sep, temp2Sep);

                temp1Sep.X = tlSep.X;
                temp1Sep.Y = tlSep.Y + columnHeight / 6 + Dn3 / 2;

                temp2Sep.X = trSep.X;
                temp2Sep.Y = tlSep.Y + columnHeight / 6 + Dn3 / 2;

                Line bezierV5 = new Line(temp1Sep, temp2Sep);

                tempSep.AddToTail(bezierV1);
                tempSep.AddToTail(bezierV2);
                tempSep.AddToTail(bezierV3);
                tempSep.AddToTail(bezierV4);
                tempSep.AddToTail(bezierV5);
                tempSep.CloseFigure(engine);

                // The body is filled and outlined last, so it is drawn over anything earlier that
                // overlaps it.
                Rendering.FillGeometryPrimitive(engine, tempSep);
                Rendering.DrawGeometryPrimitive(engine, tempSep);

            }
        }

        /// <summary>
        /// Sets each gas point's side and offset for the current orientation, skipping points that
        /// are null. tempPOffset is reused, so X and Y are reset to zero before each point.
        /// </summary>
        private void PositionConnectionPoints()
        {
            Point2D tempPIOffset;
            tempPIOffset = new Point2D();
            tempPIOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
            tempPIOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);

            Point2D tempPOOffset;
            tempPOOffset = new Point2D();
            tempPOOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
            tempPOOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);

            Point2D tempPOffset;
            tempPOffset = new Point2D();
            tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
            tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);

            if (vesselOrientation == eVesselOrientation.Horizontal)
            {
                MeasurementUnit Wid2Seq = new MeasurementUnit();
                // Wid2Seq is half the width. The motive point's X offset is half of that, a
                // quarter of the width: 0.3 m for a 1.2 m element.
                Wid2Seq = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) / 2;

                //Motive gas nozzle
                if (gasMotiveIn != null)
                {
                    tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = tempPOffset.X + Wid2Seq / 2;
                    // This branch sets no position type for the motive point. It keeps North from
                    // its constructor, or Top if the vertical branch has run earlier.
                    gasMotiveIn.Offset = new Point2DExtended(tempPOffset);
                }

                //Suction gas nozzle
                if (gasIn != null)
                {
                    tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);

                    // Suction in goes West and gas out goes East, both with zero offset. This
                    // branch does not add missing points to ConnectionPoints, unlike the vertical
                    // branch.
                    gasIn.PositionType = ElementPointPositionType.West;
                    gasIn.Offset = new Point2DExtended(tempPOffset);
                }

                if (gasOut != null)
                {
                    tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    gasOut.PositionType = ElementPointPositionType.East;
                    gasOut.Offset = new Point2DExtended(tempPOffset);
                }
            }
            else
            if (vesselOrientation == eVesselOrientation.Vertical)
            {
                // Dn3 is a third of the width, the same measure DrawShape uses for the vertical
                // body.
                MeasurementUnit Dn3 = new MeasurementUnit();
                Dn3 = base.BoundingRectangle.Width / 3;

                MeasurementUnit hgtVesselSeq = new MeasurementUnit();
                hgtVesselSeq = base.BoundingRectangle.Height;

                //Motive gas nozzle
                if (gasMotiveIn != null)
                {
                    tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);

                    // The motive point sits at Top with zero offset. The Contains check adds it
                    // only if the collection lacks it, so repeated calls do not duplicate it.
                    gasMotiveIn.PositionType = ElementPointPositionType.Top;

                    gasMotiveIn.Offset = new Point2DExtended(tempPOffset);
                    if (!ConnectionPoints.Contains(gasMotiveIn))
                    {
                        ConnectionPoints.Add(gasMotiveIn);
                    }
                }

                //Suction gas nozzle
                if (gasIn != null)
                {
                    tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);

                    // Suction in goes NorthEast, offset by Dn3/2 in X and height/12 + Dn3/2 in Y.
                    // With the default 0.35 by 1.5 inch size that is about 0.058 and 0.125 + 0.058
                    // = 0.183 inches.
                    gasIn.PositionType = ElementPointPositionType.NorthEast;
                    tempPOffset.X = tempPOffset.X + Dn3 / 2;
                    tempPOffset.Y = tempPOffset.Y + (hgtVesselSeq / 12) + Dn3 / 2;
                    gasIn.Offset = new Point2DExtended(tempPOffset);
                    if (!ConnectionPoints.Contains(gasIn))
                    {
                        ConnectionPoints.Add(gasIn);
                    }
                }

                if (gasOut != null)
                {
                    tempPOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
                    tempPOffset.X = new MeasurementUnit(0, MeasurementUnitType.Meter);

                    // Gas out sits at Bottom with zero offset, and is added to the collection only
                    // if missing.
                    gasOut.PositionType = ElementPointPositionType.Bottom;

                    gasOut.Offset = new Point2DExtended(tempPOffset);
                    if (!ConnectionPoints.Contains(gasOut))
                    {
                        ConnectionPoints.Add(gasOut);
                    }
                }
            }

        }

        /// <summary>
        /// Replaces the base text drawing with the equipment tag; the base DrawText is not called.
        /// The check skips only an empty string and a single space, so a tag of two spaces is still
        /// drawn.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            if (equipmentTag != "" && equipmentTag != " ")
                RotateTag(engine);
        }

        /// <summary>
        /// Draws the tag centred on EquipmentTagControlPoint, using a style built for this call.
        /// Example: a tag measuring 0.4 by 0.1 at control point (1.0, 3.0) gets a rectangle
        /// starting at (0.8, 2.95), 0.4 wide and 0.1 tall.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (Style localStyle = new Style())
            {
                localStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                localStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                localStyle.OutlineProperties.Weight = LineWeight.Thin;

                // A copy of the element's font goes into the local style. The using blocks dispose
                // both the font and the style when drawing ends.
                using (Font smallFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    localStyle.TextProperties.Font = smallFont;
                    engine.Graphics.SetStyle(localStyle);

                    IRenderGraphics igr;

                    igr = engine.Graphics;
                    ParagraphText ptr = new ParagraphText("", Rectangle2D.Empty);
                    ptr.Text = equipmentTag;
                    Size2D ptrsize;
                    ptrsize = Rendering.MeasureString(engine, equipmentTag);

                    ptr.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - (ptrsize.Width / 2), EquipmentTagControlPoint.Y - (ptrsize.Height / 2), ptrsize.Width, ptrsize.Height);

                    // The rotation is 0 degrees about the tag centre in page coordinates, so the
                    // text stays upright. Changing this angle would turn the tag about its own
                    // centre.
                    Angle mangle = new Angle(0, AngleUnitType.Degrees);

                    IRenderGraphicsState IRG;
                    // The graphics state is saved before the transform and outline weight change,
                    // and restored at the end, so the element's other drawing keeps its own
                    // settings.
                    IRG = igr.SaveState();
                    TransformOperationQueue transformQueue = new TransformOperationQueue();
                    Point2D tmpPointDegree;
                    tmpPointDegree = new Point2D();
                    if (ptr != null)
                        tmpPointDegree = CoordinateConverter.WorldToPage(this, ptr.BoundingRectangle.Center);
                    if (ptr == null)
                        return;
                    transformQueue.Enqueue(new TransformRotate(mangle, tmpPointDegree));
                    igr.Transform = transformQueue.GetCompositeMatrix(igr.UnitType);

                    igr.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.50, MeasurementUnitType.Millimeter));

                    // The paragraph text is filled and its bounding rectangle is outlined at 0.5
                    // mm, so the tag appears inside a box.
                    CoordinateConverter.WorldToPage(this, ptr).RenderFill(igr);
                    CoordinateConverter.WorldToPage(this, ptr.BoundingRectangle).RenderOutline(igr);

                    igr.RestoreState(IRG);
                }
            }


        }

        /// <summary>
        /// Writes one equipment row. For col 0 the layout is: 1 type, 2 left untouched, 3
        /// temperature as "value, unit", 4 pressure, 5 volume, 6 design volume, 7 materials, 8 mass
        /// in, 9 mass out, 10 out minus in, 11 heat duty. The method returns the row it was given.
        /// </summary>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            int startRow = row;
            col = col + 1;
            // An empty equipmentType is overwritten with the processType field and stays changed
            // after the report.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[startRow, col].Text = equipmentType;

            col++;
            col++;

            shv.Cells[startRow, col].Text = Temperature.Temperature + ", " + Temperature.Unit;
            col++;

            shv.Cells[startRow, col].Text = Pressure.Pressure + ", " + Pressure.Unit;
            col++;

            shv.Cells[startRow, col].Text = VolumeToUnit();
            col++;

            shv.Cells[startRow, col].Text = VolumeDesignToUnit();
            col++;

            shv.Cells[startRow, col].Text = MaterialsOfConstruction.ToString();

            double flowIn = 0;
            double flowOut = 0;

            // One NumberCellType with four decimal places is shared by the three numeric cells.
            FarPoint.Win.Spread.CellType.NumberCellType ncel = new FarPoint.Win.Spread.CellType.NumberCellType();
            ncel.DecimalPlaces = 4;

            col++;

            // The mass into the unit is computed twice, once for flowIn and once for the cell,
            // each time through a new helper.
            flowIn = MassToUnit();
            shv.Cells[startRow, col].Value = MassToUnit();
            shv.Cells[startRow, col].CellType = ncel;
            col++;

            flowOut = MassFromUnit();
            shv.Cells[startRow, col].Value = flowOut;
            shv.Cells[startRow, col].CellType = ncel;
            col++;

            // Example: 12.5 in and 12.3 out give -0.2 here.
            shv.Cells[startRow, col].Value = flowOut - flowIn;
            shv.Cells[startRow, col].CellType = ncel;
            col++;

            shv.Cells[startRow, col].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            return startRow;
        }

        /// <summary>
        /// Builds a new MassAndEnergyFlowsProcessUnit on each call and passes this unit to it, so
        /// nothing carries over between calls within this class.
        /// </summary>
        private double MassToUnit()
        {

            MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
            return massAndEnergyFlowsProcessUnit.MassToUnit(this);
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
            return massAndEnergyFlowsProcessUnit.MassFromUnit(this);
        }

        /// <summary>
        /// decimalFormat is "{0:f2}", so 3.14159 becomes "3.14", using the current culture's
        /// decimal separator. Then ", " and the unit label from ProcessStreamVolumeUnits are
        /// appended.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit megflow = new MassAndEnergyFlowsProcessUnit();

            int numberOfDecimalPlaces = 2;
            string decimalFormat = "{0:f" + numberOfDecimalPlaces.ToString() + "}";
            double v2u = megflow.VolumeToUnit(this);
            string units = megflow.ProcessStreamVolumeUnits();
            return String.Format(decimalFormat, v2u) + ", " + units;
        }

        /// <summary>
        /// Uses the same two-decimal format and unit label as VolumeToUnit, applied to the design
        /// volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit megflow = new MassAndEnergyFlowsProcessUnit();

            int numberOfDecimalPlaces2 = 2;
            string decimalFormat2 = "{0:f" + numberOfDecimalPlaces2.ToString() + "}";//{0:f2}
            double v2ud = megflow.VolumeDesignToUnit(this);
            string units2 = megflow.ProcessStreamVolumeUnits();
            return String.Format(decimalFormat2, v2ud) + ", " + units2;
        }

        /// <summary>
        /// Labels go in column 1, values in column 3 and units in column 4. For row 10: Equipment
        /// header at 12, Type 13, Number of units 14, Materials 15, Operating Conditions header 17,
        /// Temperature 18, Pressure 19, Entrainment Ratio 20, Mass Balance header 22. Rows 11, 16
        /// and 21 stay blank.
        /// </summary>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            int i = 0;
            i = row;
            i = i + 1;
            i = i + 1;

            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8.0F, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Equipment";
            i = i + 1;

            pdc.Cells[i, 1].Text = "Type";
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[i, 3].Text = equipmentType;
            i = i + 1;

            pdc.Cells[i, 1].Text = "Number of units";
            pdc.Cells[i, 3].Text = numberOf.ToString();
            i = i + 1;

            pdc.Cells[i, 1].Text = "Materials Of Construction";
            pdc.Cells[i, 3].Text = MaterialsOfConstruction.ToString();
            i = i + 1;

            i = i + 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8.0F, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Operating Conditions";
            i = i + 1;

            pdc.Cells[i, 1].Text = "Temperature";
            pdc.Cells[i, 3].Text = Temperature.Temperature;
            pdc.Cells[i, 4].Text = Temperature.Unit;
            i = i + 1;

            pdc.Cells[i, 1].Text = "Pressure";
            pdc.Cells[i, 3].Text = Pressure.Pressure;
            pdc.Cells[i, 4].Text = Pressure.Unit;
            i = i + 1;

            pdc.Cells[i, 1].Text = "Entrainment Ratio";
            pdc.Cells[i, 3].Text = entrainmentRatio.ToString();
            pdc.Cells[i, 4].Text = "";
            i = i + 1;

            i = i + 1;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8.0F, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Mass Balance";

            // Right-aligns columns 3 and 4 from the starting row through the Mass Balance row,
            // rows 10 to 22 in the example.
            for (int m = row; m <= i; m++)
            {
                pdc.Cells[m, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[m, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }

            Reaction r = new Reaction();
            // Reaction output starts on the Mass Balance row. The row it returns, plus one, is
            // handed back so the caller can continue below.
            i = reactionExtList.WriteReactionsPDC(i, pdc, reactionExtList.ReactionList);
            i = i + 1;
            return i;
        }

        /// <summary>
        /// Reports that the element's text cannot be edited; the tag is changed through
        /// EquipmentTag.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

        #region serialization
        /// <summary>
        /// Calls only the base. Field initializers still run, but the public constructor body does
        /// not, so designPoints stays null and this path does not apply the 0.75 mm outline weight.
        /// DeserializeObjectInfo fills the archived fields.
        /// </summary>
        [Description("Constructor.")]
        protected Thermocompressor(StructuredDeserializationArchive archive)
              : base(archive)
        {

        }

        /// <summary>
        /// Writes after the base part, in a fixed order that DeserializeObjectInfo reads back one
        /// for one. A new field belongs at the end, with a higher version and a read gated on that
        /// version.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            // The version written here is what DeserializeObjectInfo compares against to skip
            // fields that older archives lack.
            archive.WriteVersion(2, 0, 0, 5);  // version                        

            archive.WriteObject(reactionExtList);  // V2.0.0.0
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((short)energyBalance);
            archive.Write((short)reactorModel);
            archive.Write((short)designMode);
            archive.Write((int)processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);

            archive.Write((short)materialsOfConstruction);
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.Write((short)vesselOrientation);
            archive.Write(entrainmentRatio);
            archive.Write(numberOf);              // added in version 1.0.0.2
            archive.Write(equipmentType);        //Added in version 1.0.0.3
            archive.Write(active);                //Added in version 1.0.0.7

        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // The base part is read first. The loop at the end expects ConnectionPoints to hold
            // the archived points by then.
            base.DeserializeObjectInfo(archive);

            int readVersion = archive.ReadVersion(2, 0, 0, 5); //2.0.0.5

            // version V2.0.0.0
            if (readVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int reactionSingleListCount = archive.ReadInt32();
                for (int i = 0; i < reactionSingleListCount; i++)
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);//V1.0.0.14
            }
            else
                reactionExtList = archive.ReadObject() as ReactionExtList;            // V2.0.0.0

            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = (int)archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            heatloss = archive.ReadObject() as EnergyLoss;
            heatTransfer = archive.ReadObject() as HeatTransfer;
            vesselOrientation = (eVesselOrientation)archive.ReadInt32();

            //Entrainment Ratio version 1.0.0.1
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                entrainmentRatio = archive.ReadDouble(); //V1.0.0.1

            }
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                numberOf = (int)archive.ReadInt32(); //V1.0.0.2

            }
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                equipmentType = (string)archive.ReadString(); //V1.0.0.3
            }

            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                active = archive.ReadBoolean(); //V1.0.0.7                                                      
            }

            // Rebinds the gas fields and the design point to the deserialized objects, by type and
            // by the names set in the field initializers. A point with any other name leaves its
            // field on a fresh object that is not in the collection.
            foreach (ConnectionPoint cpt in ConnectionPoints)
            {
                if (cpt is DesignPoint)
                    designpt = (DesignPoint)cpt;
                if (cpt.Name == "Motive Gas In")
                    gasMotiveIn = cpt;
                if (cpt.Name == "Suction Gas In")
                    gasIn = cpt;
                if (cpt.Name == "Gas Out")
                    gasOut = cpt;
            }

        }
        #endregion serialization

        #region CloneLogic
        /// <summary>
        /// Fields the base copy leaves shared are replaced with clones where the type offers Clone.
        /// This stops the copy and the original from editing the same reactions, conditions or
        /// energy objects.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Copies that are not Thermocompressor get only the base cloning. Some assignments
            // below go through properties such as Temperature, Pressure, Style, EntrainmentRatio,
            // HeatLoss, HeatTransfer, NumberOf and DrawAsBlock, so they raise change events on the
            // copy; the rest set fields directly. The ProcessType value is recomputed on its next
            // read.
            if (!(shallowCopy is Thermocompressor))
                return;

            (shallowCopy as Thermocompressor).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as Thermocompressor).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as Thermocompressor).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as Thermocompressor).EnergyBalance = energyBalance;
            (shallowCopy as Thermocompressor).reactorModel = reactorModel;
            (shallowCopy as Thermocompressor).designMode = designMode;
            (shallowCopy as Thermocompressor).equipmentTag = equipmentTag;
            (shallowCopy as Thermocompressor).equipmentDescription = equipmentDescription;
            (shallowCopy as Thermocompressor).ProcessType = processType;
            (shallowCopy as Thermocompressor).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as Thermocompressor).Style = (Style)((BaseStyleProperty)Style).Clone();
            (shallowCopy as Thermocompressor).EntrainmentRatio = entrainmentRatio;
            (shallowCopy as Thermocompressor).EquipmentType = equipmentType;
            (shallowCopy as Thermocompressor).HeatLoss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as Thermocompressor).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
            (shallowCopy as Thermocompressor).NumberOf = numberOf;
            (shallowCopy as Thermocompressor).DrawAsBlock = drawAsBlock;
            (shallowCopy as Thermocompressor).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as Thermocompressor).pTagControlPointOffset = pTagControlPointOffset;
        }
        #endregion

        #region AbstractMethodImplementation

        /// <summary>
        /// A fixed name, the same for every instance whatever its tag or type.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "Thermocompressor";
            }
        }

        /// <summary>
        /// A fixed text, separate from EquipmentDescription.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "Thermocompressor";
            }
        }
        #endregion

        #region Xml
        /// <summary>
        /// Builds a ParameterList element holding the tag, the type, an empty Model parameter, the
        /// conditions, the entrainment ratio, an EnergyBalanceList child and the reactions. Nodes
        /// are created from node.OwnerDocument, and ParameterList is attached to node only once it
        /// is complete.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            XmlElement pListNode;
            pListNode = node.OwnerDocument.CreateElement("ParameterList");

            CycadXml cicXml;
            cicXml = new CycadXml();
            cicXml.AppendXmlNode(pListNode, "EquipmentTag", equipmentTag);//V1.0.0.8
            cicXml.AppendXmlNode(pListNode, "Type", processType);//V1.0.0.8

            // Model is written with an empty value and an empty unit.
            cicXml.AppendXmlParameterNode(pListNode, "Model", "", "");//Root V1.0.0.9 
            cicXml.AppendXmlParameterNode(pListNode, "Temperature", Temperature.Temperature, Temperature.Unit);//Root V1.0.0.9
            cicXml.AppendXmlParameterNode(pListNode, "Pressure", Pressure.Pressure, Pressure.Unit);//Root V1.0.0.9
            cicXml.AppendXmlParameterNode(pListNode, "Energy Balance", energyBalance.ToString(), "");
            cicXml.AppendXmlParameterNode(pListNode, "Entrainment Ratio", entrainmentRatio.ToString(), ""); //V1.0.0.9

            // EnergyBalanceList repeats the energy balance and adds the heat duty. Fresh
            // HeatTransfer and EnergyLoss helpers then append this unit's heat transfer and heat
            // loss to it.
            XmlElement ebNode;
            ebNode = pListNode.OwnerDocument.CreateElement("EnergyBalanceList");

            CycadXml cicXML1;
            cicXML1 = new CycadXml();
            cicXml.AppendXmlParameterNode(ebNode, "Energy Balance", energyBalance.ToString(), "");
            cicXml.AppendXmlParameterNode(ebNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            HeatTransfer ht1;
            ht1 = new HeatTransfer();
            ht1.XmlHeatTransfer(heatTransfer, ebNode);

            EnergyLoss el1;
            el1 = new EnergyLoss();
            el1.XmlHeatLoss(heatloss, ebNode);

            // Attached before the reactions are written, so inside ParameterList the reactions
            // follow it.
            pListNode.AppendChild(ebNode);
            // Heat Balance Clause Ends Here
            reactionExtList.XmlWriteReactions(pListNode);
            node.AppendChild(pListNode);
        }
        #endregion

        #region Variables
        /// <summary>
        /// Stays -1 until something assigns it.
        /// </summary>
        int processUnitID = -1;
        string reactions = "Reactions";
        /// <summary>
        /// Empty until the ProcessType getter runs or an archive is read. The reports and the
        /// archive use this field directly.
        /// </summary>
        string processType = "";
        private bool drawAsBlock = false;
        private bool active = true;
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType = "";
        eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Starting tag location, replaced by OnAddToDiagram and by each size or position change.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(.50, .50, MeasurementUnitType.Meter);
        ArrayList reactionList = new ArrayList();
        ReactionExtList reactionExtList = new ReactionExtList();
        Reaction reactionSingle;
        ArrayList componentsList = new ArrayList();
        /// <summary>
        /// One unit unless set otherwise; shown as Number of units in ProcessDesignCriteria.
        /// </summary>
        int numberOf = 1;
        ArrayList selectedList = new ArrayList();
        TemperatureAndUnit temperature = new TemperatureAndUnit();
        PressureAndUnit pressure = new PressureAndUnit();
        eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        eReactorModel reactorModel = eReactorModel.Extent;
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Vertical by default, so a new unit draws the upright body and places suction in at
        /// NorthEast.
        /// </summary>
        eVesselOrientation vesselOrientation = eVesselOrientation.Vertical;
        EnergyLoss heatloss = new EnergyLoss();
        HeatTransfer heatTransfer = new HeatTransfer();
        double entrainmentRatio = 1;
        /// <summary>
        /// Created on first use by BuildControlPoints. The callbacks identify the tag handle by
        /// comparing element points against this instance with ==.
        /// </summary>
        ControlPoint pTagControlPoint;
        /// <summary>
        /// Offset of the tag from the bounding-rectangle centre. It is set by OnAddToDiagram while
        /// it still equals a fresh Point2D, by the move callback and by deserialization.
        /// </summary>
        Point2D pTagControlPointOffset;
        private ConnectionPointCollection designPoints;

        /// <summary>
        /// Gives the outline a 0.75 mm weight and creates the design-point collection owned by this
        /// element. designpt already exists because field initializers run before this body, and
        /// the Count check keeps it from being added twice.
        /// </summary>
        public Thermocompressor()
        {
            MeasurementUnit BoundThickness = new MeasurementUnit(.75, MeasurementUnitType.Millimeter);
            this.Style.OutlineProperties.Weight = new LineWeight(BoundThickness);
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// These names are matched in DeserializeObjectInfo to rebind the fields. The initial sides
        /// are replaced by PositionConnectionPoints, except the motive point's side in the
        /// horizontal layout.
        /// </summary>
        ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.East, "Suction Gas In");
        ConnectionPoint gasMotiveIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.North, "Motive Gas In");
        ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.South, "Gas Out");

        /// <summary>
        /// Held in both designPoints and ConnectionPoints, and receives ComponentsList in
        /// OnAddToDiagram.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");

        #endregion
    }


}

/*
 * Defines a process unit element with settings for vessel volume and utilisation, heat-transfer
 * equipment, heat loss, evaporation, flash and agitation. Most of these are stored in its archive
 * after a 2,0,0,8 version stamp. Deserialization reads the fields in the same order serialization
 * writes them, then rebuilds a collection of heat transfer points from a stored count. When added
 * to a diagram while holding exactly three connection points, it adds a second inlet, a gas inlet,
 * a vent and a second outlet. Drawing always uses the block form, followed by the tag text.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using IxdaLio.CycadDOM ;
using IxdaLio.CycadDOM.Library;
using IxdaLio;
using IxdaLio.Serialization;
using DorvoTec;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// PyrometBase PFD element.
	/// </summary>
    [CustomElementType("PyrometBase","Syterix","PFD Library")]
    [TypeConverter(typeof(DorvoTec.CycadElementTypeConverter))]
	public class PyrometBase : PFDLibProcessUnitBase
	{
        // tank utilisation
        private DorvoTec.VolumeAndUnit volume = new DorvoTec.VolumeAndUnit();
        private DorvoTec.ValueAndPercentage volumeUtilisation = new DorvoTec.ValueAndPercentage();

        // heat exchanger design
        private DorvoTec.eHeatTransferEquipment heatTransferEquipment = DorvoTec.eHeatTransferEquipment.USERDEFINED;
        private DorvoTec.HeatTransfer heatTransfer = new DorvoTec.HeatTransfer();
       
        //Agitator
        private DorvoTec.eAgitatorType agitationEquipment = DorvoTec.eAgitatorType.NONE;
        private string agitatorTag = "";
        private int agitatorNumberOf = 0;
        
        // other
        private DorvoTec.EnergyLoss heatloss = new DorvoTec.EnergyLoss();
        private DorvoTec.ValueAndPercentage flash = new DorvoTec.ValueAndPercentage();
        // flash
        private string vleEditor = "Vapour Liquid Equilibria";

        // connection point
        public ConnectionPoint input2 = new ConnectionPoint( ConnectionPointType.INPUT   , ElementPointPositionType.TOP    , "Inlet2");   
      
      
        private ConnectionPoint outputMain      = new ConnectionPoint(ConnectionPointType.OUTPUT, ElementPointPositionType.BOTTOM , "Main Outlet");
        public ConnectionPoint gasIn            = new ConnectionPoint(ConnectionPointType.INPUT ,ElementPointPositionType.LEFT   , "Gas In");
        public ConnectionPoint gasOut           = new ConnectionPoint(ConnectionPointType.OUTPUT, ElementPointPositionType.RIGHT  , "Vent");
        public ConnectionPoint flashOut         = new ConnectionPoint(ConnectionPointType.OUTPUT, ElementPointPositionType.RIGHT    , "Outlet2");   
        /// <summary>
        /// Stays null until deserialization reads a positive count; while it is null, serialization
        /// writes a count of zero.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;
        private DorvoTec.HeatTransferPoint heatTransferPtIn = new DorvoTec.HeatTransferPoint(ConnectionPointType.INPUT,ElementPointPositionType.BOTTOMLEFT   ,"Heat Transfer Inlet");
        private DorvoTec.HeatTransferPoint heatTransferPtOut = new DorvoTec.HeatTransferPoint(ConnectionPointType.OUTPUT,ElementPointPositionType.BOTTOMLEFT   ,"Heat Transfer Outlet");
        
		public PyrometBase()
		{
			
		}

		[Description("Constructor.")]
		protected PyrometBase(StructuredDeserializationArchive archive) : base(archive)
		{
			// Nothing to do.
		}
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
		{
			base.SerializeObjectInfo( archive );
			// The order of the writes below is the archive format. DeserializeObjectInfo reads the
			// same sequence after the same stamp, so inserting or reordering a write without the
			// matching read misaligns every field that follows.
			archive.WriteVersion( 2,0,0,8 );
         
         // tank utilisation
         archive.WriteObject(volume);
         archive.WriteObject(volumeUtilisation);
        
         // heat exchanger  design
         archive.Write((int)heatTransferEquipment);
         archive.WriteObject(heatloss);

         archive.WriteObject(heatTransfer);

       
         // evaporation
         archive.WriteObject(this.EvaporationRate);          
                    
         // flash
           archive.WriteObject(flash); 
            
             //Agitator
         archive.Write((int)agitationEquipment);
         archive.Write(agitatorTag);
         archive.Write(agitatorNumberOf);
         
         // heat transfer points  
            if ((heatTransferPoints != null))
            {
                // The count is written first so the reader knows how many point objects follow.
                // Writing 0 for a null collection means the reader still finds an integer at this
                // position.
                archive.Write(heatTransferPoints.Count);
                for (int i = 0; i < heatTransferPoints.Count; i++)
                {
                    HeatTransferPoint pt = (HeatTransferPoint)heatTransferPoints[i];
                    archive.WriteObject(pt);
                }
            }
            else
            {
                archive.Write(0);
            }
        }
         
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
		{
			base.DeserializeObjectInfo( archive );
			// Reads back in exactly the order SerializeObjectInfo wrote, starting with the same
			// stamp.
			archive.ReadVersion( 2,0,0,8 );
           
         // ConTank utilisation
            volume = archive.ReadObject() as VolumeAndUnit;
            volumeUtilisation = archive.ReadObject()as ValueAndPercentage;

            //Heat Echnager
            heatTransferEquipment =  ( DorvoTec.eHeatTransferEquipment)archive.ReadInt32();
            heatloss = archive.ReadObject() as DorvoTec.EnergyLoss;
            heatTransfer = archive.ReadObject() as DorvoTec.HeatTransfer;

            // evaporation
            EvaporationRate  = archive.ReadObject() as DorvoTec.EvaporationRateAndUnit;

            // flash
            flash = archive.ReadObject() as DorvoTec.ValueAndPercentage;

            //Agitator
            agitationEquipment =  (eAgitatorType)archive.ReadInt32();
            agitatorTag = archive.ReadString();
            agitatorNumberOf = archive.ReadInt32();

            int Count = 0;

            Count = archive.ReadInt32();
            // A collection is created only when points follow. With a count of zero and no
            // existing collection, nothing is created and the loop is skipped.
            if ((heatTransferPoints == null && Count > 0))
            {
                heatTransferPoints = new ConnectionPointCollection(this);
            }

            if (heatTransferPoints != null)
            {
                HeatTransferPoint pt = new HeatTransferPoint(ConnectionPointType.INPUT,ElementPointPositionType.LEFT   );
                for (int i = 0; i < Count; i++)
                {
                    // Each non-null point read is appended. A null one shows a message box and is
                    // left out, so the loaded collection can be shorter than Count.
                    HeatTransferPoint HXpt = archive.ReadObject()as HeatTransferPoint;
                    if (heatTransferPoints != null && HXpt != null)
                    {
                        heatTransferPoints.Add((ConnectionPoint)HXpt);
                    }
                    else
                    {
                         MessageBox.Show("HXpt is null!");
                    }
                }
            }
        }

        
         protected override void CloneInternals( IxdaLio.CycadDOM.BaseObject shallowCopy, bool resetNontransferableData )
		{
            base.CloneInternals( shallowCopy, resetNontransferableData  );
        }
		
        [Browsable(false)]
		public override string Description
		{
			get
			{
			    // Fixed display text, hidden from the property browser.
			    return "PyrometBase";
			}
		}
      

        protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);

            // Extra points are added only when the element holds exactly three; with any other
            // count nothing is added. Each Contains check prevents a duplicate, so a pass starting
            // from three points ends with seven.
            if (this.ConnectionPoints.Count == 3)
            {
                
                if (! this.ConnectionPoints.Contains(input2))
                {
                    this.ConnectionPoints.Add(input2);
                }

                if (! this.ConnectionPoints.Contains(gasIn))
                {
                    this.ConnectionPoints.Add(gasIn);
                }

                if (! this.ConnectionPoints.Contains(gasOut))
                {
                    this.ConnectionPoints.Add(gasOut);
                }

                if (! this.ConnectionPoints.Contains(flashOut))
                {
                    this.ConnectionPoints.Add(flashOut);
                }
            }
        }
 
		protected override void DrawShape( IxdaLio.CycadDOM.IRenderEngine engine)
		{
			
            // Both branches draw the block form, so DrawAsBlock does not change the result here.
            // The tag text is drawn after the shape so it sits on top.
            if (DrawAsBlock == true)
            {
                DrawAsABlock(engine);
            }
            else
            {
                DrawAsABlock(engine);
            }

            DrawTagText(engine);
            
        }


        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            base.XmlProcessUnit(node, doc);
        }
	}
}

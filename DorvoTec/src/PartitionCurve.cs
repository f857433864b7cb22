/*
 * Holds one partition curve's settings, with its parameters kept as text, and turns them into
 * sampled curves, archive data, spreadsheet rows and XML. The two calculate methods parse the four
 * parameters to numbers and sample sizes on either a linear grid or a quarter-root-two grid. They
 * choose the Rosin Rammler or Rosin Rammler Alpha formula by curve name and fill the X and Y lists
 * of the curve passed in. Serialize and Deserialize must keep the same field order, and the stored
 * version decides which fields an older archive holds. The report methods take a list of curves
 * and write one spreadsheet row or XML node per curve.
 */
using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;
using IxdaLio.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for Partition Curve Object for Computer Model
	/// </summary>
	public class PartitionCurve : ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Sample sizes and their results, filled in by the calculate methods; entry i of the X
		/// list pairs with entry i of the Y list.
		/// </summary>
		private ArrayList partitionCurveXValues = new ArrayList();
		private ArrayList partitionCurveYValues = new ArrayList();
		private string component ="";
		private string state ="";
		private string partitionCurveVariable = "Size";
		private string partitionCurveName = "Rosin Rammler";
		/// <summary>
		/// Parameters 1 to 4 are exported as d50, sharpness index, short circuit factor and
		/// reference cutpoint; they stay text so that entries which are not numbers survive, and
		/// the calculate methods read them as 0.
		/// </summary>
		private string partitionCurveParameter1 = "100.0";
		private string partitionCurveParameter2 = "0.8";
		private string partitionCurveParameter3 = "0.0";
		private string partitionCurveParameter4 = "50.0";
		private string partitionCurveUnit = "micron";
		/// <summary>
		/// Stored in the archive; only the product size also reaches XML, through the overall
		/// export.
		/// </summary>
		private string targetProductSize ="100.0";
		private string targetPassing="80.0";
		/// <summary>
		/// Assigned by the public constructor and exposed read-only through ObjectId.
		/// </summary>
		private Guid objectId;
		private bool deserializing = false;
		public ArrayList PartitionCurveXValues {

			get { return partitionCurveXValues; }
			set { partitionCurveXValues = value; }
		}
		public ArrayList PartitionCurveYValues {

			get { return partitionCurveYValues; }
			set { partitionCurveYValues = value; }
		}
		public string Component {
			get { return component; }
			set { component = value; }
		}
		public string State {
			get { return state; }
			set { state = value; }
		}
		public string PartitionCurveName {
			get { return partitionCurveName; }
			set { partitionCurveName = value; }
		}
		public string PartitionCurveUnit {
			get { return partitionCurveUnit; }
			set { partitionCurveUnit = value; }
		}
		public string PartitionCurveVariable {
			get { return partitionCurveVariable; }
			set { partitionCurveVariable = value; }
		}
		public string TargetProductSize {
			get { return targetProductSize; }
			set { targetProductSize = value; }
		}
		public string TargetPassing {
			get { return targetPassing; }
			set { targetPassing = value; }
		}

		public string PartitionCurveParameter1 {
			get { return partitionCurveParameter1; }
			set { partitionCurveParameter1 = value; }
		}
		public string PartitionCurveParameter2 {
			get { return partitionCurveParameter2; }
			set { partitionCurveParameter2 = value; }
		}
		public string PartitionCurveParameter3 {
			get { return partitionCurveParameter3; }
			set { partitionCurveParameter3 = value; }
		}
		public string PartitionCurveParameter4 {
			get { return partitionCurveParameter4; }
			set { partitionCurveParameter4 = value; }
		}
		/// <summary>
		/// Works on the curve argument, not on this instance; this only supplies the formulas,
		/// which read no instance state.
		/// </summary>
		public void CalculatePartitionCurve (PartitionCurve curve)
		{
			double size;
			double percentPassing = 0.0;
			// Clearing first keeps repeated calls from appending a second set of points.
			curve.partitionCurveXValues.Clear();
			curve.partitionCurveYValues.Clear();
			double p1 = 0.0;
			double p2 = 0.0;
			double p3 = 0.0;
			double p4 = 0.0;
			bool onlyOnce = false;
			p1 = Parse(curve.partitionCurveParameter1, ref onlyOnce);
			p2 = Parse(curve.partitionCurveParameter2, ref onlyOnce);
			p3 = Parse(curve.partitionCurveParameter3, ref onlyOnce);
			p4 = Parse(curve.partitionCurveParameter4, ref onlyOnce);
			// Twenty points at sizes 0, 20, ..., 380, whatever unit the curve uses.
			for (int i=0; i<20; i++)
			{
				size = 20*i;
				// If the name matches neither formula, percentPassing keeps its starting 0.0, so
				// every point is 0.
				if (curve.partitionCurveName == "Rosin Rammler")  {percentPassing = this.rosin_rammler(size, p1,p2,p3,p4);}
				if (curve.partitionCurveName == "Rosin Rammler Alpha")  {percentPassing = this.rosin_rammler_alpha(size, p1,p2,p3,p4);}
				curve.partitionCurveXValues.Add(size);
				curve.partitionCurveYValues.Add(percentPassing);
			}

		}
		/// <summary>
		/// double.TryParse uses the current culture and sets p to 0 on failure, so unparseable text
		/// becomes 0.
		/// </summary>
		private double Parse (string textParameter, ref bool onlyOnce)
		{
			double p = 0.0;
			if (!double.TryParse(textParameter, out p)) {
				if (onlyOnce) {
					MessageBox.Show("Entered text rather than a number.\nIf an expression, please ignore.", "Warning", MessageBoxButtons.OK);
					}
			}
			return p;
		}
		/// <summary>
		/// Samples downward from upper in geometric steps, which suits size classes given by their
		/// upper bounds.
		/// </summary>
		public void CalculatePartitionCurveTyler (PartitionCurve curve, double upper)
		{
			double size;
			double percentPassing = 0.0;
			curve.partitionCurveXValues.Clear();
			curve.partitionCurveYValues.Clear();
			double p1 = 0.0;
			double p2 = 0.0;
			double p3 = 0.0;
			double p4 = 0.0;
			bool onlyOnce = false;
			p1 = Parse(curve.partitionCurveParameter1, ref onlyOnce);
			p2 = Parse(curve.partitionCurveParameter2, ref onlyOnce);
			p3 = Parse(curve.partitionCurveParameter3, ref onlyOnce);
			p4 = Parse(curve.partitionCurveParameter4, ref onlyOnce);
			// 2^(1/4) is about 1.1892, so four steps halve the size.
			double stepFactor = Math.Sqrt(Math.Sqrt(2.0));
			size = upper;   //this is because the Porter Matrix values are actually upper bounds on a class of particles
			// 86 points span 85 steps, down to upper / 2^21.25; for upper 1000 the sizes run 1000,
			// 840.9, 707.1, 594.6, 500 and so on.
			for (int i=0; i<86; i++)
			{
				if (curve.partitionCurveName == "Rosin Rammler")  {percentPassing = this.rosin_rammler(size, p1,p2,p3,p4);}
				if (curve.partitionCurveName == "Rosin Rammler Alpha")  {percentPassing = this.rosin_rammler_alpha(size, p1,p2,p3,p4);}
				// Inserting at index 0 leaves both lists in ascending size order, with upper as
				// the last point.
				curve.partitionCurveXValues.Insert(0, size);
				curve.partitionCurveYValues.Insert(0, percentPassing);
				size /= stepFactor;
			}

		}
		/// <summary>
		/// Returns a fraction, not a percent: the short circuit factor plus the rest of the feed
		/// scaled by a Rosin Rammler term whose exponent comes from the sharpness index.
		/// </summary>
		private double rosin_rammler(double s, double q, double SharpnessInd, double shortcircuitfactor, double refcutpoint)

		{
			double a1 = 0;
			double e1 = 0;
			// VARIABLE:
			//   s : single sieve Screen size
			//   q:    50% screen size for given max size  <--> parameter q ... D50
			double RR_1m_R_onPercent = Math.Log(1 - refcutpoint / 100);
			double refinedSharpnessInd = 0.0;
			// Negative values become 0.0001 and values above 1 become 0.99999, while exactly 0 and
			// exactly 1 pass through unchanged.
			if (SharpnessInd < 0) { refinedSharpnessInd = 0.0001; }
			else if (SharpnessInd > 1) { refinedSharpnessInd = 0.99999; }
			else {refinedSharpnessInd = SharpnessInd;}      
			// For an index of 0.8, ln is -0.2231 and a1 is about 7.05, so a lower index gives a
			// flatter curve. At exactly 0, ln is minus infinity and a1 is 0; at exactly 1, a1 is
			// minus infinity; both cases fall to e1 = 0 below.
			a1 = -1.572 / Math.Log(refinedSharpnessInd);
			// For q = 100, ref = 50 and s = 100, e1 = 1 - exp(-0.693) = 0.5; at s = 0, e1 is 0.
			if (a1 > 0 && q> 0)
			 	{ e1 = 1-Math.Exp(RR_1m_R_onPercent*Math.Pow(s/q, a1)); }
			else
				e1 = 0;
			// With a short circuit factor of 0.1 and e1 = 0.5 this gives 0.55; at size 0 the
			// result equals the factor.
			double percentPassing = shortcircuitfactor + (1.0 - shortcircuitfactor) * e1;
			return percentPassing;
		}
		/// <summary>
		/// Uses alpha directly as the exponent instead of deriving it from a sharpness index. If
		/// D50 or alpha is not positive, the result is just the short circuit factor.
		/// </summary>
		private double  rosin_rammler_alpha(double size, double D50, double alpha, double shortcircuitfactor, double refcutpoint)
		{
			double factor2path = 0.0;
			double RR_1m_R_onPercent = Math.Log(1 - refcutpoint / 100);

			if (D50 >0 && alpha >0)
			{
				factor2path = 1 - Math.Exp(RR_1m_R_onPercent * Math.Pow(size / D50,alpha));
			}

			double percentPassing = shortcircuitfactor + (1 - shortcircuitfactor) * factor2path;
			return percentPassing;
		}

		 //END MAIN SECTION
		#region Serialization
		public PartitionCurve() {
			objectId = Guid.NewGuid();
		}
		public bool Deserializing {
			get { return deserializing; }
			set { deserializing = value; }
		}

		public Guid ObjectId {
			get { return this.objectId; }
		}

		/// <summary>
		/// MemberwiseClone is shallow, so the copy shares the X and Y ArrayList objects and has the
		/// same ObjectId; clearing the lists through one object clears them for the other.
		/// </summary>
		public object Clone() {
			return MemberwiseClone();
		}

		/// <summary>
		/// The body is empty, so fields keep only their initializer values and objectId is not
		/// assigned here.
		/// </summary>
		protected PartitionCurve (StructuredDeserializationArchive archive) {

		}

		public void Serialize(StructuredSerializationArchive archive) {
			// Fields follow in a fixed order, with component and state between parameters 3 and 4;
			// Deserialize's newest branch must read them in this same order.
			archive.WriteVersion(2, 0, 0, 5);
			archive.Write(this.partitionCurveVariable);
			archive.Write(this.partitionCurveName);
			archive.Write(this.partitionCurveParameter1);
			archive.Write(this.partitionCurveParameter2);
			archive.Write(this.partitionCurveParameter3);
			archive.Write(this.component);
			archive.Write(this.state);
			archive.Write(this.partitionCurveParameter4);
			archive.Write(this.partitionCurveUnit);
			archive.Write (this.targetProductSize);
			archive.Write(this.targetPassing);
		}
		public void Deserialize(StructuredDeserializationArchive archive) {
			int version;
			// The returned version is an integer that can be compared with
			// DottedVersion.BuildVersion values.
			version = archive.ReadVersion(2, 0, 0, 5);
			this.partitionCurveVariable = archive.ReadString();
			this.partitionCurveName = archive.ReadString();
			if (version < DottedVersion.BuildVersion(2, 0, 0, 3))	//Zero, 1, or 2 - older versions were double values for the parameters.
			{
				this.partitionCurveParameter1 = (archive.ReadDouble()).ToString();
				this.partitionCurveParameter2 = (archive.ReadDouble()).ToString();
				this.partitionCurveParameter3 = (archive.ReadDouble()).ToString();
				this.component = archive.ReadString();
				this.state = archive.ReadString();
				// Fields that an older archive lacks keep whatever value the object already holds.
				if (version > DottedVersion.BuildVersion(2, 0, 0, 0))	//1 or 2
					this.partitionCurveParameter4 = (archive.ReadDouble()).ToString();
				if (version > DottedVersion.BuildVersion(2, 0, 0, 1))	//Only 2
					this.partitionCurveUnit = archive.ReadString();
			}
			else
			{
				this.partitionCurveParameter1 = archive.ReadString();
				this.partitionCurveParameter2 = archive.ReadString();
				this.partitionCurveParameter3 = archive.ReadString();
				this.component = archive.ReadString();
				this.state = archive.ReadString();
				this.partitionCurveParameter4 = archive.ReadString();
				this.partitionCurveUnit = archive.ReadString();
				if (version > DottedVersion.BuildVersion(2, 0, 0, 3)) {this.targetProductSize = archive.ReadString();}
				if (version > DottedVersion.BuildVersion(2, 0, 0, 4)) {this.targetPassing = archive.ReadString();}
			}
		}
		#endregion
		/// <summary>
		/// Writes a header row and one row per curve starting two rows below row, then returns the
		/// index of the closing row. For row 10 and three curves, the header goes on row 12, the
		/// data on rows 13 to 15, and 16 is returned.
		/// </summary>
		public int WritePartitionCurves (int row, SheetView sh, ArrayList List)
		{
			int rowcount = 0;
			rowcount = row;
			ComplexBorderSide side1 = new ComplexBorderSide(true, Color.Black, 1, DashStyle.Solid,null, new float[] {0f, 1f});
			// An empty list writes nothing and returns row unchanged.
			if (List.Count== 0) {return rowcount;}
			if (List.Count>0) {
				// The first increment leaves a blank row above the header.
				rowcount++;
				rowcount++;
				sh.Cells[rowcount,1].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Bold);
				sh.Cells[rowcount,1].Text = "Component";
				sh.Cells[rowcount,2].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Bold);
				sh.Cells[rowcount,2].Text = "Type";
				sh.Cells[rowcount,3].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Bold);
				sh.Cells[rowcount,3].Text = "Parameter";
				sh.Cells[rowcount,4].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Bold);
				sh.Cells[rowcount,4].Text = "Parameter";
				sh.Cells[rowcount,5].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Bold);
				sh.Cells[rowcount,5].Text = "Parameter";
				for (int i=0; i<List.Count; i++)
				{
					rowcount++;

					TextCellType myCellType = new TextCellType();
					myCellType.WordWrap = true;
					myCellType.Multiline = true;

					sh.Cells[rowcount,1].CellType = myCellType;
					sh.Cells[rowcount,3].CellType = myCellType;
					sh.Cells[rowcount,4].CellType = myCellType;
					sh.Cells[rowcount,5].CellType = myCellType;
					// Text is joined with no separator, for example component and state in column
					// 1.
					sh.Cells[rowcount,1].Text = ((PartitionCurve)List[i]).Component + ((PartitionCurve)List[i]).State;
					sh.Cells[rowcount,2].Text = ((PartitionCurve)List[i]).PartitionCurveVariable + ((PartitionCurve)List[i]).PartitionCurveName;
					// Only parameters 1 to 3 are shown; parameter 4 has no column.
					sh.Cells[rowcount,3].Text = ((PartitionCurve)List[i]).PartitionCurveParameter1.ToString();
					sh.Cells[rowcount,4].Text = ((PartitionCurve)List[i]).PartitionCurveParameter2.ToString();
					sh.Cells[rowcount,5].Text = ((PartitionCurve)List[i]).PartitionCurveParameter3.ToString();
					sh.Cells[rowcount,1].Border = new ComplexBorder (side1, null,null,null);
					sh.Cells[rowcount,2].Border = new ComplexBorder (side1, null, side1, null);
					sh.Cells[rowcount,3].Border = new ComplexBorder (side1, null,side1,null);
					sh.Cells[rowcount,4].Border = new ComplexBorder (side1, null, side1, null);
					sh.Cells[rowcount,5].Border = new ComplexBorder (side1, null, side1, null);
					sh.Cells[rowcount,1].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
					sh.Cells[rowcount,2].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
					sh.Cells[rowcount,3].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
					sh.Cells[rowcount,4].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
					sh.Cells[rowcount,5].Font =  new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular);
				}
				// After the loop, rowcount - List.Count is the header row, so these borders
				// replace the header's.
				sh.Cells[rowcount-List.Count,1].Border = new ComplexBorder (side1, side1,null,side1);
				sh.Cells[rowcount-List.Count,2].Border = new ComplexBorder (side1, side1,side1,side1);
				sh.Cells[rowcount-List.Count,3].Border = new ComplexBorder (side1, side1,side1,side1);
				sh.Cells[rowcount-List.Count,4].Border = new ComplexBorder (side1, side1, side1, side1);
				sh.Cells[rowcount-List.Count,5].Border = new ComplexBorder (side1, side1, side1, side1);
				// Left-aligns columns 1 and 2 and right-aligns every column from 3 to the sheet's
				// last, from the header down to the last data row.
				sh.Cells[rowcount-List.Count,1,rowcount,2].HorizontalAlignment = CellHorizontalAlignment.Left;
				sh.Cells[rowcount-List.Count,3,rowcount,sh.ColumnCount-1].HorizontalAlignment = CellHorizontalAlignment.Right;
				// Borders the row just below the last data row across columns 1 to 5 to close the
				// table, and this row's index is returned.
				rowcount++;
				sh.Cells[rowcount, 1, rowcount, 5].Border = new ComplexBorder(null, side1, null, null);
			}
			return rowcount;
		}
		/// <summary>
		/// Builds one PartitionCurveList element holding one node per curve, each with unit, d50,
		/// sharpness index, short circuit factor and reference cutpoint parameters.
		/// </summary>
		public void XmlWritePartitionCurves (ArrayList partitionCurves, XmlElement prmList)
		{
			CycadXml cycadXml = new CycadXml();
			XmlElement prmPoint =  prmList.OwnerDocument.CreateElement("PartitionCurveList");
			for (int i=0; i<partitionCurves.Count; i++)
			{
				XmlNode nodePartition = cycadXml.AppendXmlPartitionCurveNode(prmPoint, ((PartitionCurve)partitionCurves[i]).Component, 
					((PartitionCurve)partitionCurves[i]).State, 
					((PartitionCurve)partitionCurves[i]).PartitionCurveName,
					((PartitionCurve)partitionCurves[i]).PartitionCurveVariable);
				// Writes the default unit back into the curve object itself, so the export changes
				// the list it is given.
				if (((PartitionCurve)partitionCurves[i]).PartitionCurveUnit == "") {((PartitionCurve)partitionCurves[i]).PartitionCurveUnit = "micron";}
				cycadXml.AppendXmlParameterNode(nodePartition, "Unit", ((PartitionCurve)partitionCurves[i]).PartitionCurveUnit);
				cycadXml.AppendXmlParameterNode(nodePartition, "d50", ((PartitionCurve)partitionCurves[i]).PartitionCurveParameter1.ToString(), ((PartitionCurve)partitionCurves[i]).PartitionCurveUnit);
				cycadXml.AppendXmlParameterNode(nodePartition, "Sharpness Index", ((PartitionCurve)partitionCurves[i]).PartitionCurveParameter2.ToString(), "");
				cycadXml.AppendXmlParameterNode(nodePartition, "Short Circuit Factor", ((PartitionCurve)partitionCurves[i]).PartitionCurveParameter3.ToString(),"");	
				cycadXml.AppendXmlParameterNode(nodePartition, "Reference Cutpoint", ((PartitionCurve)partitionCurves[i]).PartitionCurveParameter4.ToString(), "");	
			}			
			// The element is appended after the loop, so an empty list still adds an empty
			// PartitionCurveList.
			prmList.AppendChild(prmPoint);
		}
		public void XmlWriteOverallPartitionCurve(PartitionCurve partitionOverall, XmlElement prmList)
		{
			CycadXml cycadXml = new CycadXml();

			XmlElement prmPoint = prmList.OwnerDocument.CreateElement("PartitionCurveList");
			// Uses the fixed component "Overall" and an empty state in place of the curve's own
			// values.
			XmlNode nodePartition = cycadXml.AppendXmlPartitionCurveNode(prmPoint, "Overall", "", partitionOverall.PartitionCurveName, partitionOverall.PartitionCurveVariable);
			if (partitionOverall.PartitionCurveUnit == "") {partitionOverall.PartitionCurveUnit = "micron";}
			cycadXml.AppendXmlParameterNode(nodePartition, "Unit", partitionOverall.PartitionCurveUnit);
			// The product size comes from the instance this method is called on, not from
			// partitionOverall.
			cycadXml.AppendXmlParameterNode(nodePartition, "Product Size", this.TargetProductSize, partitionOverall.PartitionCurveUnit);
			cycadXml.AppendXmlParameterNode(nodePartition, "d50", partitionOverall.PartitionCurveParameter1.ToString(), partitionOverall.PartitionCurveUnit);
			cycadXml.AppendXmlParameterNode(nodePartition, "Sharpness Index", partitionOverall.PartitionCurveParameter2.ToString(), "");
			cycadXml.AppendXmlParameterNode(nodePartition, "Short Circuit Factor", partitionOverall.PartitionCurveParameter3.ToString(),"");	
			cycadXml.AppendXmlParameterNode(nodePartition, "Reference Cutpoint", partitionOverall.PartitionCurveParameter4.ToString(), "");	
			prmList.AppendChild(prmPoint);
		}
	}
}

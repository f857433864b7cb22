/*
 * Holds one reaction's settings as text, enums and flags, and moves them between the object, a
 * versioned binary archive, a spreadsheet sheet and an XML tree. Serialize writes the stored
 * fields after a version stamp, and Deserialize reads them back in the same order. Deserialize
 * skips groups an older archive lacks, so those fields keep their initial values. CloneReactions
 * builds copies whose conversion data lists are separate from the source, while Clone alone shares
 * them. WriteReactionsPDC and XmlWriteReactions each take a list of reactions and emit one table
 * row or one XML model node per entry.
 */
using System;
using System.Collections;
using System.Drawing;

using IxdaLio.Serialization;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;
using DorvoTec;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for Reaction.
	/// 
	/// </summary>
	[Serializable]
	public class Reaction : ICloneable,IInlineSerialization
	{
		#region Reaction Members
		/// <summary>
		/// Calculation type; XmlWriteReactions uses it to pick the model label and which child
		/// nodes to emit, and the archive stores it as Int32.
		/// </summary>
		private eReactionCalcType reactionCalcType;
		private eReactionReversible reactionReversible;

		private bool isReversible;
		private bool isIrreversible;
		private bool isDefinedExtent;
		private bool isReactionKineticsCalcMethod;
		private bool isConversionDataCalcMethod;
		private bool isDefinedExtentCalcMethod;
		private bool isSolidFluidReactionCalcMethod;
		private bool isNegativeAllowed;

		/// <summary>
		/// Assigned only by the public constructor and neither written nor read by the archive
		/// methods; MemberwiseClone copies it, so a Clone result keeps the source's identifier.
		/// </summary>
		private Guid objectId;
		#endregion

		#region CopliData Properties

		private string reactionText = "";
		private string expressionText = "";
		private string rateUnitsText = "";
		private string maxConversionText = "1.0";
		private string initialGuess="0.1";
		private string additionalParameter1="0.0";
		private string additionalParameter2 = "0.0";
		private string tmin = "0.0";
		private string tmax = "300.0";
		private string heatOfReaction = string.Empty;
		private string freeEnergyOfReaction = string.Empty;
		private string source = "";
		/// <summary>
		/// Holds DataXY points; Deserialize appends to this list rather than replacing it, and
		/// Clone leaves the copy pointing at this same list instance.
		/// </summary>
		private ArrayList conversionData = new ArrayList();
		private string diffusionCoefficient = "";
		private string filmMassTransferCoefficient = "";
		private string diffusingComponent = "";
		private string linkedReactionForPhaseChange = "";
		private string mineralSize = "";
		private string coatingRatio = "";
		private string substrateSize = "";
		private string substrateDensity = "";
		private eReactionHeapLeachModels heapLeachModels = eReactionHeapLeachModels.WholeOre;

		public string Parameter1
		{
			get { return additionalParameter1; }
			set { additionalParameter1=value; }
		}
		public string Parameter2
		{
			get { return additionalParameter2; }
			set { additionalParameter2=value; }
		}
		public string Tmin
		{
			get { return tmin; }
			set { tmin=value; }
		}
		public string Tmax
		{
			get { return tmax; }
			set { tmax=value; }
		}
		/// <summary>
		/// The setter replaces the list reference, so a caller holding the old list no longer sees
		/// this reaction's points.
		/// </summary>
		public ArrayList Data
		{
			get { return conversionData; }
			set { conversionData=value; }
		}
		public eReactionCalcType ReactionCalculationType
		{
			get { return reactionCalcType; }
			set { reactionCalcType = value; }
		}
		public string MaxConversionText
		{
			get { return maxConversionText; }
			set { maxConversionText = value; }
		}
		public string InitialGuess
		{
			get { return initialGuess; }
			set { initialGuess = value; }
		}
		public eReactionReversible Reversible
		{
			get { return reactionReversible; }
			set { reactionReversible = value; }
		}

		public bool IsSolidFluidReactionCalcMethod
		{
			get { return isSolidFluidReactionCalcMethod; }
			set { isSolidFluidReactionCalcMethod = value; }
		}

		public bool IsNegativeAllowed
		{
			get { return isNegativeAllowed; }
			set { isNegativeAllowed = value; }
		}
		#endregion

		#region COPLI Properties

		public string ReactionText
		{
			get { return reactionText; }
			set { reactionText = value; }
		}
		public string HeatOfReaction
		{
			get { return heatOfReaction; }
			set { heatOfReaction = value; }
		}
		public string LinkedReactionForPhaseChange
		{
			get { return linkedReactionForPhaseChange; }
			set { linkedReactionForPhaseChange = value; }
		}
		public eReactionHeapLeachModels HeapLeachModels
		{
			get { return heapLeachModels; }
			set { heapLeachModels = value; }
		}

		public string SubstrateDensity
		{
			get { return substrateDensity; }
			set { substrateDensity = value; }
		}
		public string SubstrateSize
		{
			get { return substrateSize; }
			set { substrateSize = value; }
		}
		public string CoatingRatio
		{
			get { return coatingRatio; }
			set { coatingRatio = value; }
		}
		public string MineralSize
		{
			get { return mineralSize; }
			set { mineralSize = value; }
		}
		public string FilmMassTransferCoefficient
		{
			get { return filmMassTransferCoefficient; }
			set { filmMassTransferCoefficient = value; }
		}
		public string DiffusionCoefficient
		{
			get { return diffusionCoefficient; }
			set { diffusionCoefficient = value; }
		}
		public string DiffusingComponent
		{
			get { return diffusingComponent; }
			set { diffusingComponent = value; }
		}
		public string FreeEnergyOfReaction
		{
			get { return freeEnergyOfReaction; }
			set { freeEnergyOfReaction = value; }
		}
		public string ExpressionText
		{
			get { return expressionText; }
			set { expressionText = value; }
		}
		public string Source
		{
			get{return source;}
			set{source=value;}
		}
		public string RateUnitsText
		{
			get { return rateUnitsText; }
			set { rateUnitsText = value; }
		}
		public bool IsDefinedExtentCalcMethod
		{
			get { return isDefinedExtentCalcMethod; }
			set { isDefinedExtentCalcMethod = value; }
		}
		public bool IsConversionDataCalcMethod
		{
			get { return isConversionDataCalcMethod; }
			set { isConversionDataCalcMethod = value; }
		}
		public bool IsReactionKineticsCalcMethod
		{
			get { return isReactionKineticsCalcMethod; }
			set { isReactionKineticsCalcMethod = value; }
		}
		public bool IsDefinedExtent
		{
			get { return isDefinedExtent; }
			set { isDefinedExtent = value; }
		}
		public bool IsIrreversible
		{
			get { return isIrreversible; }
			set { isIrreversible = value; }
		}
		public bool IsReversible
		{
			get { return isReversible; }
			set { isReversible = value; }
		}

		/// <summary>
		/// No setter, so the identifier is fixed once the public constructor has run.
		/// </summary>
		public Guid ObjectId
		{
			get{return objectId;}
		}

		#endregion

		#region Constructor & Initialization

		/// <summary>
		/// Each reaction built this way gets a new Guid as its ObjectId.
		/// </summary>
		public Reaction()
		{
			objectId = Guid.NewGuid();
		}

		/// <summary>
		/// Reads nothing itself; field initializers still run, so conversionData starts as an empty
		/// list and the string settings hold their defaults.
		/// </summary>
		protected Reaction(StructuredDeserializationArchive archive)
		{
		}

		#endregion

		#region Standard Serialization
		/// <summary>
		/// Reverse the member function format so that Read statements follow the actions in Write commands
		/// </summary>
		/// <param name="archive"></param>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2,0,0,10);
			
			archive.Write(reactionText);
			archive.Write(expressionText);
			archive.Write(rateUnitsText);
			archive.Write(heatOfReaction);
			archive.Write(source);
			archive.Write(freeEnergyOfReaction);
			// Enums are written as Int32, so renumbering an enum member changes how existing
			// archives load.
			archive.Write((Int32)reactionCalcType);
			archive.Write((Int32)reactionReversible);
			// The count comes before the points so Deserialize knows how many objects to read
			// back.
			archive.Write(conversionData.Count);
			for (int iCount = 0; iCount < conversionData.Count; iCount++)
			{
				archive.WriteObject(conversionData[iCount]);
			}
			archive.Write(diffusionCoefficient);
			archive.Write(filmMassTransferCoefficient);
			archive.Write(diffusingComponent);
			archive.Write(mineralSize);
			archive.Write(coatingRatio);
			archive.Write(substrateSize);
			archive.Write(substrateDensity);
			archive.Write((Int32)heapLeachModels);
			archive.Write(linkedReactionForPhaseChange);
			archive.Write(maxConversionText);
			archive.Write(isNegativeAllowed);
			archive.Write(initialGuess);
			archive.Write(additionalParameter1);
			archive.Write(additionalParameter2);
			archive.Write(tmin);
			archive.Write(tmax);
			
		}

		/// <summary>
		/// Retrieves the reaction parameters from the serialization archive
		/// </summary>
		/// <param name="archive"></param>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			Int32 version = archive.ReadVersion(2,0,0,10);
			if (version < DottedVersion.BuildVersion(1,0,0,3))
			{
				isReversible = archive.ReadBoolean();
				isIrreversible = archive.ReadBoolean();
				isDefinedExtent = archive.ReadBoolean();
				isReactionKineticsCalcMethod = archive.ReadBoolean();
				isConversionDataCalcMethod = archive.ReadBoolean();
				isDefinedExtentCalcMethod = archive.ReadBoolean();
				isSolidFluidReactionCalcMethod = archive.ReadBoolean();
			}

			reactionText = archive.ReadString();
			expressionText = archive.ReadString();			
			rateUnitsText = archive.ReadString();
			if(version > DottedVersion.BuildVersion(1,0,0,0))
			{
				heatOfReaction = archive.ReadString();
			}
			if(version > DottedVersion.BuildVersion(1,0,0,1))
			{
				source = archive.ReadString();
			}

			if(version > DottedVersion.BuildVersion(1,0,0,2))
			{
				freeEnergyOfReaction = archive.ReadString();

				reactionCalcType = (eReactionCalcType)archive.ReadInt32();
				reactionReversible = (eReactionReversible)archive.ReadInt32();
				int count = 0;
				count = archive.ReadInt32();
				for (int iCount = 0; iCount < count; iCount++)
				{
					// The as cast turns any object that is not a DataXY into a null entry in the
					// list.
					conversionData.Add(archive.ReadObject() as DataXY);
				}
			}
			if (version > DottedVersion.BuildVersion(1,0,0,3))
			{
				diffusionCoefficient = archive.ReadString();
				filmMassTransferCoefficient = archive.ReadString();
				diffusingComponent = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1,0,0,4))
			{
				mineralSize = archive.ReadString();
				coatingRatio = archive.ReadString();
				substrateSize = archive.ReadString();
				substrateDensity=archive.ReadString();
				heapLeachModels = (eReactionHeapLeachModels)archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1,0,0,5))
			{
				linkedReactionForPhaseChange=archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1,0,0,6))
			{
				maxConversionText = archive.ReadString();
				isNegativeAllowed = false;
			}
			if(version > DottedVersion.BuildVersion(2,0,0,7))
			{
				isNegativeAllowed = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(2,0,0,8))
			{
				initialGuess=archive.ReadString();
			}
			// Newest block; it matches the last four writes in Serialize and must stay in the same
			// order.
			if (version > DottedVersion.BuildVersion(2,0,0,9))
			{
				additionalParameter1=archive.ReadString();
				additionalParameter2 = archive.ReadString();
				tmin=archive.ReadString();
				tmax=archive.ReadString();
			}
		}
		#endregion

		/// <summary>
		/// Only stored and returned here; no method in this class reads it.
		/// </summary>
		bool deserializing = false;

		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		



		public object Clone()
		{
		

			// MemberwiseClone copies field values, so the copy shares the conversionData list with
			// this reaction and keeps its ObjectId; CloneReactions is the path that gives
			// independent points.
			return  MemberwiseClone();
		}

		/// <summary>
		/// Writes a header row and one row per reaction, then returns the row just past the table.
		/// An empty list writes nothing and returns row unchanged. For example, row 10 with three
		/// reactions puts the header at 12, the reactions at 13 to 15, and returns 16.
		/// </summary>
		public int WriteReactionsPDC(int row, SheetView sh, ArrayList reactionList)
		{

			int iRow = row;
			iRow = row;
			// One solid black border side reused for every border this table sets.
			FarPoint.Win.ComplexBorderSide sideTop = new FarPoint.Win
				.ComplexBorderSide(true, Color.Black, 1, DashStyle.Solid, null, new float[] { 0.0f, 1.0f });
			if (reactionList.Count == 0) return iRow;
			if (reactionList.Count > 0)
			{
				// The two increments leave one blank row between the earlier content and the
				// header.
				iRow++;
				iRow++;
				sh.Cells[iRow, 1].Font = new Font("Segoe UI", 7, FontStyle.Bold);
				sh.Cells[iRow, 1].Text = "Reactions";
				sh.Cells[iRow, 3].Font = new Font("Segoe UI", 7, FontStyle.Bold);
				sh.Cells[iRow, 3].Text = "Expression";
				sh.Cells[iRow, 4].Font = new Font("Segoe UI", 7, FontStyle.Bold);
				sh.Cells[iRow, 4].Text = "Source";
				sh.Cells[iRow, 5].Font = new Font("Segoe UI", 7, FontStyle.Bold);
				sh.Cells[iRow, 5].Text = "Heat Of Reaction";

				for (int iCount = 0; iCount < reactionList.Count; iCount++)
				{
					iRow++;
					// A span one row high and two columns wide lets the reaction text fill columns
					// 1 and 2.
					sh.AddSpanCell(iRow, 1, 1, 2);
					// One TextCellType instance is shared by the four cells of the row, so its
					// wrapping settings apply to all of them together.
					FarPoint.Win.Spread.CellType.TextCellType cl = new FarPoint.Win.Spread.CellType.TextCellType();
					cl.WordWrap = true;
					cl.Multiline = true;
					sh.Cells[iRow, 1].CellType = cl;
					sh.Cells[iRow, 3].CellType = cl;
					sh.Cells[iRow, 4].CellType = cl;
					sh.Cells[iRow, 5].CellType = cl;

					sh.Cells[iRow, 1].Text = ((Reaction)reactionList[iCount]).ReactionText;
					sh.Cells[iRow, 3].Text = ((Reaction)reactionList[iCount]).ExpressionText;//rate
					sh.Cells[iRow, 4].Text = ((Reaction)reactionList[iCount]).Source;//source
					sh.Cells[iRow, 5].Text = ((Reaction)reactionList[iCount]).HeatOfReaction;//heat of rxn

					sh.Cells[iRow, 1].Border = new FarPoint.Win.ComplexBorder(sideTop, null, null, null);
					sh.Cells[iRow, 2].Border = new FarPoint.Win.ComplexBorder(null, null, null, null);
					sh.Cells[iRow, 3].Border = new FarPoint.Win.ComplexBorder(sideTop, null, sideTop, null);
					sh.Cells[iRow, 4].Border = new FarPoint.Win.ComplexBorder(sideTop, null, sideTop, null);

					sh.Cells[iRow, 5].Border = new FarPoint.Win.ComplexBorder(sideTop, null, sideTop, null);
					sh.Cells[iRow, 1].Font = new Font("Segoe UI", 7, FontStyle.Regular);
					sh.Cells[iRow, 3].Font = new Font("Segoe UI", 7, FontStyle.Regular);//rate
					sh.Cells[iRow, 4].Font = new Font("Segoe UI", 7, FontStyle.Regular);//source
					sh.Cells[iRow, 5].Font = new Font("Segoe UI", 7, FontStyle.Regular);//heat of rxn
					// Each overlong column multiplies the row height by 1.6 again. Two overlong
					// columns give 2.56 times the height, and all four give about 6.55 times.
					if (sh.Cells[iRow, 1].Text.Length > 79)
					{
						sh.Rows[iRow].Height *= (float)1.6;
					}
					if (sh.Cells[iRow, 3].Text.Length > 18)
					{
						sh.Rows[iRow].Height *= (float)1.6;
					}
					if (sh.Cells[iRow, 4].Text.Length > 18)
					{
						sh.Rows[iRow].Height *= (float)1.6;
					}
					if (sh.Cells[iRow, 5].Text.Length > 25)
					{
						sh.Rows[iRow].Height *= (float)1.6;
					}

				}
				// After the loop, iRow equals the header row plus the count, so iRow -
				// reactionList.Count addresses the header row, which gets borders on its sides.
				sh.Cells[iRow - reactionList.Count, 1].Border = new FarPoint.Win.ComplexBorder(sideTop, sideTop, null, sideTop);
				sh.Cells[iRow - reactionList.Count, 2].Border = new FarPoint.Win.ComplexBorder(null, sideTop, sideTop, sideTop);
				sh.Cells[iRow - reactionList.Count, 3].Border = new FarPoint.Win.ComplexBorder(sideTop, sideTop, sideTop, sideTop);
				sh.Cells[iRow - reactionList.Count, 4].Border = new FarPoint.Win.ComplexBorder(sideTop, sideTop, sideTop, sideTop);
				sh.Cells[iRow - reactionList.Count, 5].Border = new FarPoint.Win.ComplexBorder(sideTop, sideTop, sideTop, sideTop);
				// The two ranges overlap at column 2, which ends up right-aligned because the
				// second assignment runs last.
				sh.Cells[iRow - reactionList.Count, 1, iRow, 2].HorizontalAlignment = CellHorizontalAlignment.Left;
				sh.Cells[iRow - reactionList.Count, 2, iRow, sh.ColumnCount - 1].HorizontalAlignment = CellHorizontalAlignment.Right;
				// Moves to the row after the last reaction, which gets a border line closing the
				// table and is the index returned.
				iRow++;
				sh.Cells[iRow, 1, iRow, 5].Border = new FarPoint.Win.ComplexBorder(null, sideTop, null, null);
			}
			return iRow;
		}










		#region Create Clone
		/// <summary>
		/// Builds a new list of copies in the input order. Each copy comes from Clone and then gets
		/// its own list of new DataXY points, so changing a copy's points leaves the source
		/// untouched. An entry that is not a Reaction makes the foreach cast throw.
		/// </summary>
		public ArrayList CloneReactions(ArrayList ReactionList)
		{
			ArrayList prdList = new ArrayList();
			foreach (Reaction r in ReactionList)
			{
				Reaction cloneReaction = (Reaction)r.Clone();
				ArrayList tempDataXYList = new ArrayList();
				// X and Y are passed to the new points, and the DataName used by the XML export
				// for units is copied to them.
				foreach (DataXY dxy in r.Data)
				{
					DataXY cloneDataXY = new DataXY(dxy.X, dxy.Y);
					cloneDataXY.DataName = dxy.DataName;
					tempDataXYList.Add(cloneDataXY);
				}
				// Direct field assignment replaces the list reference that Clone left shared with
				// the source.
				cloneReaction.conversionData = tempDataXYList;
				prdList.Add(cloneReaction);

			}
			return prdList;
		}
		#endregion
		
	
       /// <summary>
       /// Appends one ReactionList element to prmList, holding one model node per reaction.
       /// Conversion and isotherm data reactions also get a DataList and a unit parameter, and heap
       /// leach reactions get a ParameterList of seven values.
       /// </summary>
       public void XmlWriteReactions(ArrayList ReactionList, System.Xml.XmlElement prmList)
       {
           System.Xml.XmlElement rList = prmList.OwnerDocument.CreateElement("ReactionList");
           System.Xml.XmlElement eqList = prmList.OwnerDocument.CreateElement("EquilibriumList");
           CycadXml cXml = new CycadXml();
           Reaction reaction = null;
           string str = "";
           for (int i = 0; i < ReactionList.Count; ++i)
           {
               // Model label for AppendXmlReactionModelNode: the heap leach model's enum name,
               // "Data", "Isotherm Data", or empty for any other calculation type.
               if (((Reaction)ReactionList[i]).ReactionCalculationType == eReactionCalcType.HeapLeachModels)
                   str = ((Reaction)ReactionList[i]).HeapLeachModels.ToString();
               else if (((Reaction)ReactionList[i]).ReactionCalculationType == eReactionCalcType.ConversionData)
                   str = "Data";
               else if (((Reaction)ReactionList[i]).ReactionCalculationType == eReactionCalcType.IsothermData)
                   str = "Isotherm Data";
               else
                   str = "";
               System.Xml.XmlNode rModel = cXml.AppendXmlReactionModelNode(
                   rList,
                   ((Reaction)ReactionList[i]).ReactionText,
                   ((Reaction)ReactionList[i]).ExpressionText,
                   ((Reaction)ReactionList[i]).RateUnitsText,
                   ((Reaction)ReactionList[i]).Reversible.ToString(),
                   ((Reaction)ReactionList[i]).ReactionCalculationType.ToString(),
                   ((Reaction)ReactionList[i]).maxConversionText,
                   str,
                   ((Reaction)ReactionList[i]).isNegativeAllowed.ToString(),
                   ((Reaction)ReactionList[i]).InitialGuess
                   );
               // Each point becomes a data node of X and Y text. The unit is taken only from the
               // first point's DataName, as its second comma-separated part, so "Conversion,h"
               // gives "h". With no points or no comma, the unit stays empty.
               if (((Reaction)ReactionList[i]).ReactionCalculationType == eReactionCalcType.ConversionData)
               {
                   string unit="";
                   System.Xml.XmlElement dList = prmList.OwnerDocument.CreateElement("DataList");
                   for (int j = 0; j < ((Reaction)ReactionList[i]).Data.Count; ++j)
                   {
                       reaction = ((Reaction)ReactionList[i]);
                       cXml.AppendXmlDataNode(dList, ((DataXY)reaction.Data[j]).X.ToString(),
                           ((DataXY)reaction.Data[j]).Y.ToString());
                       if (j == 0)
                       {
                           String[] sParse = ((DataXY)reaction.Data[j]).DataName.Split(new char[] { ',' });
                           if (sParse.Length > 1)
                               unit = sParse[1];
                       }
                   }
                   rModel.AppendChild(dList);
                   // The unit parameter is appended after the DataList, so it follows the points
                   // inside the model node.
                   cXml.AppendXmlParameterNode(rModel, "TimeUnit","Conversion Data", unit);
               }
               else if (((Reaction)ReactionList[i]).ReactionCalculationType == eReactionCalcType. HeapLeachModels)
               {
                   // The seven heap leach values go, in this fixed order, into a separate
                   // ParameterList under the model node.
                   System.Xml.XmlElement prmhList = prmList.OwnerDocument.CreateElement("ParameterList");
                   cXml.AppendXmlParameterNode(prmhList, "Mineral Size",
                   ((Reaction)ReactionList[i]).MineralSize);
                   cXml.AppendXmlParameterNode(prmhList, "Coating Ratio",
                    ((Reaction)ReactionList[i]).CoatingRatio);
                   cXml.AppendXmlParameterNode(prmhList, "Diffusing Component",
                    ((Reaction)ReactionList[i]).DiffusingComponent);
                   cXml.AppendXmlParameterNode(prmhList, "Diffusion Coefficient",
                    ((Reaction)ReactionList[i]).DiffusionCoefficient);
                   cXml.AppendXmlParameterNode(prmhList, "Film Transfer Coefficient",
                    ((Reaction)ReactionList[i]).FilmMassTransferCoefficient);
                   cXml.AppendXmlParameterNode(prmhList, "Substrate Density",
                    ((Reaction)ReactionList[i]).SubstrateDensity);
                   cXml.AppendXmlParameterNode(prmhList, "Substrate Size",
                    ((Reaction)ReactionList[i]).SubstrateSize);
                   rModel.AppendChild(prmhList);
               }
               else if (((Reaction)ReactionList[i]).ReactionCalculationType == eReactionCalcType.IsothermData)
               {
                   // Follows the same point-and-unit steps as the conversion data case, but labels
                   // the unit as a concentration unit for isotherm data.
                   string unit = "";
                   System.Xml.XmlElement dList = prmList.OwnerDocument.CreateElement("DataList");
                   for (int j = 0; j < ((Reaction)ReactionList[i]).Data.Count; ++j)
                   {
                       reaction = ((Reaction)ReactionList[i]);
                       cXml.AppendXmlDataNode(dList, ((DataXY)reaction.Data[j]).X.ToString(),
                           ((DataXY)reaction.Data[j]).Y.ToString());
                       if (j == 0)
                       {
                           String[] sParse = ((DataXY)reaction.Data[j]).DataName.Split(new char[] { ',' });
                           if (sParse.Length > 1)
                               unit = sParse[1];
                       }
                   }
                   rModel.AppendChild(dList);
                   cXml.AppendXmlParameterNode(rModel, "Concentration Unit", "Isotherm Data",unit);
               }
           }
           // The ReactionList element is attached only after all reactions are added; an empty
           // input list still appends an empty ReactionList.
           prmList.AppendChild(rList);
       }
	}
}

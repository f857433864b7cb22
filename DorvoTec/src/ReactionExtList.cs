/*
 * Keeps a model's reactions, the thermodynamic parameter entries for its process components, and
 * the settings of the equilibrium solver. It moves all of these through three channels: binary
 * archive serialization, an XML tree, and a spreadsheet sheet. The thermo parameter list is
 * rebuilt against ComponentsList each time the ThermoParametersList getter is read, unless
 * noUpdateToThermoParametersList is set. That rebuild also keeps the per-component UNIQUAC
 * interaction lists padded to one value per component. Clone makes a fresh instance with cloned
 * reactions, components and parameters and copied settings, so the copy can be edited apart from
 * the source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Both serialization formats, the binary archive and XML, are written from the same fields
	/// below, so adding a setting means touching Serialize, Deserialize, Clone and
	/// XmlWriteReactions together.
	/// </summary>
	public class ReactionExtList : IInlineSerialization, ICloneable
	{			
		/// <summary>
		/// Only stored and returned by the Deserializing property; nothing in this class reads it
		/// to change behaviour.
		/// </summary>
		private bool deserializing;
		List<Reaction> rxnList = new List<Reaction>();
		/// <summary>
		/// Holds ProcessComponent objects; every use below casts its items to that type. It is not
		/// written by Serialize, so after Deserialize it stays empty until a caller assigns
		/// ComponentsList.
		/// </summary>
		ArrayList componentsList = new ArrayList();
		List<ThermoParameters> thermoParametersList = new List<ThermoParameters>();

		private bool verbose;
		/// <summary>
		/// When true, reading ThermoParametersList returns the stored list as is instead of first
		/// rebuilding it from componentsList.
		/// </summary>
		public bool noUpdateToThermoParametersList;

		/// <summary>
		/// These defaults stand for any value an older archive does not carry, because Deserialize
		/// only overwrites a field when the archive version is new enough to contain it.
		/// </summary>
		private eEquilibriumMethod equilibriumMethod = eEquilibriumMethod.Equilibrium;
		private eNonIdealitiesMethod nonIdealitiesMethod = eNonIdealitiesMethod.Ideal;
		private int contactSteps = 1;
		/// <summary>
		/// Solver settings are kept as strings and written to the archive and XML verbatim, so
		/// their numeric format is whatever the caller supplied.
		/// </summary>
		private string tauGf = "-1e0";
		private string tauG = "-1e-9";
		private string maxIters = "100";
		private string xTolerance = "1.0e-6";
		private string yTolerance = "1.0e-6";

		private eEquilibriumPressureMethod equilibriumPressureMethod = eEquilibriumPressureMethod.ConstantPressure;
		private eIrreversibleMethod irreversibleMethod = eIrreversibleMethod.Concentration;

		public ReactionExtList()
		{
		}

		/// <summary>
		/// Leaves every field at its initializer; the archive's contents are loaded by Deserialize
		/// instead.
		/// </summary>
		protected ReactionExtList(StructuredDeserializationArchive archive)
		{

		}

		/// <summary>
		/// The write order here is the format: Deserialize reads the same values in the same
		/// sequence, gated by version, so new values must be appended at the end together with a
		/// version bump.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			// Each later field is read back only when the stored version is above 2.0.0.k for some
			// k, so this number must rise whenever a field is appended.
			archive.WriteVersion((byte)2, 0, 0, 6);
			archive.Write(rxnList.Count);
			for(int i = 0; i < rxnList.Count; i++)
			{
				archive.WriteObject((Reaction)rxnList[i]);
			}
			archive.Write(thermoParametersList.Count);
			for(int i = 0; i < thermoParametersList.Count; i++)
			{
				archive.WriteObject((ThermoParameters)thermoParametersList[i]);
			}
			// Enums are narrowed to Int16 and then widened to Int32, and Deserialize reverses the
			// same two casts.
			archive.Write((Int32)(Int16) equilibriumMethod);
			archive.Write((Int32)(Int16) nonIdealitiesMethod);
			archive.Write(contactSteps);
			archive.Write(tauGf);
			archive.Write(tauG);
			archive.Write((Int32)(Int16) equilibriumPressureMethod);
			archive.Write(maxIters);
			archive.Write(xTolerance);
			archive.Write(yTolerance);
			archive.Write(verbose);
			archive.Write((Int32)(Int16) irreversibleMethod);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			int intVersion = archive.ReadVersion((byte)2, 0, 0, 6);
			int rxnCount = archive.ReadInt32();
			// Reactions are appended to whatever the list already holds; the list is not cleared
			// first.
			if(rxnList==null) rxnList=new List<Reaction>();
			for(int i = 0; i < rxnCount; i++)
				rxnList.Add(archive.ReadObject() as Reaction);

			if(intVersion > DottedVersion.BuildVersion((byte)2,0,0,0))
			{
				int thermoParametersListCount = archive.ReadInt32();
				if(thermoParametersList==null) thermoParametersList=new List<ThermoParameters>();
				for(int i = 0; i < thermoParametersListCount; i++)
					thermoParametersList.Add(archive.ReadObject() as ThermoParameters);
				equilibriumMethod = (eEquilibriumMethod) (Int16) archive.ReadInt32();
                nonIdealitiesMethod = (eNonIdealitiesMethod)(Int16)archive.ReadInt32();
            }
			// Each check below corresponds to one block Serialize appended, in the same order;
			// reordering these blocks would misalign every later read.
			if(intVersion > DottedVersion.BuildVersion((byte)2,0,0,1))
			{
				contactSteps = archive.ReadInt32();
			}
			if(intVersion > DottedVersion.BuildVersion((byte)2,0,0,2))
			{
				tauGf = archive.ReadString();
				tauG = archive.ReadString();
			}
			if(intVersion > DottedVersion.BuildVersion((byte)2,0,0,3))
			{
				equilibriumPressureMethod = (eEquilibriumPressureMethod) (Int16) archive.ReadInt32();
			}
			// maxIters, both tolerances and verbose were added together and must stay in one
			// block, matching their consecutive writes.
			if(intVersion > DottedVersion.BuildVersion((byte)2,0,0,4))
			{
				maxIters = archive.ReadString();
				xTolerance = archive.ReadString();
				yTolerance = archive.ReadString();
				verbose = archive.ReadBoolean();
			}
			if(intVersion > DottedVersion.BuildVersion((byte)2,0,0,5))
			{
				irreversibleMethod = (eIrreversibleMethod) (Int16) archive.ReadInt32();
			}
		}

		/// <summary>
		/// A plain flag for callers; setting it has no effect inside this class.
		/// </summary>
		public bool Deserializing
		{
			get{return deserializing;}
			set{deserializing = value;}
		}

		#region "Copy method"
		// Members are:
		// List of reactions (reactionlist)
		// List of process components (componentslist)
		//
		public object Clone()
		{
			// Every copy is made through properties or fields of a new instance.
			// noUpdateToThermoParametersList and the Deserializing flag are not copied and start
			// at their defaults.
			ReactionExtList rxList = new ReactionExtList();

			// With no reactions, the copy still gets its own empty list rather than sharing or
			// nulling the source's.
			if(rxnList.Count>0)
			{
				foreach(Reaction rxn in rxnList)
				{
					rxList.ReactionList.Add(((Reaction)rxn.Clone())); 
					// Each data point is rebuilt as a new DataXY from its X and Y values and its name.
					ArrayList newData = new ArrayList();
					foreach(DataXY dxy in rxn.Data)
					{
						DataXY newDxy = new DataXY(dxy.X,dxy.Y);
						newDxy.DataName = dxy.DataName;
						newData.Add(newDxy); 
					}
					rxn.Data = newData;
				}				
			}
			else
			{
				// reactionlist was set null, but need to fix reactions list used
				// by some heatleachmodels
				rxList.ReactionList = new List<Reaction>();
			}
			// Components are cloned one by one, so the copy's components are distinct objects from
			// the source's.
			foreach(ProcessComponent c in componentsList)
			{	
				rxList.componentsList.Add(c.Clone());
			}

			// Iterates the field directly, so cloning does not trigger the rebuild that the
			// ThermoParametersList getter performs.
			foreach(ThermoParameters c in thermoParametersList)
			{	
				rxList.thermoParametersList.Add(((ThermoParameters)c.Clone()));
			}

			// Enum settings go through their properties; the string and int settings below are
			// written to the copy's private fields, which is allowed because both objects are the
			// same class.
			rxList.EquilibriumMethod = equilibriumMethod;			
			rxList.NonIdealitiesMethod = nonIdealitiesMethod;			
			rxList.IrreversibleMethod = irreversibleMethod;			
			rxList.EquilibriumPressureMethod = equilibriumPressureMethod;			

			rxList.contactSteps = contactSteps;
			rxList.tauGf = tauGf;
			rxList.tauG = tauG;
			rxList.maxIters = maxIters;
			rxList.xTolerance = xTolerance;
			rxList.yTolerance = yTolerance;
			rxList.verbose = verbose;

			return rxList;
		}
		#endregion

		#region "ReactionExtList Methods and Properties"
		/// <summary>
		/// Returns the live list, so callers that add or remove reactions change this object
		/// directly.
		/// </summary>
		public List<Reaction> ReactionList
		{
			get
			{
				return rxnList;
			}
			set
			{
				if(rxnList != value)
				{
					rxnList = value;
				}
			}
		}
        /// <summary>
        /// The setter accepts any ArrayList; UpdateThermoParametersList later casts each item to
        /// ProcessComponent.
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
		public eEquilibriumMethod EquilibriumMethod
		{
			get{return equilibriumMethod;}
			set{equilibriumMethod = value;}
		}

		public eIrreversibleMethod IrreversibleMethod
		{
			get{return irreversibleMethod;}
			set{irreversibleMethod = value;}
		}

		public eNonIdealitiesMethod NonIdealitiesMethod
		{
			get{return nonIdealitiesMethod;}
			set{nonIdealitiesMethod = value;}
		}

		public int ContactSteps
		{
			get{return contactSteps;}
			set{contactSteps = value;}
		}

		public eEquilibriumPressureMethod EquilibriumPressureMethod
		{
			get{return equilibriumPressureMethod;}
			set{equilibriumPressureMethod = value;}
		}
		public string TauGf
		{
			get{return tauGf;}
			set{tauGf = value;}
		}
		public string TauG
		{
			get{return tauG;}
			set{tauG = value;}
		}
		public string MaxIters
		{
			get{return maxIters;}
			set{maxIters = value;}
		}
		public string XTolerance
		{
			get{return xTolerance;}
			set{xTolerance = value;}
		}
		public string YTolerance
		{
			get{return yTolerance;}
			set{yTolerance = value;}
		}
		public bool VerboseMessages
		{
			get{return verbose;}
			set{verbose = value;}
		}
		/// <summary>
		/// Reading this property can reorder, drop and add entries, because it calls
		/// UpdateThermoParametersList unless noUpdateToThermoParametersList is true. It returns
		/// null only when the field has been set to null.
		/// </summary>
		public List<ThermoParameters> ThermoParametersList
		{
			get
			{
				if(thermoParametersList != null)
				{
					// The rebuild mutates the same list instance, so a reference obtained earlier
					// also sees the new order.
					if(noUpdateToThermoParametersList == false)
					    UpdateThermoParametersList();

				    return thermoParametersList;
                }

                return null;
            }

            set
            {
				if(thermoParametersList != value)
				{
					thermoParametersList = value;
				}
			}
		}

		/// <summary>
		/// Records an index for InsertUniquac, which reads only component_ as the place to insert a
		/// zero column.
		/// </summary>
		private struct position
		{
			public int component_;
			public int position_;

			public position(int component1, int position1)
			{
				position_   =position1;
				component_  =component1;
			}
		};

		/// <summary>
		/// Rebuilds thermoParametersList in place so that it holds exactly one entry per component,
		/// in componentsList order, matched on ChemicalFormulaName and State. Entries with no
		/// matching component are dropped, kept entries lose nothing, and missing ones are created
		/// with zero UNIQUAC values. Example: components A, B, C and entries B, X give B after the
		/// first pass. The second pass then inserts a new A at 0 and a new C at 2, giving A, B, C,
		/// with X gone.
		/// </summary>
		public List<ThermoParameters> UpdateThermoParametersList()
		{
			bool copied = false;
			int j=0,l=0, count1=0;
            List<ThermoParameters> parametersList = new List<ThermoParameters>();
			ArrayList deleted= new ArrayList();
			ArrayList inserted= new ArrayList();

			// Snapshot of the current entries, needed because the list is cleared next and
			// refilled from this copy.
			for (int z = 0, rows = thermoParametersList.Count; z < rows; z++)
			{
				parametersList.Add((ThermoParameters)thermoParametersList[z]);
			}
			thermoParametersList.Clear();

			// First pass: for each component in order, the first snapshot entry with the same
			// formula name and state is appended. If two components match the same entry, that one
			// object is appended twice.
			for(j=0;j<componentsList.Count;j++)
			   {
				copied = false;
				for (l=0;l< parametersList.Count;l++)
				{
				    // Matching needs both formula name and state, so the same formula in two
				    // states maps to two separate entries.
				    if( (parametersList[l].ChemicalFormulaName ==((ProcessComponent) componentsList[j]).ChemicalFormulaName) &&(parametersList[l].State == ((ProcessComponent) componentsList[j]).State))
					{
						copied = true;
						break;
					}
					else
					{
						deleted.Add(new position(0,l));
						copied = false;
					}
				}
				// l still holds the index at which the inner loop broke, which is the matched
				// entry.
				if(copied == true)
				{
					thermoParametersList.Add((ThermoParameters) parametersList[l]);
				}				
			}
			// Second pass: finds components that got no entry in the first pass and inserts a new
			// entry at the component's own index. Because earlier indices are already filled in
			// order, each insert lands at its final position.
			for(j=0;j<componentsList.Count;j++)
			{
				copied = false;
				for (l=0;l< thermoParametersList.Count;l++)
				{
					if( (thermoParametersList[l].ChemicalFormulaName ==((ProcessComponent) componentsList[j]).ChemicalFormulaName) &&(thermoParametersList[l].State == ((ProcessComponent) componentsList[j]).State))
					{
						copied = true;
						break;

					}
					else
					{
						copied = false;
					}
				}
				// The component index j is recorded so InsertUniquac can add a zero column at the
				// same position in every other entry's interaction lists.
				if(copied == false)
				{
					inserted.Add(new position(j,0));
					// The trailing empty string is passed unchanged as the new entry's fourth
					// constructor argument.
					ThermoParameters thermoParameters = new ThermoParameters(((ProcessComponent) componentsList[j]).ChemicalFormulaName,((ProcessComponent) componentsList[j]).State,((ProcessComponent) componentsList[j]).Component, "");

					// Appends one "0.0" interaction value per component to each of the new entry's
					// two lists; rUniquac and qUniquac end as "0.0" no matter how many times the
					// loop runs.
					for(count1 = 0; count1 < componentsList.Count ; count1++)
					{
						thermoParameters.dUniquac.Add("0.0");
						thermoParameters.uUniquac.Add("0.0");
						thermoParameters.rUniquac = "0.0";
						thermoParameters.qUniquac = "0.0";
					}
					// Insert rather than Add keeps the list aligned with componentsList, because
					// earlier components already occupy indices 0 to j-1.
					thermoParametersList.Insert(j,thermoParameters);

				}				
			}
			// Inserted entries must be handled before CheckUniquac so that zero columns land at
			// the new component's index instead of only being appended at the end.
			InsertUniquac(inserted);
			CheckUniquac();

			return thermoParametersList;
		}

		/// <summary>
		/// Appends "0.0" values to each entry's dUniquac and uUniquac lists. Whether any padding
		/// happens at all depends only on the first entry being shorter than componentsList.
		/// </summary>
		private void CheckUniquac()
		{
			int count1=0, count2=0;

			if(thermoParametersList.Count == 0)
				return;

			// Only this first entry's dUniquac length is compared in the loop below, for every
			// count1.
			ThermoParameters parameters = (ThermoParameters) thermoParametersList[0];
			for(count1 =0; count1 < thermoParametersList.Count; count1++)
			{
				if(parameters.dUniquac.Count < componentsList.Count)
				{
					for(count2 = 0; count2 < componentsList.Count - ((ThermoParameters) thermoParametersList[count1]).dUniquac.Count; count2++)
					{
						((ThermoParameters) thermoParametersList[count1]).dUniquac.Add("0.0");
					}
					for(count2 = 0; count2 < componentsList.Count - ((ThermoParameters) thermoParametersList[count1]).uUniquac.Count; count2++)
					{
						((ThermoParameters) thermoParametersList[count1]).uUniquac.Add("0.0");
					}
				}
			}
		}

		/// <summary>
		/// For each inserted component index, adds a zero to dUniquac and uUniquac of every entry
		/// that is still shorter than componentsList. The zero goes at that index, or at the end if
		/// the list is too short to insert there. Example: with three components and B holding two
		/// values, inserting index 0 makes B's lists "0.0" followed by the two old values.
		/// </summary>
		private void InsertUniquac(ArrayList inserted)
		{
			foreach(position pos in inserted)
			{
				int insertPosition = (int) pos.component_;

				foreach(ThermoParameters parameters in thermoParametersList)
				{
					// Entries already as long as componentsList, such as those just created with
					// one value per component, are skipped, so they do not grow past that length.
					if(parameters.dUniquac.Count < componentsList.Count)
					{
						// Insert needs an index no larger than Count; for an index beyond that,
						// appending has the same effect on the final column count.
						if(insertPosition >= parameters.dUniquac.Count)
						{
							parameters.dUniquac.Add("0.0");
							parameters.uUniquac.Add("0.0");
						}
						else
						{
							parameters.dUniquac.Insert(insertPosition,"0.0");
							parameters.uUniquac.Insert(insertPosition,"0.0");
						}
					}
				}
			}
		}
		#endregion

		#region "Methods for XML data stream read and write"
		/// <summary>
		/// Updates existing reactions from an XML tree by position: the i-th Reaction node under
		/// ParameterList/ReactionList goes to ReactionList[i]. No reactions are created, so the
		/// list must already hold at least as many reactions as there are nodes. Each field is
		/// changed only when its child node is present.
		/// </summary>
		public void XmlProcessUnitResults(XmlNode node)
		{
			XmlNode xNode = (XmlNode) node.SelectSingleNode("ParameterList/ReactionList");
			if(xNode != null)
			{
				XmlNodeList xList = (XmlNodeList) xNode.SelectNodes("Reaction");
				if(xList != null)
				{
					XmlNode xMasterNode = null;
					// Reading the property returns the live list, so the assignments below change
					// this object's reactions directly.
					List<Reaction> r = ReactionList;

					for(int i=0;i<xList.Count;i++)
					{
						xMasterNode = (XmlNode) xList.Item(i);
						if(xMasterNode.Name=="Reaction")
						{
							XmlNode xChildNode = (XmlNode) xMasterNode.SelectSingleNode("Name");
							if(xChildNode!=null)
							{
								r[i].ReactionText = xChildNode.InnerText;
							}

							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("Value");
							if(xChildNode!=null)
							{
								r[i].ExpressionText = xChildNode.InnerText;
							}
							// Text is compared with the enum names; an unknown value falls back to
							// Extent, while a missing node leaves the reaction unchanged.
							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("Reversible");
							if(xChildNode!=null)
							{
								if(xChildNode.InnerText == eReactionReversible.Equilibrium.ToString())
									r[i].Reversible = eReactionReversible.Equilibrium;
								else if(xChildNode.InnerText == eReactionReversible.Extent.ToString())
									r[i].Reversible = eReactionReversible.Extent;
								else if(xChildNode.InnerText == eReactionReversible.Irreversible.ToString())
									r[i].Reversible = eReactionReversible.Irreversible;
								else
									r[i].Reversible = eReactionReversible.Extent;
							}
							// Independent ifs compare the text against each enum name; text that
							// names no value leaves ReactionCalculationType unchanged.
							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("ReactionType");
							if(xChildNode!=null)
							{
								string p = xChildNode.InnerText;
								if(p == eReactionCalcType.Adsorption.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.Adsorption;
								if(p == eReactionCalcType.AqueousPhase.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.AqueousPhase;
								if(p == eReactionCalcType.AqueousPrecipitation.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.AqueousPrecipitation;
								if(p == eReactionCalcType.BacterialGrowth.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.BacterialGrowth;
								if(p == eReactionCalcType.Companion2D.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.Companion2D;
								if(p == eReactionCalcType.ConversionData.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.ConversionData;
								if(p == eReactionCalcType.ConversionExpression.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.ConversionExpression;
								if(p == eReactionCalcType.Crystallisation.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.Crystallisation;
								if(p == eReactionCalcType.DefinedConversion.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.DefinedConversion;
								if(p == eReactionCalcType.EquilibriumConstant.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.EquilibriumConstant;
								if(p == eReactionCalcType.Evaporation.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.Evaporation;
								if(p == eReactionCalcType.GasAbsorption.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.GasAbsorption;
								if(p == eReactionCalcType.GasMassTransfer.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.GasMassTransfer;
								if(p == eReactionCalcType.GasPhase.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.GasPhase;
								if(p == eReactionCalcType.GasStripping.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.GasStripping;
								if(p == eReactionCalcType.HeapLeachModels.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.HeapLeachModels;
								if(p == eReactionCalcType.HenrysLaw.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.HenrysLaw;
								if(p == eReactionCalcType.HomogeneousGasPhaseReaction.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.HomogeneousGasPhaseReaction;
								if(p == eReactionCalcType.HomogeneousLiquidPhaseReaction.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.HomogeneousLiquidPhaseReaction;
								if(p == eReactionCalcType.IsothermData.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.IsothermData;
								if(p == eReactionCalcType.Precipitation.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.Precipitation;
								if(p == eReactionCalcType.ShrinkingCore2D.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.ShrinkingCore2D;
								if(p == eReactionCalcType.ShrinkingCoreModel.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.ShrinkingCoreModel;
								if(p == eReactionCalcType.ShrinkingParticleModel.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.ShrinkingParticleModel;
								if(p == eReactionCalcType.SolubilityData.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.SolubilityData;
								if(p == eReactionCalcType.SublimationReaction.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.SublimationReaction;
								if(p == eReactionCalcType.VapourLiquidEquilibrium.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.VapourLiquidEquilibrium;
								if(p == eReactionCalcType.WaterHydrolysis.ToString())
									r[i].ReactionCalculationType = eReactionCalcType.WaterHydrolysis;
							}
							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("MaxConversion");
							if(xChildNode!=null)
							{
								r[i].MaxConversionText = xChildNode.InnerText;
							}
							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("Model");
							if(xChildNode!=null)
							{
								string p = xChildNode.InnerText;
							}
							// Only the exact text "True" sets the flag; any other text, including
							// "true", clears it.
							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("IsNegativeAllowed");
							if(xChildNode!=null)
							{
								if(xChildNode.InnerText == "True")
								{
									r[i].IsNegativeAllowed = true;
								}
								else
								{
									r[i].IsNegativeAllowed = false;
								}
							}
							xChildNode = (XmlNode) xMasterNode.SelectSingleNode("InitialGuess");
							if(xChildNode != null)
							{
								r[i].InitialGuess = xChildNode.InnerText;
							}
							XmlNode xChild = (XmlNode) xMasterNode.SelectSingleNode("HeatOfReaction");
							if(xChild != null)
							{
								r[i].HeatOfReaction = xChild.InnerText;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a ReactionList element under prmList that holds one node per reaction, the solver
		/// settings as parameter nodes, and a ThermoParametersList child. It returns the
		/// ReactionList element after appending it, so calling it twice adds two ReactionList
		/// elements. It reads the thermoParametersList field directly, so no rebuild against
		/// componentsList happens here.
		/// </summary>
		public XmlElement XmlWriteReactions(XmlElement prmList)
		{
			XmlElement xRxnListElement = (XmlElement) prmList.OwnerDocument.CreateElement("ReactionList");
			XmlElement xRxnColumnListElement = (XmlElement) prmList.OwnerDocument.CreateElement("EquilibriumList");
			XmlElement xThermoParametersListElement = (XmlElement) prmList.OwnerDocument.CreateElement("ThermoParametersList");

			CycadXml xml = new CycadXml();
			Reaction r = null;
			string extraInfo = "";

			// reactions list
			for(int i=0;i<ReactionList.Count;i++)
			{
				// extraInfo carries the heap leach model name for HeapLeachModels, a fixed label
				// for the two data-driven types, and is empty otherwise.
				if(ReactionList[i].ReactionCalculationType == eReactionCalcType.HeapLeachModels)
					extraInfo = ReactionList[i].HeapLeachModels.ToString();
				else if(ReactionList[i].ReactionCalculationType == eReactionCalcType.ConversionData)
					extraInfo = "Data";
				else if(ReactionList[i].ReactionCalculationType == eReactionCalcType.IsothermData)
					extraInfo = "Isotherm Data";
				else
					extraInfo = "";

				XmlNode xRxnNode = xml.AppendXmlReactionModelNode(xRxnListElement, ReactionList[i].ReactionText, ReactionList[i].ExpressionText, ReactionList[i].RateUnitsText, ReactionList[i].Reversible.ToString(), ReactionList[i].ReactionCalculationType.ToString(), ReactionList[i].MaxConversionText, extraInfo, ReactionList[i].IsNegativeAllowed.ToString(), ReactionList[i].InitialGuess,ReactionList[i].Parameter1, ReactionList[i].Parameter2, ReactionList[i].Tmin, ReactionList[i].Tmax);

				if(ReactionList[i].ReactionCalculationType == eReactionCalcType.ConversionData)
				{
					XmlElement xDataListElement = (XmlElement) prmList.OwnerDocument.CreateElement("DataList");
					string name = "";
					string refId = "";
					// Each point is written as its X and Y text. Only the first point's DataName
					// is parsed, split on commas: its second field becomes the time unit and its
					// third the reference ID. For example, "x,min,R7" gives "min" and "R7". With
					// fewer fields they stay empty.
					for(int j=0;j<ReactionList[i].Data.Count;j++)
					{
						r = (Reaction) ReactionList[i];
						xml.AppendXmlDataNode(xDataListElement, ((DataXY)r.Data[j]).X.ToString(), ((DataXY)r.Data[j]).Y.ToString());
						if(j == 0)
						{
							// A DataName without commas yields a one-element array, so name and
							// refId keep their empty defaults.
							string[] names = ((DataXY) r.Data[j]).DataName.Split(',');
							if(names.Length > 1)
								name = names[1];
							if(names.Length > 2)
								refId = names[2];
						}
					}
					xRxnNode.AppendChild(xDataListElement);
					xml.AppendXmlParameterNode(xRxnNode, "TimeUnit", "Conversion Data", name);
					xml.AppendXmlParameterNode(xRxnNode, "ReferenceID", refId, "");
				}
				else if(ReactionList[i].ReactionCalculationType == eReactionCalcType.IsothermData)
				{
					XmlElement xDataListElement = (XmlElement) prmList.OwnerDocument.CreateElement("DataList");
					string name = "";
					string titleName = "Element";
					// Same layout as conversion data, but the third DataName field becomes the
					// parameter node's title, defaulting to "Element" when absent.
					for(int j=0;j<ReactionList[i].Data.Count;j++)
					{
						r = (Reaction) ReactionList[i];
						xml.AppendXmlDataNode(xDataListElement, ((DataXY)r.Data[j]).X.ToString(), ((DataXY)r.Data[j]).Y.ToString());
						if(j == 0)
						{
							string[] names = ((DataXY) r.Data[j]).DataName.Split(',');
							if(names.Length > 1)
								name = names[1];
							if(names.Length > 2)
								titleName = names[2];
						}
					}
					xRxnNode.AppendChild(xDataListElement);
					xml.AppendXmlParameterNode(xRxnNode, titleName, name, "Isotherm Data");
				}
				else if(ReactionList[i].ReactionCalculationType == eReactionCalcType.HeapLeachModels)
				{
					// Heap leach reactions carry seven physical parameters, while
					// ShrinkingCoreModel below writes a four-value subset under the same
					// ParameterList name.
					XmlElement xRxnParameters = (XmlElement) prmList.OwnerDocument.CreateElement("ParameterList");
					xml.AppendXmlParameterNode(xRxnParameters, "Mineral Size", ReactionList[i].MineralSize);
					xml.AppendXmlParameterNode(xRxnParameters, "Coating Ratio", ReactionList[i].CoatingRatio);
					xml.AppendXmlParameterNode(xRxnParameters, "Diffusing Component", ReactionList[i].DiffusingComponent);
					xml.AppendXmlParameterNode(xRxnParameters, "Diffusion Coefficient", ReactionList[i].DiffusionCoefficient);
					xml.AppendXmlParameterNode(xRxnParameters, "Film Transfer Coefficient", ReactionList[i].FilmMassTransferCoefficient);
					xml.AppendXmlParameterNode(xRxnParameters, "Substrate Density", ReactionList[i].SubstrateDensity);
					xml.AppendXmlParameterNode(xRxnParameters, "Substrate Size", ReactionList[i].SubstrateSize);
					xRxnNode.AppendChild(xRxnParameters);
				}
				else if(ReactionList[i].ReactionCalculationType == eReactionCalcType.ShrinkingCoreModel)
				{
					XmlElement xPrmListElement = (XmlElement) prmList.OwnerDocument.CreateElement("ParameterList");
					xml.AppendXmlParameterNode(xPrmListElement, "Diffusion Coefficient", ReactionList[i].DiffusionCoefficient);
					xml.AppendXmlParameterNode(xPrmListElement, "Film Transfer Coefficient", ReactionList[i].FilmMassTransferCoefficient);
					xml.AppendXmlParameterNode(xPrmListElement, "Diffusing Component", ReactionList[i].DiffusingComponent);
					xml.AppendXmlParameterNode(xPrmListElement, "Mineral Size", ReactionList[i].MineralSize);
					xRxnNode.AppendChild(xPrmListElement);
				}
			}
			// Solver settings follow the reaction nodes inside the same ReactionList element.
			xml.AppendXmlParameterNode(xRxnListElement, "Equilibrium Method", equilibriumMethod.ToString());
			xml.AppendXmlParameterNode(xRxnListElement, "Non-Idealities Method", nonIdealitiesMethod.ToString());
			xml.AppendXmlParameterNode(xRxnListElement, "Contact Steps", contactSteps.ToString());
			xml.AppendXmlParameterNode(xRxnListElement, "tau Gf", tauGf);
			xml.AppendXmlParameterNode(xRxnListElement, "tau G", tauG);
			xml.AppendXmlParameterNode(xRxnListElement, "Equilibrium Pressure Method", equilibriumPressureMethod.ToString());
			xml.AppendXmlParameterNode(xRxnListElement, "Irreversible Method", irreversibleMethod.ToString());
			xml.AppendXmlParameterNode(xRxnListElement,"Maximum Iterations",maxIters);
			xml.AppendXmlParameterNode(xRxnListElement,"X Tolerance",xTolerance);
			xml.AppendXmlParameterNode(xRxnListElement,"Y Tolerance",yTolerance);
			xml.AppendXmlParameterNode(xRxnListElement,"Verbose",verbose.ToString());

			// thermo parameters list
			if(equilibriumMethod == eEquilibriumMethod.GibbsFreeEnergy && nonIdealitiesMethod == eNonIdealitiesMethod.Ideal)
			{
				// Gibbs energy with ideal behaviour needs only the inclusion flag and phase for
				// each entry; the flag is written as "1" or "0".
				for(int i=0;i<thermoParametersList.Count;i++)
				{
					XmlElement xParameterElement = (XmlElement) prmList.OwnerDocument.CreateElement("Parameter");
					xml.AppendXmlNode(xParameterElement, "Name",thermoParametersList[i].ChemicalFormulaName);
					xml.AppendXmlNode(xParameterElement, "Type",thermoParametersList[i].State);
					if(thermoParametersList[i].GibbsInclude == true)
					{
						xml.AppendXmlNode(xParameterElement, "GibbsIncluded","1");
					}
					else
					{
						xml.AppendXmlNode(xParameterElement, "GibbsIncluded","0");
					}
					xml.AppendXmlNode(xParameterElement, "GibbsPhase",thermoParametersList[i].GibbsPhase);
					xThermoParametersListElement.AppendChild(xParameterElement);
				}
			}
			// This check is separate from the one above, so under NonIdeal the richer layout is
			// written whatever the equilibrium method is. Under any other pair of methods, no
			// Parameter nodes are written.
			if(nonIdealitiesMethod == eNonIdealitiesMethod.NonIdeal)
			{
				for(int i=0;i<thermoParametersList.Count;i++)
				{
					XmlElement xParameterElement = (XmlElement) prmList.OwnerDocument.CreateElement("Parameter");
					xml.AppendXmlNode(xParameterElement, "Name",thermoParametersList[i].ChemicalFormulaName);
					xml.AppendXmlNode(xParameterElement, "Type",thermoParametersList[i].State);
					if(thermoParametersList[i].GibbsInclude == true)
					{
						xml.AppendXmlNode(xParameterElement, "GibbsIncluded","1");
					}
					else
					{
						xml.AppendXmlNode(xParameterElement, "GibbsIncluded","0");
					}
					xml.AppendXmlNode(xParameterElement, "GibbsPhase",thermoParametersList[i].GibbsPhase);
					xml.AppendXmlNode(xParameterElement, "NonIdealityInclude",thermoParametersList[i].NonIdealityInclude.ToString());
					xml.AppendXmlNode(xParameterElement, "NonIdealityType",thermoParametersList[i].NonIdealityType.ToString());
					xml.AppendXmlNode(xParameterElement, "qUniquac",((string) thermoParametersList[i].qUniquac.ToString()));
					xml.AppendXmlNode(xParameterElement, "rUniquac",((string) thermoParametersList[i].rUniquac.ToString()));
					// The interaction lists are joined with commas and no trailing separator; for
					// example, "0.1" and "0.2" become "0.1,0.2", and an empty list gives "".
					string str = "";
					for(int j=0; j<thermoParametersList[i].uUniquac.Count; j++)
					{
						str += (string) thermoParametersList[i].uUniquac[j];
						if(j<thermoParametersList[i].uUniquac.Count-1)
							str += ",";
					}
					xml.AppendXmlNode(xParameterElement, "uUniquac",str);
					str = "";
					for(int j=0; j<thermoParametersList[i].dUniquac.Count; j++)
					{
						str += (string) thermoParametersList[i].dUniquac[j];
						if(j<thermoParametersList[i].dUniquac.Count-1)
							str += ",";
					}
					xml.AppendXmlNode(xParameterElement, "dUniquac",str);
					xThermoParametersListElement.AppendChild(xParameterElement);
				}
			}

			// The ThermoParametersList child is always appended, even when neither method branch
			// added any Parameter nodes.
			xRxnListElement.AppendChild(xThermoParametersListElement);

			prmList.AppendChild(xRxnListElement);

			return xRxnListElement;
		}
		#endregion

		#region "Methods for XML Excel read and write"
		/// <summary>
		/// Writes the reactions as a formatted table on the sheet, starting two rows below row, and
		/// returns the row index after the table. An empty reactionList writes nothing and returns
		/// row unchanged. Example: row 10 with three reactions puts the header on 12 and the
		/// reactions on 13 to 15, and returns 16.
		/// </summary>
		public int WriteReactionsPDC(int row, SheetView sh, List<Reaction> reactionList)
		{
			int i=0;
			i = row;

			// This border side is reused for the top edge of the header row and of the row below
			// the last reaction.
			ComplexBorderSide thick_top_border= new ComplexBorderSide(true, Color.Gray, 1, System.Drawing.Drawing2D.DashStyle.Solid, null, new float[2]{0, 1});
			FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType();
			txt.WordWrap = true;
			txt.Multiline = true;
			//
			// WRITE VALUES OF REACTIONS
			//
			if(reactionList.Count == 0)
				return i;

			// Two increments leave one blank row between whatever precedes row and the header.
			if(reactionList.Count >0)
			{
				i = i + 1;
				i = i+1;
				sh.Cells[i, 1].Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
				sh.Cells[i, 1].Text = "Reactions";
			
				sh.Cells[i, 3].Font = new Font("Segoe UI", 8.25F, FontStyle.Bold);
				sh.Cells[i, 3].Text = "Expression";
				sh.Cells[i,4].Font = new Font("Segoe UI",8.25F,FontStyle.Bold);
				sh.Cells[i,5].Font = new Font("Segoe UI",8.25F,FontStyle.Bold);
				sh.Cells[i, 5].Text = "Heat Of Reaction, J/mol";

				for(int r=0; r < reactionList.Count;r++)
				{
					i = i+1;
					// Columns 1 and 2 are merged so the reaction text has room; column 2 is given
					// no text of its own.
					sh.AddSpanCell(i, 1, 1, 2);
					sh.Cells[i,1].CellType = txt;
					sh.Cells[i,3].CellType = txt;
					sh.Cells[i,4].CellType = txt;
					sh.Cells[i,5].CellType = txt;
                    sh.Cells[i, 1].Text = reactionList[r].ReactionText;
					sh.Cells[i, 3].Text = reactionList[r].ExpressionText;
					sh.Cells[i,4].Text = reactionList[r].Source;
					sh.Cells[i,5].Text = reactionList[r].HeatOfReaction;
					sh.Cells[i,1].Border = new ComplexBorder(null, null, null, null);
					sh.Cells[i,2].Border = new ComplexBorder(null, null, null, null);
					sh.Cells[i,3].Border = new ComplexBorder(null, null, null, null);
					sh.Cells[i,4].Border = new ComplexBorder(null, null, null, null);
					sh.Cells[i,5].Border = new ComplexBorder(null, null, null, null);
					sh.Cells[i,1].Font = new Font("Segoe UI",8.25F,FontStyle.Regular);
					sh.Cells[i,3].Font = new Font("Segoe UI",8.25F,FontStyle.Regular);
					sh.Cells[i,4].Font = new Font("Segoe UI",8.25F,FontStyle.Regular);
					sh.Cells[i,5].Font = new Font("Segoe UI",8.25F,FontStyle.Regular);
					// Each check multiplies the current height, so the growth compounds: a row
					// whose reaction text and expression are both long ends at 1.6 × 1.6 = 2.56
					// times its height.
					if(sh.Cells[i, 1].Text.Length > 79)
					{
						sh.Rows[i].Height = sh.Rows[i].Height * 1.6F;
					}
					if(sh.Cells[i, 3].Text.Length > 18)
					{
						sh.Rows[i].Height = sh.Rows[i].Height * 1.6F;
					}
					if(sh.Cells[i, 4].Text.Length > 18)
					{
						sh.Rows[i].Height = sh.Rows[i].Height * 1.6F;
					}
					if(sh.Cells[i, 5].Text.Length > 25)
					{
						sh.Rows[i].Height = sh.Rows[i].Height * 1.6F;
					}

				}
				// After the loop, i is the last reaction row, so i minus the reaction count is the
				// header row, which gets the top and bottom border.
				sh.Cells[i-reactionList.Count,1].Border = new ComplexBorder(null,thick_top_border, null, thick_top_border);
				sh.Cells[i-reactionList.Count,2].Border = new ComplexBorder(null,thick_top_border, null, thick_top_border);
				sh.Cells[i-reactionList.Count,3].Border = new ComplexBorder(null,thick_top_border, null, thick_top_border);
				sh.Cells[i-reactionList.Count,4].Border = new ComplexBorder(null,thick_top_border, null, thick_top_border);
				sh.Cells[i-reactionList.Count,5].Border = new ComplexBorder(null,thick_top_border, null, thick_top_border);
				// The second range also starts at column 2, so column 2 ends up right-aligned and
				// only column 1 stays left-aligned.
				sh.Cells[i-reactionList.Count, 1, i, 2].HorizontalAlignment = CellHorizontalAlignment.Left;
				sh.Cells[i-reactionList.Count, 2, i,sh.ColumnCount-1].HorizontalAlignment = CellHorizontalAlignment.Right;
				// Moves past the last reaction to the row that closes the table with a top border;
				// this row index is what the caller receives.
				i++;
				sh.Cells[i, 1, i, 5].Border = new ComplexBorder(null, thick_top_border, null,null);
			}
			return i;
		}
		#endregion
	}
}

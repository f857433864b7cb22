/*
 * Holds the parameters of one breakage and selection function, along with its component, state,
 * function name, pebble percentage, a P80 matching flag and two lists of X and Y values. Every
 * numeric parameter is kept as text. Serialize writes the data under version 2.0.0.4. Deserialize
 * reads back whatever the file's version carries and leaves the other fields at their initializer
 * defaults. Clone starts from MemberwiseClone, so a copy carries every field of the original. A
 * private helper evaluates a Rosin–Rammler style curve from a size, a scale and a sharpness index.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// This class defines the breakage and selection functions.
	/// </summary>
	public class BreakageAndSelectionFunction : ICloneable,
				IInlineSerialization
	{
		#region Member data

		/// <summary>
		/// XValues and YValues are not written by Serialize, and Clone shares these list instances
		/// with the copy because MemberwiseClone copies only the references.
		/// </summary>
		private System.Collections.ArrayList xValues = new ArrayList();
		private	System.Collections.ArrayList yValues = new ArrayList();
		/// <summary>
		/// component and state are filled by the two-argument constructor. They are written and
		/// read as plain strings in every file version.
		/// </summary>
		private	string component = "";
		private	string state = "";
		private string functionName = "Beta";
		private string parameterK = "0.2";
		private string parameterAlpha = "0.5";
		private string parameterN1 = "0.5";
		private string parameterN2 = "2.5";
		private string parameterS = "0.05";
		private string parameterMinSize = "0.0";
		private string pebblePercentage="0.0";
		private string parameterS2 = "0.0";
		private string parameterGamma = "1.0";
		private string parameterGamma2 = "1.0";
		private string parameterN3 = "0.0";
		private string parameterAlpha2 = "1.0";
		private string parameterDcrit = "6000.0";
		/// <summary>
		/// Serialize never writes the four Beta and four Alpha0x/Alpha1x parameters, and
		/// Deserialize never reads them. After loading they hold these "0.0" defaults.
		/// </summary>
		private string parameterBeta00 = "0.0";
		private string parameterBeta01 = "0.0";
		private string parameterBeta1 = "0.0";
		private string parameterBeta2 = "0.0";
		private string parameterAlpha01 = "0.0";
		private string parameterAlpha02 = "0.0";
		private string parameterAlpha11 = "0.0";
		private string parameterAlpha12 = "0.0";
		/// <summary>
		/// matchP80 defaults to false and is only read back from files above version 2.0.0.3.
		/// </summary>
		private bool matchP80;

		[Description("Flag to set whether to match the model P80 with the Required p80 by changing the value of S1.")]
		public bool MatchP80
		{
			get { return this.matchP80; }
			set { this.matchP80 = value; }
		}

		public string PebblePercentage
		{
			get{return this.pebblePercentage;}
			set {this.pebblePercentage = value;}
		}
		public System.Collections.ArrayList XValues
		{
			get{return this.xValues;}	
			set {this.xValues = value;}
		}

		public System.Collections.ArrayList YValues 
		{
			get {return this.yValues;}
			set {this.yValues = value;}
		}

		public string Component
		{
			get {return this.component;}
			set {this.component = value;}
		}

		public string State
		{
			get {return this.state;}
			set {this.state = value;}
		}

		public string FunctionName
		{
			get {return this.functionName;}
			set {this.functionName = value;}
		}

		public string ParameterK 
		{
			get{return this.parameterK;}
			set {this.parameterK = value;}
		} 	

		public string ParameterAlpha 
		{
			get{return this.parameterAlpha;}
			set {this.parameterAlpha = value;}
		} 	
		public string ParameterN1 
		{
			get{return this.parameterN1;}
			set {this.parameterN1 = value;}
		} 
	
		public string ParameterN2 
		{
			get{return this.parameterN2;}
			set {this.parameterN2 = value;}
		} 	
		public string ParameterS 
		{
			get{return this.parameterS;}
			set {this.parameterS = value;}
		} 		

		public string ParameterMinimumSize 
		{
			get{return this.parameterMinSize;}
			set {this.parameterMinSize = value;}
		}


		public string ParameterS2 
		{
			get{return this.parameterS2;}
			set {this.parameterS2= value;}
		}

		public string ParameterGamma 
		{
			get{return this.parameterGamma;}
			set {this.parameterGamma= value;}
		}



		public string ParameterGamma2 
		{
			get{return this.parameterGamma2;}
			set {this.parameterGamma2= value;}
		}

		public string ParameterN3 
		{
			get{return this.parameterN3;}
			set {this.parameterN3= value;}
		}

		public string ParameterAlpha2 
		{
			get{return this.parameterAlpha2;}
			set {this.parameterAlpha2= value;}
		}

		public string ParameterDcrit 
		{
			get{return this.parameterDcrit;}
			set {this.parameterDcrit= value;}
		}

		public string ParameterBeta00 
		{
			get{return this.parameterBeta00;}
			set {this.parameterBeta00= value;}
		}

		public string ParameterBeta01 
		{
			get{return this.parameterBeta01;}
			set {this.parameterBeta01= value;}
		}

		public string ParameterBeta1 
		{
			get{return this.parameterBeta1;}
			set {this.parameterBeta1= value;}
		}

		public string ParameterBeta2 
		{
			get{return this.parameterBeta2;}
			set {this.parameterBeta2= value;}
		}

		public string ParameterAlpha01 
		{
			get{return this.parameterAlpha01;}
			set {this.parameterAlpha01= value;}
		}

		public string ParameterAlpha02 
		{
			get{return this.parameterAlpha02;}
			set {this.parameterAlpha02= value;}
		}

		public string ParameterAlpha11 
		{
			get{return this.parameterAlpha11;}
			set {this.parameterAlpha11= value;}
		}

		public string ParameterAlpha12 
		{
			get{return this.parameterAlpha12;}
			set {this.parameterAlpha12= value;}
		}		


		#endregion // Member data

		#region Calculations
		public void CalculateBreakageAndSelectionFunction(BreakageAndSelectionFunction curve)
		{
			

		}

		private double rosin_rammler(double s, double q, double SharpnessInd)
		{
			// Taking the log of SharpnessInd gives a positive n only when SharpnessInd is between
			// 0 and 1; otherwise the result stays 0. For example, a SharpnessInd of 0.5 gives n of
			// about 2.27.
			double n = -1.572/Math.Log(SharpnessInd);
			double result = 0.0;

			if(n > 0 && q > 0) 
			{
				// The result rises from 0 toward 1 as s grows. For example, with s equal to q the
				// power is 1 for any n, giving 1 - e^-1, about 0.632.
				result = 1 - Math.Exp(-Math.Pow(s/q,n));
			}

			return result;
		}


		#endregion


		#region Constructor and Serialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public BreakageAndSelectionFunction() : base()
		{
			objectId = Guid.NewGuid();
		}

		public BreakageAndSelectionFunction(string _component, string _state)
		{
			objectId = Guid.NewGuid();

			component = _component;
			state = _state;
		}
		
		bool deserializing;
		public bool Deserializing
		{
			get {return deserializing;}
			set {deserializing = value;}
		}

		Guid objectId;
		public Guid ObjectId
		{
			get {return objectId;}
		}


		#region ICloneable Implementation

		/// <summary>
		/// Because MemberwiseClone copies objectId and deserializing as well, the copy reports the
		/// same ObjectId as the original.
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone already copies every field. The assignments below copy the strings
			// again, and the four Beta parameters rely on that first copy alone.
			BreakageAndSelectionFunction newCurve = this.MemberwiseClone() as BreakageAndSelectionFunction;

			newCurve.parameterK = this.parameterK;
			newCurve.parameterAlpha = this.parameterAlpha;
			newCurve.parameterN1 = this.parameterN1;
			newCurve.parameterN2 = this.parameterN2;
			newCurve.parameterS = this.parameterS;
			newCurve.parameterMinSize = this.parameterMinSize;
			newCurve.functionName = this.functionName;
			newCurve.component = this.component ;
			newCurve.state = this.state;
			newCurve.parameterS2 = this.parameterS2;
			newCurve.parameterGamma = this.parameterGamma;
			newCurve.parameterGamma2 = this.parameterGamma2;
			newCurve.parameterN3 = this.parameterN3;
			newCurve.parameterAlpha2 = this.parameterAlpha2;
			newCurve.parameterDcrit = this.parameterDcrit;
			newCurve.pebblePercentage = this.pebblePercentage;
			newCurve.matchP80 = this.matchP80;

			return newCurve;
		}

		#endregion // ICloneable Implementation


		#region Serialization

		/// <summary>
		/// Nothing is read from the archive here, so every field keeps its initializer default
		/// until Deserialize is called.
		/// </summary>
		protected BreakageAndSelectionFunction(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// Serializes the main part for the element.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			// Each version adds fields at the end. Deserialize reads them only when the file's
			// version is above the one that came before, so new fields must go last with a new
			// version.
			archive.WriteVersion(2,0,0,4);

			archive.Write(parameterK);
			archive.Write(parameterAlpha);
			archive.Write(parameterN1);
			archive.Write(parameterN2);
			archive.Write(parameterS);
			archive.Write(parameterMinSize);
			archive.Write(functionName);
			archive.Write(component);
			archive.Write(state);
			archive.Write(parameterS2);
			archive.Write(parameterGamma);
			archive.Write(parameterGamma2);
			archive.Write(parameterN3);
			archive.Write(parameterAlpha2);
			archive.Write(parameterDcrit);
			archive.Write(this.pebblePercentage);
			archive.Write(matchP80);
		}

		/// <summary>
		/// Deserializes the main part for the element.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			int version = archive.ReadVersion(2,0,0,4);
			if (version < DottedVersion.BuildVersion(2,0,0,2))
			{
				// The ToString calls use the current culture, so a decimal separator here may
				// differ from the one in the default strings.
				double temp = 0.0;
				temp = archive.ReadDouble();
				parameterK = temp.ToString();
				temp = archive.ReadDouble();
				parameterAlpha = temp.ToString();
				temp = archive.ReadDouble();
				parameterN1 = temp.ToString();
				temp = archive.ReadDouble();
				parameterN2 = temp.ToString();
				temp = archive.ReadDouble();
				parameterS = temp.ToString();
				temp = archive.ReadDouble();
				parameterMinSize = temp.ToString();
				functionName = archive.ReadString();
				component = archive.ReadString();
				state = archive.ReadString();

				if (version > DottedVersion.BuildVersion(2,0,0,0))
				{
					temp = archive.ReadDouble();
					parameterS = temp.ToString();
					temp = archive.ReadDouble();
					parameterS2 = temp.ToString();
					temp = archive.ReadDouble();
					parameterAlpha = temp.ToString();
					temp = archive.ReadDouble();
					parameterGamma2 = temp.ToString();
					temp = archive.ReadDouble();
					parameterGamma = temp.ToString();
					temp = archive.ReadDouble();
					parameterDcrit = temp.ToString();
					temp = archive.ReadDouble();
					parameterK = temp.ToString();
					temp = archive.ReadDouble();
					parameterN3 = temp.ToString();
					temp = archive.ReadDouble();
					parameterN1 = temp.ToString();
					temp = archive.ReadDouble();
					parameterN2 = temp.ToString();
				}
			}

			if (version > DottedVersion.BuildVersion(2,0,0,1))
			{

				parameterK = archive.ReadString();
				parameterAlpha = archive.ReadString();
				parameterN1 = archive.ReadString();
				parameterN2 = archive.ReadString();
				parameterS = archive.ReadString();
				parameterMinSize = archive.ReadString();
				functionName = archive.ReadString();
				component = archive.ReadString();
				state = archive.ReadString();
				parameterS2 = archive.ReadString();
				parameterGamma = archive.ReadString();
				parameterGamma2 = archive.ReadString();
				parameterN3 = archive.ReadString();
				parameterAlpha2 = archive.ReadString();
				parameterDcrit = archive.ReadString();
			}

			// pebblePercentage was added after the fifteen strings. Older files leave it at "0.0".
			if (version > DottedVersion.BuildVersion(2, 0, 0, 2))
			{
				this.pebblePercentage = archive.ReadString();
			}

			if(version > DottedVersion.BuildVersion(2, 0, 0, 3))
			{
				matchP80 = archive.ReadBoolean();
			}			

		}
		#endregion
		
		#endregion // Constructor and Serialization
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;

using Microsoft.Win32;

namespace DorvoTec
{
    public class Gradation : ICloneable, IInlineSerialization
    {
        private Distribution gradation_data = new Distribution();

        private string component = "";
        private string state = "";
        private string gradationCurveVariable = "Size";

        private string gradationCurveName = "Rosin Rammler D80";
        private double gradationCurveParameter1 = 100.0;
        private double gradationCurveParameter2 = 0.8;
        private double gradationCurveParameter4 = 50.0;

        private string _gradationCurveParameter1 = "100.0";
        private string _gradationCurveParameter2 = "0.8";
        private string _gradationCurveParameter3 = "0.0";
        private string _gradationCurveParameter4 = "50.0";
        private string _gradationCurveParameter5 = "50.0";
        private string parameter1Unit = "micron";

        private List<DataXY> userDataXY = new List<DataXY>();
        private string _pebblePercentage = "0.0";
        private LengthAndUnit cSS = new LengthAndUnit();


        private System.Guid objectId;
        private bool deserializing;

        private double gradationCurveParameter3 = 0.0;
        private double pebblePercentage = 0;

        public List<DataXY> UserPSDdata
        {
            get
            {
                return this.userDataXY;
            }
            set
            {
                this.userDataXY = value;
            }
        }

        public LengthAndUnit CSS
        {
            get
            {
                return this.cSS;
            }
            set
            {
                this.cSS = value;
            }
        }


        public string PebblePercentage
        {
            get
            {
                return this._pebblePercentage;
            }
            set
            {
                this._pebblePercentage = value;
            }
        }


        public string SizeUnit
        {
            get
            {
                return parameter1Unit;
            }
            set
            {
                parameter1Unit = value;
            }
        }


       

        /// <summary>
        /// Assigning a new Distribution does not copy GradationCurveName into it; only the
        /// GradationCurveName setter updates PsdName.
        /// </summary>
        public Distribution GradationCurve
        {
            get
            {
                return gradation_data;
            }
            set
            {
                if (gradation_data != value)
                {
                    gradation_data = value;
                }
            }
        }
        public string Component
        {
            get
            {
                return component;
            }
            set
            {
                component = value;
            }
        }
        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }


        public string GradationCurveName
        {
            get
            {
                return gradationCurveName;
            }
            set
            {
                // Keeps the Distribution's PsdName in step with the name. Deserialize sets the
                // field directly and does not do this.
                gradationCurveName = value;
                gradation_data.PsdName = value;
            }
        }

        public string GradationCurveVariable
        {
            get
            {
                return gradationCurveVariable;
            }
            set
            {
                gradationCurveVariable = value;
                gradationCurveVariable = value;
            }
        }

        public string GradationCurveParameter1
        {
            get
            {
                return this._gradationCurveParameter1;
            }
            set
            {
                this._gradationCurveParameter1 = value;
            }
        }

        public string GradationCurveParameter2
        {
            get
            {
                return this._gradationCurveParameter2;
            }
            set
            {
                this._gradationCurveParameter2 = value;
            }
        }

        public string GradationCurveParameter3
        {
            get
            {
                return this._gradationCurveParameter3;
            }
            set
            {
                this._gradationCurveParameter3 = value;
            }
        }

        public string GradationCurveParameter4
        {
            get
            {
                return this._gradationCurveParameter4;
            }
            set
            {
                this._gradationCurveParameter4 = value;
            }
        }

        public string GradationCurveParameter5
        {
            get
            {
                return this._gradationCurveParameter5;
            }
            set
            {
                this._gradationCurveParameter5 = value;
            }
        }

        /// <summary>
        /// Both point lists live in the Distribution, not in this object, so they follow whatever
        /// object is assigned to GradationCurve. GradationCurveYValues reads and writes PsdXValues.
        /// </summary>
        public ArrayList GradationCurveXValues
        {
            get
            {
                return gradation_data.PsdXSizes;
            }
            set
            {
                gradation_data.PsdXSizes = value;
            }
        }

        public ArrayList GradationCurveYValues
        {
            get
            {
                return gradation_data.PsdXValues;
            }
            set
            {
                gradation_data.PsdXValues = value;
            }
        }


        public Gradation()
            : base()
        {
            // Clone copies this field, so a copy keeps its source's ObjectId.
            objectId = System.Guid.NewGuid();
        }

        public bool Deserializing
        {
            get
            {
                return deserializing;
            }
            set
            {
                this.deserializing = value;
            }
        }
        public System.Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        public object Clone()
        {
            // MemberwiseClone shares references. The Distribution and each DataXY are then cloned,
            // so edits to the copy's curve or points do not reach the original. cSS stays shared
            // with the source.
            Gradation gradation = this.MemberwiseClone() as Gradation;

            gradation.gradation_data = (Distribution)gradation_data.Clone();
            int count = userDataXY.Count;
            gradation.userDataXY = new List<DataXY>();
            for (int i = 0; i < count; i++)
            {
                gradation.userDataXY.Add((DataXY)userDataXY[i].Clone());
            }

            return gradation;
        }


        /// <summary>
        /// Reads nothing from the archive and leaves objectId unassigned; field initializers supply
        /// defaults until Deserialize runs.
        /// </summary>
        protected Gradation(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            // Deserialize must read the same order: the four header strings, parameters 1 to 4 as
            // text, the Distribution, unit, pebble text, CSS, the point count with each point, and
            // parameter 5 last.
            archive.WriteVersion(2, 0, 0, 6);

            archive.Write(this.component);
            archive.Write(this.state);
            archive.Write(this.gradationCurveVariable);
            archive.Write(this.gradationCurveName);

            archive.Write(this._gradationCurveParameter1);
            archive.Write(this._gradationCurveParameter2);
            archive.Write(this._gradationCurveParameter3);
            archive.Write(this._gradationCurveParameter4);

            archive.WriteObject(this.gradation_data);
            archive.Write(this.parameter1Unit);
            archive.Write(this._pebblePercentage);
            archive.WriteObject(this.cSS);
            // The count goes first so Deserialize knows how many point objects to read.
            archive.Write(this.UserPSDdata.Count);
            for (int i = 0; i < this.UserPSDdata.Count; i++)
            {
                archive.WriteObject(this.UserPSDdata[i]);
            }

            archive.Write(this._gradationCurveParameter5);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int version = archive.ReadVersion(2, 0, 0, 6);

            this.component = archive.ReadString();
            this.state = archive.ReadString();
            this.gradationCurveVariable = archive.ReadString();
            this.gradationCurveName = archive.ReadString();
            if (version <= DottedVersion.BuildVersion(2, 0, 0, 5))
            {
                this.gradationCurveParameter1 = archive.ReadDouble();
                this._gradationCurveParameter1 = gradationCurveParameter1.ToString();
                this.gradationCurveParameter2 = archive.ReadDouble();
                this._gradationCurveParameter2 = gradationCurveParameter2.ToString();
                this.gradationCurveParameter3 = archive.ReadDouble();
                this._gradationCurveParameter3 = gradationCurveParameter3.ToString();
                this.gradationCurveParameter4 = archive.ReadDouble();
                this._gradationCurveParameter4 = gradationCurveParameter4.ToString();
            }
            else
            {
                this._gradationCurveParameter1 = archive.ReadString();
                this._gradationCurveParameter2 = archive.ReadString();
                this._gradationCurveParameter3 = archive.ReadString();
                this._gradationCurveParameter4 = archive.ReadString();
            }

            this.gradation_data = archive.ReadObject() as Distribution;
            if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                this.parameter1Unit = archive.ReadString();
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 2))
            {
                if (version <= DottedVersion.BuildVersion(2, 0, 0, 5))
                {
                    this.pebblePercentage = archive.ReadDouble();
                    this._pebblePercentage = pebblePercentage.ToString();
                }
                else
                {
                    this._pebblePercentage = archive.ReadString();
                }
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 3))
            {
                this.cSS = archive.ReadObject() as DorvoTec.LengthAndUnit;
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 4))
            {
                int count = archive.ReadInt32();
                this.userDataXY.Capacity = count;
                for (int i = 0; i < count; i++)
                {
                    // An object that is not a DataXY is added to the list as null by the as-cast.
                    DataXY y = archive.ReadObject() as DataXY;
                    this.userDataXY.Add(y);
                }
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 5))
            {
                this._gradationCurveParameter5 = archive.ReadString();

            }
        }



        /// <summary>
        /// Works on the curve argument rather than on this instance, and clears both lists first. A
        /// parse failure on parameter 1, 2 or 3 therefore returns with the lists empty and only the
        /// earlier parameters copied into the Distribution. Parsing uses the current culture,
        /// matching how old numeric parameters were turned into text.
        /// </summary>
        public void CalculateGradationCurveTyler(Gradation curve, double upper, int numXClasses)
        {
            double s;
            double x;
            curve.gradation_data.PsdXSizes.Clear();
            curve.gradation_data.PsdXValues.Clear();
            curve.gradation_data.PsdName = curve.gradationCurveName;

            double parameter1;
            if (Double.TryParse(curve.GradationCurveParameter1, out parameter1))
            {
                curve.gradation_data.PsdParameter1 = parameter1;
            }
            else
            {
                return;
            }
            double parameter2;
            if (Double.TryParse(curve.GradationCurveParameter2, out parameter2))
            {
                curve.gradation_data.PsdParameter2 = parameter2;
            }

            else
            {
                return;
            }
            double parameter3;
            if (Double.TryParse(curve.GradationCurveParameter3, out parameter3))
            {
                curve.gradation_data.PsdParameter3 = parameter3;
            }
            else
            {
                return;
            }

            // Sizes step down from upper by 2^(1/4), about 1.1892: with upper 1000 and numXClasses
            // 3 they are 1000, 840.9 and 707.1. Inserting each point at index 0 leaves both lists
            // ascending by size, [707.1, 840.9, 1000], with each value from GetDistributionAtSize
            // at the same index as its size.
            double step = Math.Sqrt(Math.Sqrt(2.0));
            s = upper;
            for (int k = 0; k < numXClasses; k++)
            {
                x = curve.gradation_data.GetDistributionAtSize(s);
                curve.gradation_data.PsdXSizes.Insert(0, s);
                curve.gradation_data.PsdXValues.Insert(0, x);
                s = s / step;
            }
        }

        /// <summary>
        /// Computes the short-circuit fraction plus the remaining fraction times rx = 1 - exp(ln(1
        /// - refcutpoint/100) * (s/q)^alpha). At s = q, rx equals refcutpoint/100. refcutpoint must
        /// stay below 100 for the logarithm to be finite.
        /// </summary>
        double rosin_rammler(double s, double q, double SharpnessInd, double shortcircuitfactor, double refcutpoint)
        {
            double x = 0.0;
            double alpha = 0;
            double rx;
            {
                double constK;
                constK = Math.Log(1.0 - refcutpoint / 100);
                // Sharpness below 0 or above 1 is clamped to a fixed exponent. Inside that range,
                // alpha = -1.572 / ln(SharpnessInd), so 0.5 gives -1.572 / -0.693 ≈ 2.27. A
                // sharpness of exactly 0 or 1 gives an alpha that is not positive, so rx is 0 and
                // only shortcircuitfactor is returned.
                if (SharpnessInd < 0)
                {
                    alpha = 0.0001;
                }
                else if (SharpnessInd > 1.0)
                {
                    alpha = 0.99999;
                }
                else
                {
                    alpha = -1.572 / Math.Log(SharpnessInd);
                }
                if ((alpha > 0) && (q > 0))
                {
                    rx = 1.0 - Math.Exp(constK * (Math.Pow((double)(s) / (double)(q), alpha)));
                }
                else
                {
                    rx = 0;
                }
                // Worked example: shortcircuitfactor 0.1, refcutpoint 50 and s = q give rx 0.5, so
                // x = 0.1 + 0.9 * 0.5 = 0.55.
                x = shortcircuitfactor + (1.0 - shortcircuitfactor) * rx;
            }
            return x;
        }

        /// <summary>
        /// Same curve as rosin_rammler, but the exponent is given directly instead of derived from
        /// a sharpness. A non-positive D50 or alpha gives rx 0, so the method returns
        /// shortcircuitfactor.
        /// </summary>
        double rosin_rammler_alpha(double size, double D50, double alpha, double shortcircuitfactor, double refcutpoint)
        {
            double x = 0.0;
            double rx;
            double constK;
            constK = Math.Log(1.0 - refcutpoint / 100);

            if ((D50 > 0) && (alpha > 0))
            {
                rx = 1.0 - Math.Exp(constK * (Math.Pow((double)(size) / (double)(D50), alpha)));
            }
            else
            {
                rx = 0;
            }
            x = shortcircuitfactor + (1.0 - shortcircuitfactor) * rx;
            return x;
        }




        #region XML Functions

        /// <summary>
        /// Appends a GradationData element to prmList with three children. Unit holds SizeUnit,
        /// Classes holds the sizes and Size holds the values, each as one comma-joined string such
        /// as "707.1,840.9,1000". Numbers are formatted with the current culture.
        /// </summary>
        public void XmlWriteGradationData(XmlElement prmList)
        {
            CycadXml cd = new CycadXml();
            XmlNode node1 = prmList.OwnerDocument.CreateElement("GradationData");
            string data = "";
            string data1 = "";
            double d;
            // The class count is taken from the sizes. PsdXValues must hold at least that many
            // entries, each a boxed double, or the index or the cast throws. Empty lists give
            // empty strings.
            gradation_data.PsdXClasses = gradation_data.PsdXSizes.Count;
            for (int i = 0; i < (gradation_data.PsdXClasses); i++)
            {
                if (i == 0)
                {
                    data1 = gradation_data.PsdXSizes[i].ToString();
                    d = (double)gradation_data.PsdXValues[i];
                    data = d.ToString();
                }
                else
                {
                    data1 = data1 + "," + gradation_data.PsdXSizes[i].ToString();
                    d = (double)gradation_data.PsdXValues[i];
                    data = data + "," + d.ToString();
                }

            }

            cd.AppendXmlNode(node1, "Unit", SizeUnit);
            cd.AppendXmlNode(node1, "Classes", data1);
            cd.AppendXmlNode(node1, "Size", data);

            prmList.AppendChild(node1);
        }

        #endregion
    }
}

/*
 * Holds gradation curves as either one overall curve or a list of per-component curves, chosen by
 * GradationModel, and moves them between memory, a versioned archive and an XML parameter list.
 * Clone deep-copies the curves. Serialize and Deserialize must keep the same field order.
 * XmlWriteGradationData writes only the curves that the current model selects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using IxdaLio.Serialization;
using System.Xml;

namespace DorvoTec
{
    public class GradationCurves : ICloneable, IInlineSerialization
    {
        /// <summary>
        /// Used when the model is GradationCurveOverall; it is non-null on construction, but
        /// Deserialize can set it to null if the archived object is not a Gradation.
        /// </summary>
        private Gradation gradationOverallCurve = new Gradation();
        /// <summary>
        /// Per-component curves, used when the model is GradationCurveIndividual; the setter stores
        /// the caller's own list, so later changes to that list show here.
        /// </summary>
        private List<Gradation> gradationIndividualCurves = new List<Gradation>();
        private eGradationModel gradationModel = eGradationModel.GradationCurveOverall;
        private eGradationOrigin gradationDataOrigin;

        public eGradationOrigin GradationDataOrigin
        {
            get
            {
                return gradationDataOrigin;
            }
            set
            {
                if (gradationDataOrigin != value)
                {
                    gradationDataOrigin = value;
                }
            }
        }

        public eGradationModel GradationModel
        {
            get
            {
                return gradationModel;
            }
            set
            {
                if (gradationModel != value)
                {
                    gradationModel = value;
                }
            }
        }

        public List<Gradation> GradationIndividualCurves
        {
            get
            {
                return gradationIndividualCurves;
            }
            set
            {
                if (gradationIndividualCurves != value)
                {
                    gradationIndividualCurves = value;
                }
            }
        }

        public Gradation GradationOverallCurve
        {
            get
            {
                return gradationOverallCurve;
            }
            set
            {
                if (gradationOverallCurve != value)
                {
                    gradationOverallCurve = value;
                }
            }
        }

        /// <summary>
        /// Only this constructor gives the object a new identity; the archive constructor leaves
        /// objectId as Guid.Empty.
        /// </summary>
        public GradationCurves()
        {
            objectId = Guid.NewGuid();
        }

        bool deserializing;
        public bool Deserializing
        {
            get
            {
                return deserializing;
            }
            set
            {
                deserializing = value;
            }
        }

        private Guid objectId;
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        public object Clone()
        {
            // MemberwiseClone copies objectId and the deserializing flag, so the copy reports the
            // same ObjectId as the original; the curves are then replaced with their own Clone
            // results rather than shared references.
            GradationCurves copyOfGradation = ((GradationCurves)(this.MemberwiseClone()));
            copyOfGradation.gradationOverallCurve = (Gradation)this.gradationOverallCurve.Clone();
            copyOfGradation.gradationIndividualCurves = new List<Gradation>();
            for (int i = 0; i < gradationIndividualCurves.Count; i++)
            {
                copyOfGradation.gradationIndividualCurves.Add((Gradation)this.gradationIndividualCurves[i].Clone());
            }
            copyOfGradation.gradationModel = gradationModel;
            copyOfGradation.gradationDataOrigin = gradationDataOrigin;
            return copyOfGradation;
        }

        /// <summary>
        /// Leaves every field at its initializer: an empty overall curve, an empty individual list,
        /// the Overall model and an empty objectId.
        /// </summary>
        protected GradationCurves(StructuredDeserializationArchive archive)
        {

        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            // The order below is the archive format: model, overall curve, individual count, each
            // individual curve, then origin; Deserialize reads in exactly this order.
            archive.WriteVersion(2, 0, 0, 3);
            archive.Write((int)gradationModel);
            archive.WriteObject(gradationOverallCurve);
            archive.Write(gradationIndividualCurves.Count);
            if (gradationIndividualCurves.Count > 0)
            {
                foreach (Gradation grad in gradationIndividualCurves)
                {
                    archive.WriteObject(grad);
                }
            }
            archive.Write((int)gradationDataOrigin);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int version = archive.ReadVersion(2, 0, 0, 3);
            // The Int32 is narrowed to Int16 before the enum cast, so only its low 16 bits decide
            // the model.
            gradationModel = (eGradationModel)((Int16)archive.ReadInt32());
            gradationOverallCurve = archive.ReadObject() as Gradation;

            int indCount = 0;
            indCount = archive.ReadInt32();
            if (indCount > 0)
            {
                for (int i = 0; i < indCount; i++)
                {
                    Gradation grad = archive.ReadObject() as Gradation;
                    // Curves are appended to the existing list, which is not cleared first, so any
                    // curves already held stay ahead of the archived ones.
                    GradationIndividualCurves.Add(grad);
                }
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 2)) gradationDataOrigin = (eGradationOrigin)((Int16)archive.ReadInt32());

        }
        public void XmlWriteGradationData(XmlElement prmList)
        {
            CycadXml cx = new CycadXml();
            // Only the Individual and Overall models produce output; any other model value appends
            // nothing to prmList.
            if (this.gradationModel == eGradationModel.GradationCurveIndividual)
            {
                XmlElement element1 = prmList.OwnerDocument.CreateElement("GradationCurveList");
                for (int i = 0; i < this.gradationIndividualCurves.Count; i++)
                {
                    // Each curve becomes one node tagged with its component, state, the shared
                    // data origin and its curve variable; only Parameter 1 carries the size unit.
                    XmlNode Curve = cx.AppendXmlGradationCurveNode(element1, this.gradationIndividualCurves[i].Component, this.gradationIndividualCurves[i].State, this.GradationDataOrigin.ToString(), this.gradationIndividualCurves[i].GradationCurveVariable);
                    cx.AppendXmlParameterNode(Curve, "Equation Type", this.gradationIndividualCurves[i].GradationCurveName, "");
                    cx.AppendXmlParameterNode(Curve, "Parameter 1", this.gradationIndividualCurves[i].GradationCurveParameter1.ToString(), this.gradationIndividualCurves[i].SizeUnit);
                    cx.AppendXmlParameterNode(Curve, "Parameter 2", this.gradationIndividualCurves[i].GradationCurveParameter2.ToString(), "");
                    cx.AppendXmlParameterNode(Curve, "Parameter 3", this.gradationIndividualCurves[i].GradationCurveParameter3.ToString(), "");
                    // PebblePercentage is a percent string turned into a fraction, e.g. "25"
                    // becomes 0.25; double.Parse uses the current culture and throws if the text
                    // is not a number.
                    cx.AppendXmlParameterNode(Curve, "Pebble Fraction", (double.Parse(this.gradationIndividualCurves[i].PebblePercentage) / 100).ToString(), "");
                   
                }
                prmList.AppendChild(element1);
            }
            else if (this.gradationModel == eGradationModel.GradationCurveOverall)
            {
                XmlElement element2 = prmList.OwnerDocument.CreateElement("GradationCurveList");
                XmlNode Curve = cx.AppendXmlGradationCurveNode(element2, "Overall", "", this.gradationDataOrigin.ToString(), this.gradationOverallCurve.GradationCurveVariable);
                if (GradationDataOrigin == eGradationOrigin.DataBase)
                {
                    // Database-origin curves write their own data into the curve node instead of
                    // the fixed parameter list below.
                    this.gradationOverallCurve.XmlWriteGradationData((XmlElement)Curve);
                }
                else
                {
                    cx.AppendXmlParameterNode(Curve, "Equation Type", this.gradationOverallCurve.GradationCurveName, "");
                    cx.AppendXmlParameterNode(Curve, "Parameter 1", this.gradationOverallCurve.GradationCurveParameter1, this.gradationOverallCurve.SizeUnit);
                    cx.AppendXmlParameterNode(Curve, "Parameter 2", this.gradationOverallCurve.GradationCurveParameter2, "");
                    cx.AppendXmlParameterNode(Curve, "Parameter 3", this.gradationOverallCurve.GradationCurveParameter3, "");
                    cx.AppendXmlParameterNode(Curve, "Pebble Fraction", (double.Parse(this.gradationOverallCurve.PebblePercentage) / 100).ToString(), "");
                }
                prmList.AppendChild(element2);
            }

        }
    }
}

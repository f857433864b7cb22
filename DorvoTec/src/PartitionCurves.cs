using System;
using System.Collections;
using System.ComponentModel;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// The partition curves of a screen deck: one curve per component and an overall curve.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PartitionCurves : ICloneable, IInlineSerialization
	{
		private ArrayList partitionCurveList = new ArrayList();
		private PartitionCurve partitionCurveOverall = new PartitionCurve();
		private bool deserializing;

		public PartitionCurves()
		{
		}

		protected PartitionCurves(StructuredDeserializationArchive archive)
		{
		}

		public ArrayList PartitionCurveList
		{
			get { return partitionCurveList; }
			set { partitionCurveList = value; }
		}

		public PartitionCurve PartitionCurveOverall
		{
			get { return partitionCurveOverall; }
			set { partitionCurveOverall = value; }
		}

		/// <summary>
		/// Writes the count, each curve, then the overall curve; Deserialize reads them in the
		/// same order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(partitionCurveList.Count);
			foreach (PartitionCurve curve in partitionCurveList)
			{
				archive.WriteObject(curve);
			}
			archive.WriteObject(partitionCurveOverall);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			int count = archive.ReadInt32();
			partitionCurveList = new ArrayList(count);
			for (int i = 0; i < count; i++)
			{
				partitionCurveList.Add(archive.ReadObject() as PartitionCurve);
			}
			partitionCurveOverall = archive.ReadObject() as PartitionCurve;
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		/// <summary>
		/// The copy holds copies of the curves.
		/// </summary>
		public object Clone()
		{
			PartitionCurves p = (PartitionCurves)MemberwiseClone();
			p.partitionCurveList = new ArrayList();
			foreach (PartitionCurve curve in partitionCurveList)
			{
				p.partitionCurveList.Add(curve.Clone());
			}
			p.partitionCurveOverall = (PartitionCurve)partitionCurveOverall.Clone();
			return p;
		}
	}
}

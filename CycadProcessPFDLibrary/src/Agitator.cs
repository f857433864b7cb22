using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// The agitator of an agitated vessel or tank. The vessel owns it, sizes and places it over its
	/// own symbol and draws it and its tag; the agitator draws a drive on top, the shaft and the
	/// impeller of its type near the bottom of its rectangle.
	/// </summary>
	public class Agitator : PFDLibTagBase
	{
		#region Members
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;
		#endregion

		#region Constructors
		public Agitator()
		{
		}

		[Description("Constructor.")]
		protected Agitator(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		#region Serialization
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 1);
			archive.Write((int)agitationEquipment);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 1);
			agitationEquipment = (eAgitatorType)(short)archive.ReadInt32();
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			if (!(shallowCopy is Agitator))
				return;

			(shallowCopy as Agitator).agitationEquipment = this.agitationEquipment;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The kind of agitator; None draws nothing.
		/// </summary>
		[Category("Equipment")]
		[Description("The type of agitator.")]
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
					RaisePropertyChangingEvent("AgitationEquipment");
					agitationEquipment = value;
					Invalidate();
					RaisePropertyChangedEvent("AgitationEquipment");
				}
			}
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the symbol only. The tag is drawn by the owning vessel through DrawTagText, after
		/// the vessel has placed the agitator.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			if (agitationEquipment == eAgitatorType.None)
				return;

			MeasurementUnit width = BoundingRectangle.Width;
			MeasurementUnit height = BoundingRectangle.Height;
			Point2D top = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Top);
			Point2D impeller = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Top + height * 0.85);

			// A pneumatic agitator is an air lance: no drive, the pipe ends in rising bubbles.
			if (agitationEquipment == eAgitatorType.Pneumatic)
			{
				Rendering.DrawLine(engine, top, impeller);
				MeasurementUnit bubble = width * 0.08;
				for (int i = 1; i <= 3; i++)
				{
					Rendering.DrawEllipse(engine, new Rectangle2D(impeller.X + bubble * (i - 2) - bubble / 2.0, impeller.Y - bubble * (1.5 * i), bubble, bubble));
				}
				return;
			}

			// The drive sits on top: 40% of the width, 10% of the height.
			Rectangle2D drive = new Rectangle2D(BoundingRectangle.Center.X - width * 0.2, BoundingRectangle.Top, width * 0.4, height * 0.1);
			Rendering.FillRectangle(engine, drive);
			Rendering.DrawRectangle(engine, drive);
			Rendering.DrawLine(engine, new Point2D(top.X, drive.Bottom), impeller);

			switch (agitationEquipment)
			{
				case eAgitatorType.PitchBladeTurbine:
					DrawPitchedBlades(engine, impeller, width, height);
					break;
				case eAgitatorType.DOP:
				case eAgitatorType.Spirok:
					// Ring impellers: the ring seen from the side.
					Rendering.DrawEllipse(engine, new Rectangle2D(impeller.X - width * 0.3, impeller.Y - height * 0.03, width * 0.6, height * 0.06));
					break;
				case eAgitatorType.Dual:
					DrawFlatBlades(engine, new Point2D(impeller.X, BoundingRectangle.Top + height * 0.55), width, height);
					DrawFlatBlades(engine, impeller, width, height);
					break;
				default:
					DrawFlatBlades(engine, impeller, width, height);
					break;
			}
		}

		/// <summary>
		/// A hub across 60% of the width with a filled blade at each end.
		/// </summary>
		private void DrawFlatBlades(IRenderEngine engine, Point2D hub, MeasurementUnit width, MeasurementUnit height)
		{
			Rendering.DrawLine(engine, new Point2D(hub.X - width * 0.3, hub.Y), new Point2D(hub.X + width * 0.3, hub.Y));
			Rectangle2D left = new Rectangle2D(hub.X - width * 0.3, hub.Y - height * 0.03, width * 0.1, height * 0.06);
			Rectangle2D right = new Rectangle2D(hub.X + width * 0.2, hub.Y - height * 0.03, width * 0.1, height * 0.06);
			Rendering.FillRectangle(engine, left);
			Rendering.DrawRectangle(engine, left);
			Rendering.FillRectangle(engine, right);
			Rendering.DrawRectangle(engine, right);
		}

		/// <summary>
		/// Two blades leaving the hub at opposite slopes.
		/// </summary>
		private void DrawPitchedBlades(IRenderEngine engine, Point2D hub, MeasurementUnit width, MeasurementUnit height)
		{
			Rendering.DrawLine(engine, hub, new Point2D(hub.X - width * 0.3, hub.Y - height * 0.05));
			Rendering.DrawLine(engine, hub, new Point2D(hub.X + width * 0.3, hub.Y + height * 0.05));
		}
		#endregion
	}
}

using System;
#if (DESKTOP)
using System.Drawing;
#endif
#if (UNIVERSAL || WINDOWS)
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.UI;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
#endif
using System.Linq;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using System.Windows.Forms;

namespace IxdaLio.DesktopHost
{
	public partial class PageViewer : UserControl
	{
		public Point2D AdjustPointForSnapping(Point2D point, Element sourceElement, Element targetElement, SnappingOptions snapTo, out SnappingOptions snappedXTo, out SnappingOptions snappedYTo)
		{
			Size2D edit = Size2D.Empty;
			snappedXTo = SnappingOptions.None;
			snappedYTo = SnappingOptions.None;
			if (Page != null)
			{
				if (snapTo == SnappingOptions.None)
				{
					return point;
				}
				if (targetElement != null && (Page.SnapTo & SnappingOptions.ControlPoints) == SnappingOptions.ControlPoints && (snapTo & SnappingOptions.ControlPoints) == SnappingOptions.ControlPoints)
				{
					Point2D targetPt = CoordinateConverter.PageToContainer(targetElement, point);
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.ControlPoints], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					ElementPoint snapPt = targetElement.GetClosestElementPoint(typeof(ConnectionPoint), point);
					if (snapPt != null)
					{
						Line distance = new Line(targetPt, snapPt.Location);
						if (distance.Length <= strength + snapPt.Bounds.Width / 2)
						{
							targetPt = snapPt.Location;
							targetPt = CoordinateConverter.ContainerToPage(targetElement, targetPt);
							edit = targetPt - point;
							snappedXTo = snappedYTo = SnappingOptions.ControlPoints;
							return targetPt;
						}
					}
				}
				if (targetElement != null && (Page.SnapTo & SnappingOptions.PlugPoints) == SnappingOptions.PlugPoints && (snapTo & SnappingOptions.PlugPoints) == SnappingOptions.PlugPoints)
				{
					Point2D targetPt = CoordinateConverter.PageToContainer(targetElement, point);
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.PlugPoints], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					ElementPoint snapPt = targetElement.GetClosestElementPoint(typeof(PlugPoint), point, targetElement.ShapeType != ShapeType.Connector);
					if (snapPt != null)
					{
						Line distance = new Line(targetPt, snapPt.Location);
						if (distance.Length <= strength + snapPt.Bounds.Width / 2)
						{
							targetPt = snapPt.Location;
							targetPt = CoordinateConverter.ContainerToPage(targetElement, targetPt);
							edit = targetPt - point;
							snappedXTo = snappedYTo = SnappingOptions.PlugPoints;
							return targetPt;
						}
					}
				}
				if (targetElement != null && (Page.SnapTo & SnappingOptions.BasicConnectionPoints) == SnappingOptions.BasicConnectionPoints && (snapTo & SnappingOptions.BasicConnectionPoints) == SnappingOptions.BasicConnectionPoints)
				{
					Point2D targetPt = CoordinateConverter.PageToContainer(targetElement, point);
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.BasicConnectionPoints], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					ElementPoint snapPt = targetElement.GetClosestElementPoint(typeof(ControlPoint), point, true);
					if (snapPt != null)
					{
						Line distance = new Line(targetPt, snapPt.Location);
						if (distance.Length <= strength + snapPt.Bounds.Width / 2)
						{
							targetPt = snapPt.Location;
							targetPt = CoordinateConverter.ContainerToPage(targetElement, targetPt);
							edit = targetPt - point;
							snappedXTo = snappedYTo = SnappingOptions.BasicConnectionPoints;
							return targetPt;
						}
					}
				}
				if (targetElement != null && !(targetElement is Shape) && !(targetElement is IElementContainer) && (Page.SnapTo & SnappingOptions.ElementCenter) == SnappingOptions.ElementCenter && (snapTo & SnappingOptions.ElementCenter) == SnappingOptions.ElementCenter)
				{
					Point2D targetPt = CoordinateConverter.PageToContainer(targetElement, point);
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.ElementCenter], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					if (targetElement.ConvertToClosestLocationOnGeometryOutline(ref targetPt, strength))
					{
						targetPt = CoordinateConverter.ContainerToPage(targetElement, targetPt);
						edit = targetPt - point;
						snappedXTo = snappedYTo = SnappingOptions.ElementCenter;
						return targetPt;
					}
				}
				if ((Page.SnapTo & SnappingOptions.GuidePoints) == SnappingOptions.GuidePoints && (snapTo & SnappingOptions.GuidePoints) == SnappingOptions.GuidePoints)
				{
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.GuidePoints], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					if (snappedXTo == SnappingOptions.None || !edit.Width.IsEmpty)
					{
						Guide horizontalGuide = Page.HorizontalGuides.GetClosest(Page.PageToWorld(point.X));
						if (horizontalGuide != null)
						{
							MeasurementUnit distance = Page.WorldToPage(horizontalGuide.Location) - point.X;
							
							if (Math.Abs(distance.Millimeter) <= strength.Millimeter)
							{
								
								if (snappedXTo == SnappingOptions.None || (Math.Abs(distance.Millimeter) - strength.Millimeter < (Math.Abs(edit.Width.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedXTo], MeasurementUnitType.Millimeter)).Millimeter)))
								{
									edit.Width = distance;
									snappedXTo = SnappingOptions.GuidePoints;
								}
							}
						}
					}
					if (snappedYTo == SnappingOptions.None || !edit.Height.IsEmpty)
					{
						Guide verticalGuide = Page.VerticalGuides.GetClosest(Page.PageToWorld(point.Y));
						if (verticalGuide != null)
						{
							MeasurementUnit distance = Page.WorldToPage(verticalGuide.Location) - point.Y;
							if (Math.Abs(distance.Millimeter) <= strength.Millimeter)
							{
								if (snappedYTo == SnappingOptions.None || (Math.Abs(distance.Millimeter) - strength.Millimeter < (Math.Abs(edit.Height.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedYTo], MeasurementUnitType.Millimeter)).Millimeter)))
								{
									edit.Height = distance;
									snappedYTo = SnappingOptions.GuidePoints;
								}
							}
						}
					}
				}
				if ((Page.SnapTo & SnappingOptions.DynamicGuidePoints) == SnappingOptions.DynamicGuidePoints && (snapTo & SnappingOptions.DynamicGuidePoints) == SnappingOptions.DynamicGuidePoints)
				{
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.DynamicGuidePoints], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					if (snappedXTo == SnappingOptions.None || !edit.Width.IsEmpty)
					{
						DynamicGuide horizontalGuide = Page.HorizontalDynamicGuides.GetClosest(Page.PageToWorld(point.X)) as DynamicGuide;
						if (horizontalGuide != null)
						{
							if (sourceElement == null || horizontalGuide.GetElementCount() > 1 || !horizontalGuide.DefinedForElement(sourceElement))
							{
								MeasurementUnit distance = Page.WorldToPage(horizontalGuide.Location) - point.X;
								if (Math.Abs(distance.Millimeter) <= strength.Millimeter)
								{
									if (snappedXTo == SnappingOptions.None || (Math.Abs(distance.Millimeter) - strength.Millimeter < (Math.Abs(edit.Width.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedXTo], MeasurementUnitType.Millimeter)).Millimeter)))
									{
										edit.Width = distance;
										snappedXTo = SnappingOptions.DynamicGuidePoints;
									}
								}
							}
						}
					}
					if (snappedYTo == SnappingOptions.None || !edit.Height.IsEmpty)
					{
						DynamicGuide verticalGuide = Page.VerticalDynamicGuides.GetClosest(Page.PageToWorld(point.Y)) as DynamicGuide;
						if (verticalGuide != null)
						{
							if (sourceElement == null || verticalGuide.GetElementCount() > 1 || !verticalGuide.DefinedForElement(sourceElement))
							{
								MeasurementUnit distance = Page.WorldToPage(verticalGuide.Location) - point.Y;
								if (Math.Abs(distance.Millimeter) <= strength.Millimeter)
								{
									if (snappedYTo == SnappingOptions.None || (Math.Abs(distance.Millimeter) - strength.Millimeter < (Math.Abs(edit.Height.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedYTo], MeasurementUnitType.Millimeter)).Millimeter)))
									{
										edit.Height = distance;
										snappedYTo = SnappingOptions.DynamicGuidePoints;
									}
								}
							}
						}
					}
				}
				if ((Page.SnapTo & SnappingOptions.PageLines) == SnappingOptions.PageLines && (snapTo & SnappingOptions.PageLines) == SnappingOptions.PageLines)
				{
					MeasurementUnit strength = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.PageLines], MeasurementUnitType.Millimeter);
					strength = ControlToPage(strength);
					ZoomLevel adjusted = AdjustedZoomLevel;
					Scale scale = Page.PageSize.Scale;
					
					MeasurementUnit verticalGridSpacing = Page.VerticalGrid.GetGridLineInterval(adjusted, scale);
					if (Page.VerticalGrid.SpacingStyle == GridSpacingStyle.FixedGridLineSubdivisions)
					{
						verticalGridSpacing /= (Page.VerticalGrid.FixedGridLineSubdivisionCount + 1);
					}
					MeasurementUnit horizontalGridSpacing = Page.HorizontalGrid.GetGridLineInterval(adjusted, scale);
					if (Page.HorizontalGrid.SpacingStyle == GridSpacingStyle.FixedGridLineSubdivisions)
					{
						horizontalGridSpacing /= (Page.HorizontalGrid.FixedGridLineSubdivisionCount + 1);
					}
					MeasurementUnit heightStart = MeasurementUnit.Empty;
					if (Page.CoordinateSystem == CoordinateSystem2D.BottomLeften || Page.CoordinateSystem == CoordinateSystem2D.BottomRighten)
					{
						heightStart = Page.PageSize.DisplaySize.Size.Height;
					}
					MeasurementUnit widthStart = MeasurementUnit.Empty;
					if (Page.CoordinateSystem == CoordinateSystem2D.BottomRighten || Page.CoordinateSystem == CoordinateSystem2D.TopLeften)
					{
						widthStart = Page.PageSize.DisplaySize.Size.Width;
					}
					if (snappedXTo == SnappingOptions.None || !edit.Width.IsEmpty)
					{
						var converted = MeasurementUnit.ConvertValue(point.X - widthStart, horizontalGridSpacing.UnitType);
						
						MeasurementUnit mod = new MeasurementUnit(converted, horizontalGridSpacing.UnitType);
						
						if (Math.Round(mod.Value / horizontalGridSpacing.Value) != (mod.Value / horizontalGridSpacing.Value))
						{
							mod = new MeasurementUnit(Math.Round(mod.Value / horizontalGridSpacing.Value) * horizontalGridSpacing.Value - mod.Value, horizontalGridSpacing.UnitType);
						}
						else
						{
							mod = MeasurementUnit.Empty;
						}
						if (snappedXTo == SnappingOptions.None || (Math.Abs(mod.Millimeter) - strength.Millimeter < (Math.Abs(edit.Width.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedXTo], MeasurementUnitType.Millimeter)).Millimeter)))
						{
							edit.Width = mod;
							snappedXTo = SnappingOptions.PageLines;
						}
					}
					if (snappedYTo == SnappingOptions.None || !edit.Height.IsEmpty)
					{
						var converted = MeasurementUnit.ConvertValue(point.Y - heightStart, verticalGridSpacing.UnitType);
						
						MeasurementUnit mod = new MeasurementUnit(converted, verticalGridSpacing.UnitType);
						
						if (Math.Round(mod.Value / verticalGridSpacing.Value) != (mod.Value / verticalGridSpacing.Value))
						{
							mod = new MeasurementUnit(Math.Round(mod.Value / verticalGridSpacing.Value) * verticalGridSpacing.Value - mod.Value, verticalGridSpacing.UnitType);
						}
						else
						{
							mod = MeasurementUnit.Empty;
						}
						if (snappedYTo == SnappingOptions.None || (Math.Abs(mod.Millimeter) - strength.Millimeter < (Math.Abs(edit.Height.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedYTo], MeasurementUnitType.Millimeter)).Millimeter)))
						{
							edit.Height = mod;
							snappedYTo = SnappingOptions.PageLines;
						}
						
					}
				}
				if ((Page.SnapTo & SnappingOptions.RulerTicks) == SnappingOptions.RulerTicks && (snapTo & SnappingOptions.RulerTicks) == SnappingOptions.RulerTicks)
				{
					MeasurementUnit rulerWidth = UnitPixel.FromPixel(Page.SnappingStrength[SnappingOptions.RulerTicks], MeasurementUnitType.Millimeter);
					rulerWidth = ControlToPage(rulerWidth);
					ZoomLevel adjusted = AdjustedZoomLevel;
					Scale scale = Page.PageSize.Scale;
					MeasurementUnit verticalMajorTickInterval = Page.VerticalRuler.GetMajorTickInterval(adjusted, scale);
					MeasurementUnit verticalMinorTickInterval = Page.VerticalRuler.GetMinorTickInterval(adjusted, scale);
					MeasurementUnit horizontalMajorTickInterval = Page.HorizontalRuler.GetMajorTickInterval(adjusted, scale);
					MeasurementUnit horizontalMinorTickInterval = Page.HorizontalRuler.GetMinorTickInterval(adjusted, scale);
					MeasurementUnit heightStart = MeasurementUnit.Empty;
					if (Page.CoordinateSystem == CoordinateSystem2D.BottomLeften || Page.CoordinateSystem == CoordinateSystem2D.BottomRighten)
					{
						heightStart = Page.PageSize.DisplaySize.Size.Height;
					}
					MeasurementUnit widthStart = MeasurementUnit.Empty;
					if (Page.CoordinateSystem == CoordinateSystem2D.BottomRighten || Page.CoordinateSystem == CoordinateSystem2D.TopLeften)
					{
						widthStart = Page.PageSize.DisplaySize.Size.Width;
					}
					if (snappedXTo == SnappingOptions.None || !edit.Width.IsEmpty)
					{
						var converted = MeasurementUnit.ConvertValue(point.X - widthStart, horizontalMajorTickInterval.UnitType);
						MeasurementUnit mod = new MeasurementUnit(converted, horizontalMajorTickInterval.UnitType);
						if (Math.Round(mod.Value / horizontalMajorTickInterval.Value) != (mod.Value / horizontalMajorTickInterval.Value))
						{
							mod = new MeasurementUnit(mod.Value - Math.Round(mod.Value / horizontalMajorTickInterval.Value) * horizontalMajorTickInterval.Value, horizontalMajorTickInterval.UnitType);
							converted = MeasurementUnit.ConvertValue(mod, horizontalMinorTickInterval.UnitType);
							mod = new MeasurementUnit(converted, horizontalMinorTickInterval.UnitType);
							if (Math.Round(mod.Value / horizontalMinorTickInterval.Value) != (mod.Value / horizontalMinorTickInterval.Value))
							{
								mod = new MeasurementUnit(Math.Round(mod.Value / horizontalMinorTickInterval.Value) * horizontalMinorTickInterval.Value - mod.Value, horizontalMinorTickInterval.UnitType);
							}
							else
							{
								mod = MeasurementUnit.Empty;
							}
						}
						else
						{
							mod = MeasurementUnit.Empty;
						}
						if (snappedXTo == SnappingOptions.None || (Math.Abs(mod.Millimeter) - rulerWidth.Millimeter < (Math.Abs(edit.Width.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedXTo], MeasurementUnitType.Millimeter)).Millimeter)))
						{
							edit.Width = mod;
							snappedXTo = SnappingOptions.RulerTicks;
						}
					}
					if (snappedYTo == SnappingOptions.None || !edit.Height.IsEmpty)
					{
						var converted = MeasurementUnit.ConvertValue(point.Y - heightStart, verticalMajorTickInterval.UnitType);
						MeasurementUnit mod = new MeasurementUnit(converted, verticalMajorTickInterval.UnitType);
						if (Math.Round(mod.Value / verticalMajorTickInterval.Value) != (mod.Value / verticalMajorTickInterval.Value))
						{
							mod = new MeasurementUnit(mod.Value - Math.Round(mod.Value / verticalMajorTickInterval.Value) * verticalMajorTickInterval.Value, verticalMajorTickInterval.UnitType);
							converted = MeasurementUnit.ConvertValue(mod, verticalMinorTickInterval.UnitType);
							mod = new MeasurementUnit(converted, verticalMinorTickInterval.UnitType);
							if (Math.Round(mod.Value / verticalMinorTickInterval.Value) != (mod.Value / verticalMinorTickInterval.Value))
							{
								mod = new MeasurementUnit(Math.Round(mod.Value / verticalMinorTickInterval.Value) * verticalMinorTickInterval.Value - mod.Value, verticalMinorTickInterval.UnitType);
							}
							else
							{
								mod = MeasurementUnit.Empty;
							}
						}
						else
						{
							mod = MeasurementUnit.Empty;
						}
						if (snappedYTo == SnappingOptions.None || (Math.Abs(mod.Millimeter) - rulerWidth.Millimeter < (Math.Abs(edit.Height.Millimeter) - ControlToPage(UnitPixel.FromPixel(Page.SnappingStrength[snappedYTo], MeasurementUnitType.Millimeter)).Millimeter)))
						{
							edit.Height = mod;
							snappedYTo = SnappingOptions.RulerTicks;
						}
					}
				}
				if (snappedXTo != SnappingOptions.None || snappedYTo != SnappingOptions.None)
				{
					point.Offset(edit);
				}
				if (snappedXTo == SnappingOptions.RulerTicks || snappedXTo == SnappingOptions.PageLines)
				{
					MeasurementUnit worldPoint = Page.PageToWorld(point.X);
					if ((Page.SnapTo & SnappingOptions.GuidePoints) == SnappingOptions.GuidePoints && (snapTo & SnappingOptions.GuidePoints) == SnappingOptions.GuidePoints && Page.HorizontalGuides.Contains(worldPoint))
					{
						snappedXTo = SnappingOptions.GuidePoints;
					}
					else
					{
						if ((Page.SnapTo & SnappingOptions.DynamicGuidePoints) == SnappingOptions.DynamicGuidePoints && (snapTo & SnappingOptions.DynamicGuidePoints) == SnappingOptions.DynamicGuidePoints && Page.HorizontalDynamicGuides.Contains(worldPoint))
						{
							DynamicGuide guide = (DynamicGuide)Page.HorizontalDynamicGuides[worldPoint];
							if (guide != null)
							{
								if (sourceElement == null || guide.GetElementCount() > 1 || !guide.DefinedForElement(sourceElement))
								{
									snappedXTo = SnappingOptions.DynamicGuidePoints;
								}
							}
						}
					}
				}
				if (snappedYTo == SnappingOptions.RulerTicks || snappedYTo == SnappingOptions.PageLines)
				{
					MeasurementUnit worldPoint = Page.PageToWorld(point.Y);
					if ((Page.SnapTo & SnappingOptions.GuidePoints) == SnappingOptions.GuidePoints && (snapTo & SnappingOptions.GuidePoints) == SnappingOptions.GuidePoints && Page.VerticalGuides.Contains(worldPoint))
					{
						snappedYTo = SnappingOptions.GuidePoints;
						return point;
					}
					else
					{
						if ((Page.SnapTo & SnappingOptions.DynamicGuidePoints) == SnappingOptions.DynamicGuidePoints && (snapTo & SnappingOptions.DynamicGuidePoints) == SnappingOptions.DynamicGuidePoints && Page.VerticalDynamicGuides.Contains(worldPoint))
						{
							DynamicGuide guide = (DynamicGuide)Page.VerticalDynamicGuides[worldPoint];
							if (guide == null || (sourceElement != null && guide.GetElementCount() <= 1 && guide.DefinedForElement(sourceElement)))
							{
								return point;
							}
							snappedYTo = SnappingOptions.DynamicGuidePoints;
						}
						else
						{
							return point;
						}
					}
				}
			}
			return point;
		}
		
		public System.Drawing.Point AdjustPointForSnapping(System.Drawing.Point point, Element sourceElement, Element targetElement, SnappingOptions snapTo, out SnappingOptions snappedXTo, out SnappingOptions snappedYTo)
		{
			Point2D cp = new Point2D(UnitPixel.FromPixel(point.X, DpiX, Page.HorizontalRuler.UnitType), UnitPixel.FromPixel(point.Y, DpiY, Page.VerticalRuler.UnitType));
			cp = ControlToPage(cp);
			cp = this.AdjustPointForSnapping(cp, sourceElement, targetElement, snapTo, out snappedXTo, out snappedYTo);
			cp = PageToControl(cp);
			point = new System.Drawing.Point((int)Math.Round(UnitPixel.ToPixel(cp.X, DpiX).Value), (int)Math.Round(UnitPixel.ToPixel(cp.Y, DpiY).Value));
			return point;
		}
	}
}

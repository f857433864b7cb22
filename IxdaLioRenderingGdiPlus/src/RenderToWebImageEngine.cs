/*
 * Renders to a GDI+ image and collects the interactive elements it draws. It then writes an HTML
 * image map whose polygon areas give those regions tooltips, links, cursor changes and mouse-event
 * postbacks. Calls must come in order. StartRendering stores the writer and names and builds the
 * zoom-and-origin transform. OnFinishRendering queues each drawn element that needs an area.
 * EndRendering turns each queued element's pixel hit-test path into area tags, closes the map and
 * disposes the transform. Each attribute value comes from the nearest element up the container
 * chain that supplies it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Text;
using System.Reflection;
using System.Globalization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using System.ComponentModel;

namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Render to web image engine class.
	/// </summary>
	public class RenderToWebImageEngine : GdiEngine
	{
		private String controlName;
		/// <summary>
		/// Elements that need an area tag, newest first. OnFinishRendering fills it and only
		/// StartRendering empties it.
		/// </summary>
		private SimpleElementCollection elementsWithImageTag;
		private String imageMapName;
		/// <summary>
		/// Set just before the first area is written, so the opening map tag appears at most once
		/// per pass and the closing tag only after an opening.
		/// </summary>
		private Boolean imageMapTagOpened;
		private String postBackEventName;
		/// <summary>
		/// Destination for the map markup. While it is null, OnFinishRendering queues nothing.
		/// </summary>
		private TextWriter textWriter;
		/// <summary>
		/// Maps pixel hit-test points to image coordinates. StartRendering creates it; EndRendering
		/// or Dispose disposes it and sets it to null.
		/// </summary>
		private Matrix transformMatrix;

		protected RenderToWebImageEngine(GdiGraphics graphics)
			: base(graphics)
		{
			this.elementsWithImageTag = new SimpleElementCollection();
			this.controlName = "";
			this.imageMapName = "";
			this.postBackEventName = "";
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public RenderToWebImageEngine(Graphics graphics, MeasurementUnitType unitType)
			: base(graphics, unitType)
		{
			this.elementsWithImageTag = new SimpleElementCollection();
			this.controlName = "";
			this.imageMapName = "";
			this.postBackEventName = "";
		}

		public override IRenderEngine CloneEngine(IRenderGraphics graphics) 
		{
			if (!(graphics is GdiGraphics))
			{
				throw new System.ArgumentException("Only Gdi+ graphics object is supported!", "graphics");
			}

			return new RenderToWebImageEngine(graphics.Graphics, 
				graphics.UnitType);
		}

		/// <summary>
		/// The transform is freed only if EndRendering has not already done so. The finally block
		/// still disposes the base engine if that step throws.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				if (!this.Disposed && this.transformMatrix != null)
				{
					this.transformMatrix.Dispose();
					this.transformMatrix = null;
				}
			}
			finally
			{
				base.Dispose();
			}
		}
		
		/// <summary>
		/// Ends the rendering.
		/// </summary>
		/// <returns>true if an image map was written</returns>
		public Boolean EndRendering()
		{
			// Uses the stored control name as the element whose cursor style the area scripts
			// change and "Default" as the mouse-out cursor, and wraps the areas in a map tag.
			return this.EndRendering(this.controlName, "Default", true);
		}

		/// <summary>
		/// Returns true only when at least one area was started and the writer is set. With no
		/// qualifying paths nothing at all is written, not even an empty map.
		/// </summary>
		public Boolean EndRendering(String cursorStyleControl, String defaultCursorName, Boolean includeMapTag)
		{
			Boolean isRendered = false;

			foreach (Element element in this.elementsWithImageTag)
			{
				MeasurementUnit lineWeight = element.GetOutlineWeight();
				// End points get 4 extra pixels of outline weight, which widens their clickable
				// region beyond the drawn stroke.
				if (element.ShapeType == ElementShapeType.EndPoint)
				{
					lineWeight = lineWeight + new CycadDOM.Measurement.MeasurementUnit(4, MeasurementUnitType.Pixel);
				}
				GraphicsPath hitPath = element.GetHitTestArea(MeasurementUnitType.Pixel, lineWeight, true);
				if (hitPath == null || hitPath.PointCount <= 0)
				{
					continue;
				}
				// Only the clone is converted to pixels, so the path returned by the element stays
				// as it was. The using block disposes only the copy.
				using (hitPath = hitPath.Clone() as GraphicsPath)
				{
					GenericGeometry2D.GraphicsPathToPixels(hitPath, MeasurementUnitType.Pixel, this.Graphics.DpiX, this.Graphics.DpiY);
					// Because the map is opened lazily, passing includeMapTag as false writes only
					// the area tags and lets the caller supply its own map element.
					if (!this.imageMapTagOpened)
					{
						if (includeMapTag)
						{
							this.textWriter.Write("\r\n<map id=\"" + this.imageMapName + "\" name=\"" + this.imageMapName + "\">");
						}
						this.imageMapTagOpened = true;
					}

					using (GraphicsPathIterator iterater = new GraphicsPathIterator(hitPath))
					{
						// An area holds a single polygon, so a path with several figures is split
						// at its markers, and each segment becomes its own area for the same
						// element.
						if (iterater.SubpathCount > 1)
						{
							using (GraphicsPath part = new GraphicsPath())
							{
								while (iterater.NextMarker(part) > 0)
								{
									this.WriteImageMapAreaTag(element, cursorStyleControl, defaultCursorName, part);
									part.Reset();
								}
							}
						}
						else
						{
							this.WriteImageMapAreaTag(element, cursorStyleControl, defaultCursorName, hitPath);
						}
					}
				}
			}

			if (this.imageMapTagOpened && this.textWriter != null)
			{
				if (includeMapTag)
				{
					this.textWriter.Write("\r\n</map>\r\n");
				}
				else
				{
					this.textWriter.Write("\r\n");
				}
				isRendered = true;
			}

			// The transform lasts for one StartRendering/EndRendering pass. Another pass must call
			// StartRendering again before any areas can be written.
			if (this.transformMatrix != null)
			{
				this.transformMatrix.Dispose();
				this.transformMatrix = null;
			}

			return isRendered;
		}

		private CursorStyle GetElementCursor(Element element)
		{
			// Walks from the element up through containers that are themselves elements and
			// returns the first cursor that is set. A child's cursor therefore overrides its
			// container's, and Unknown means no element in the chain has one.
			for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
			{
				if (checkElement.Behavior.Cursor != CursorStyle.Unknown)
				{
					return checkElement.Behavior.Cursor;
				}
			}
			return CursorStyle.Unknown;
		}
		
		private String GetElementHref(Element element)
		{
			// Uses the same nearest-first walk: the first non-empty link wins, otherwise an empty
			// string is returned.
			for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
			{
				String href = checkElement.Href;
				if (StringValid(href))
				{
					return href;
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// Gets the string that represents prebuilt map area attributes for the image map area for the element.
		/// </summary>
		[Description("Gets the string that represents prebuilt map area attributes for the image map area for the element.")]
		private String GetElementMapAreaAttributes(Element element)
		{
			// Returns the nearest non-empty attribute text. Its %%Name%% tokens are later resolved
			// against the original element, not against the ancestor that supplied the text.
			for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
			{
				String attribs = checkElement.MapAreaAttributes;
				if (StringValid(attribs))
				{
					return attribs;
				}
			}
			return String.Empty;
		}

		private Element GetElementMouseHandler(Element element, out String mouseEventName)
		{
			// Each level is checked in this order. A Click handler, or a MouseUp and MouseDown
			// pair of the same kind (both public or both internal), gives onclick. Otherwise
			// MouseUp gives onmouseup, and then MouseDown gives onmousedown. The nearest element
			// with any of these handlers wins, so a child with only MouseDown beats a parent with
			// Click.
			for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
			{
				if (checkElement.HasEventHandler("Click") 
					|| checkElement.HasInternalEventHandler("Click")
					|| ((checkElement.HasEventHandler("MouseUp") && checkElement.HasEventHandler("MouseDown"))
						|| (checkElement.HasInternalEventHandler("MouseUp") && checkElement.HasInternalEventHandler("MouseDown")))
					)
				{
					mouseEventName = "onclick";
					return checkElement;
				}
				else if (checkElement.HasEventHandler("MouseUp") || checkElement.HasInternalEventHandler("MouseUp"))
				{
					mouseEventName = "onmouseup";
					return checkElement;
				}
				else if (checkElement.HasEventHandler("MouseDown") || checkElement.HasInternalEventHandler("MouseDown"))
				{
					mouseEventName = "onmousedown";
					return checkElement;
				}
			}
			// When no element in the chain has a handler, the result is null with an empty name,
			// and the caller writes no event attribute.
			mouseEventName = "";
			return null;
		}
		
		private String GetElementTooltip(Element element)
		{
			// An element without a page gets no tooltip. If the page's UseElementTooltips property
			// exists and is false, tooltips are off for the whole page; a missing property leaves
			// them on.
			if (element.Page != null)
			{
				if (element.Page.ExtendedProperties.HasPropertyValue("UseElementTooltips")
					&& !(Boolean)element.Page.ExtendedProperties["UseElementTooltips", typeof(Boolean)]
					)
				{
					return String.Empty;
				}
				for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
				{
					String tooltip = checkElement.Tooltip;
					if (StringValid(tooltip))
					{
						return tooltip;
					}
				}
			}
			return String.Empty;
		}
		
		private Boolean IsImageMapRequired(Element element)
		{
			// Returns true if the element or any enclosing element has a cursor, a link, prebuilt
			// attributes, or a Click, MouseUp or MouseDown handler. A tooltip also counts, but
			// only under the same page switch that GetElementTooltip uses, so tooltip text alone
			// never queues an element whose tooltip would be dropped.
			if (element != null)
			{
				Boolean useTooltips = true;
				if (element.Page == null)
				{
					useTooltips = false;
				}
				else
				{
					if (element.Page.ExtendedProperties.HasPropertyValue("UseElementTooltips"))
					{
						useTooltips = (Boolean)element.Page.ExtendedProperties["UseElementTooltips", typeof(Boolean)];
					}
				}
				for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
				{
					if (checkElement.Behavior.Cursor != CursorStyle.Unknown
						|| (useTooltips && StringValid(checkElement.Tooltip))
						|| StringValid(checkElement.Href)
						|| StringValid(checkElement.MapAreaAttributes)
						|| checkElement.HasEventHandler("Click")
						|| checkElement.HasInternalEventHandler("Click")
						|| checkElement.HasEventHandler("MouseUp")
						|| checkElement.HasInternalEventHandler("MouseUp")
						|| checkElement.HasEventHandler("MouseDown")
						|| checkElement.HasInternalEventHandler("MouseDown")
						)
					{
						return true;
					}
				}
			}
			return false;
		}

		public override void OnFinishRendering(BaseObject obj)
		{
			Element element = obj as Element;
			Boolean visible = false;
			// If the element or any enclosing element reports that it is not visible for this
			// engine, the object goes to the base engine without being queued. An object that is
			// not an element gives null here, and IsImageMapRequired then returns false for it.
			for (Element checkElement = element; checkElement != null; checkElement = checkElement.Container as Element)
			{
				if (!checkElement.IsVisible(this))
				{
					visible = true;
					break;
				}
			}
			if (visible)
			{
				base.OnFinishRendering(obj);
				return;
			}

			// Shadow passes and selection-attribute passes add no areas. Nothing is queued until
			// StartRendering has set a writer.
			if (!this.Graphics.RenderShadow && !this.RenderSelectionAttributes && IsImageMapRequired(element) && this.textWriter != null)
			{
				// Inserting at the front makes EndRendering write the most recently finished
				// element first. Where areas overlap, browsers use the first matching area.
				this.elementsWithImageTag.Insert(0, element);
			}
			base.OnFinishRendering(obj);
		}

		/// <summary>
		/// Starts the rendering.
		/// </summary>
		public void StartRendering(TextWriter textWriter, String controlName, String postBackEventName, String imageMapName)
		{
			// Clearing the queue and the opened flag starts each pass fresh, so areas from an
			// earlier pass are not written again.
			this.elementsWithImageTag.Clear();
			this.controlName = controlName;
			this.textWriter = textWriter;
			this.imageMapTagOpened = false;
			this.imageMapName = imageMapName;
			this.postBackEventName = postBackEventName;

			// Scale followed by Translate, using the default prepend order, shifts points by the
			// negative origin first and scales them by the zoom second. For example, zoom 200 with
			// an origin of (10, 20) maps the point (30, 40) to (20, 20) and then to (40, 40).
			this.transformMatrix = new Matrix();
			this.transformMatrix.Scale((Single)(this.Graphics.ZoomLevel / 100.0d), (Single)(this.Graphics.ZoomLevel / 100.0d));
			PointF originPointF = new Point2D(this.Graphics.Origin, this.Graphics.Graphics, this.Graphics.UnitType).ToPointF(this.Graphics.DpiX, this.Graphics.DpiY);
			this.transformMatrix.Translate(-originPointF.X, -originPointF.Y);
		}

		[Description("Determines if a string is valid for use in the image map.")]
		private static Boolean StringValid(String stringValue)
		{
			return (stringValue != null) && (stringValue.Length > 0);
		}
		
		private void WriteImageMapAreaTag(Element element, String cursorStyleControl, String defaultCursorName, GraphicsPath path)
		{
			if (this.textWriter != null && element != null && path != null && path.PointCount > 0)
			{
				// The tag is built in memory and written only at the end, so an exception while
				// resolving attributes leaves no partial tag in the output.
				StringBuilder writer = new StringBuilder("\r\n<area shape=\"poly\"", 120);

				// href attribute
				String href = this.GetElementHref(element);
				if (StringValid(href))
				{
					writer.Append(" href=\"");
					if (href.ToUpper(CultureInfo.InvariantCulture).StartsWith("WWW."))
					{
						writer.Append("http://");
					}
					writer.Append(WebUtility.HtmlEncode(href));
					writer.Append("\"");
				}
				// tooltip property
				String tooltip = this.GetElementTooltip(element);
				if (StringValid(tooltip))
				{ // tooltip property
					writer.Append(" title=\"");
					writer.Append(WebUtility.HtmlEncode(tooltip));
					writer.Append("\"");
				}

				// points to different platform format
				PointF[] points = path.PathPoints;
				// PathPoints returns a copy, so the transform changes only this array and applies
				// the zoom and origin set by StartRendering.
				this.transformMatrix.TransformPoints(points);

				// coordinates
				writer.Append(" coords=\"");
				Boolean first = true;
				// Points are written as flat x,y pairs rounded to whole pixels. For example,
				// (12.6, 7.2) and (30, 40.4) give coords="13,7,30,40".
				foreach (PointF point in points)
				{
					if (!first)
					{
						writer.Append(",");
					}
					first = false;
					writer.Append((Int32)Math.Round(point.X));
					writer.Append(",");
					writer.Append((Int32)Math.Round(point.Y));
				}
				writer.Append("\"");
				
				// event handled
				if (StringValid(this.postBackEventName))
				{ // mouse handling
					String mouseEventName;
					Element mouseHandler = this.GetElementMouseHandler(element, out mouseEventName);
					if (mouseHandler != null && StringValid(mouseEventName))
					{
						writer.Append(" ");
						writer.Append(mouseEventName);
						writer.Append("=\"javascript:");
						string eventString = postBackEventName.Replace("_EVENT_PARAM_", "'" + 
							this.controlName + "', '" + 
							mouseEventName + "', event, '" + 
							mouseHandler.FullyQualifiedName + "'");
						writer.Append(eventString);
						writer.Append("\"");
					}
				}

				// for pre-built attributes
				String mapAreaAttributes = this.GetElementMapAreaAttributes(element);
				if (StringValid(mapAreaAttributes))
				{ // for pre-built attributes
					writer.Append(" ");

					String tempString = mapAreaAttributes;
					// find escape mark
					Int32 firstIndex = tempString.IndexOf("%%");
					// Each %%Name%% token is replaced by the ToString of the element's public
					// property of that name. Every occurrence of that token is replaced at once,
					// and the search then restarts from the beginning. A %% with no terminator, or
					// a name that matches no property, throws.
					while (firstIndex != -1)
					{
						Int32 secondIndex = tempString.IndexOf("%%", firstIndex + 2);
						if (secondIndex == -1)
						{
							throw new Exception("Missing escape terminator mark");
						}
						String propertyName = tempString.Substring(
							firstIndex + 2, 
							secondIndex - (firstIndex + 2));

						PropertyInfo propertyInfo = element.GetType().GetProperty(propertyName);
						if (propertyInfo == null)
						{
							throw new Exception("Missing escape sequence property");
						}

						String sequencePropertyValue = propertyInfo.GetValue(element, new object[0]).ToString();
						tempString = tempString.Replace("%%" + propertyName + "%%", sequencePropertyValue);

						firstIndex = tempString.IndexOf("%%");
					}
					writer.Append(tempString);
				}

				// cursor handling
				CursorStyle elementCursor = this.GetElementCursor(element);
				if (elementCursor != CursorStyle.Unknown)
				{ // cursor style handling
					// Cursor styles map to CSS cursor names. Any style without a case keeps
					// "default".
					String cursorString = "default";
					switch (elementCursor)
					{
						case CursorStyle.Arrow:
							cursorString = "default";
							break;
						case CursorStyle.VerticalResize:
							cursorString = "n-resize";
							break;
						case CursorStyle.HorizontalResize:
							cursorString = "w-resize";
							break;
						case CursorStyle.NorthEastSouthwestResize:
							cursorString = "ne-resize";
							break;
						case CursorStyle.NorthWestSouthEastResize:
							cursorString = "nw-resize";
							break;
						case CursorStyle.Move:
							cursorString = "move";
							break;
						case CursorStyle.Crosshair:
							cursorString = "crosshair";
							break;
						case CursorStyle.HandPointer:
							cursorString = "pointer";
							break;
						case CursorStyle.HourGlass:
							cursorString = "wait";
							break;
						case CursorStyle.Text:
							cursorString = "text";
							break;
						case CursorStyle.Help:
							cursorString = "help";
							break;
					}
				
					// mouse over
					Int32 onmouseoverIndex = writer.ToString().ToLower().IndexOf("onmouseover");
					if (onmouseoverIndex < 0)
					{
						writer.Append(" onmouseover=\"document.getElementById('");
						writer.Append(cursorStyleControl);
						writer.Append("').style.cursor='");
						writer.Append(cursorString);
						writer.Append("';\";");
					}
					else
					{
						String writerString = writer.ToString();
						// Skips spaces and the equals sign after the attribute name to find its
						// opening quote. The cursor script is inserted right after that quote and
						// wraps the cursor name in the other kind of quote; a value opened with a
						// double quote gets single quotes. If the first other character is not a
						// quote, nothing is inserted.
						Int32 i = onmouseoverIndex + "onmouseover".Length;
						String endStr = String.Empty;
						while (i < writerString.Length)
						{
							i++;
							String tempString = writerString.Substring(i, 1);
							if (tempString != " " && tempString != "=")
							{
								if (tempString == "'")
								{
									endStr = "\"";
									break;
								}
								else if (tempString == "\"")
								{
									endStr = "'";
									break;
								}
								break;
							}
						}
						if (endStr.Length > 0)
						{
							StringBuilder JSBuilder = new StringBuilder();
							JSBuilder.Append("document.getElementById('");
							JSBuilder.Append(cursorStyleControl);
							JSBuilder.Append("').style.cursor=");
							JSBuilder.Append(endStr);
							JSBuilder.Append(cursorString);
							JSBuilder.Append(endStr);
							JSBuilder.Append(";");
							writer.Insert(i+1, JSBuilder.ToString());
						}
					}

					// mouse out
					Int32 onmouseoutIndex = writer.ToString().ToLower().IndexOf("onmouseout");
					if (onmouseoutIndex < 0)
					{
						writer.Append(" onmouseout=\"document.getElementById('");
						writer.Append(cursorStyleControl);
						writer.Append("').style.cursor='");
						writer.Append(defaultCursorName);
						writer.Append("';\";");
					}
					else
					{
						String writerString = writer.ToString();
						Int32 i = onmouseoutIndex + "onmouseout".Length;
						String endStr = String.Empty;
						while (i < writerString.Length)
						{
							i++;
							String tempString = writerString.Substring(i, 1);
							if (tempString != " " && tempString != "=")
							{
								if (tempString == "'")
								{
									endStr = "\"";
									break;
								}
								else if (tempString == "\"")
								{
									endStr = "'";
									break;
								}
								break;
							}
						}
						if (endStr.Length > 0)
						{
							StringBuilder JSBuilder = new StringBuilder();
							JSBuilder.Append("document.getElementById('");
							JSBuilder.Append(cursorStyleControl);
							JSBuilder.Append("').style.cursor=");
							JSBuilder.Append(endStr);
							JSBuilder.Append(defaultCursorName);
							JSBuilder.Append(endStr);
							JSBuilder.Append(";");
							writer.Insert(i+1, JSBuilder.ToString());
						}
					}
				}


				// The area is closed as a self-closing tag and then written in one piece.
				writer.Append(" />");

				this.textWriter.Write(writer.ToString());
			}
		}

		public override String DeviceName
		{
			get
			{
				 return "WebImage";
			}
		}
	}
}

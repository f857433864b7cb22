using System;
using System.Collections;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.ToolboxCore;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DorneNor.ImageProvider;

namespace IxdaLio.DesktopHost.Modifiers {
    /// <summary>
    /// Fill Gradient Type Modifier class.
    /// </summary>
    public sealed class FillGradientTypeModifier : IDesktopDropModifier, IDisposable {
        #region Events

        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The ValueChanged event.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion Events

        #region Private Fields

        /// <summary>
        /// The dictionary of transparent images for the values.
        /// </summary>
        private TransparentImageDictionary images;

        /// <summary>
        /// Zee singleton image dictionary
        /// </summary>
        private ImageProvider _imageProvider = ImageProvider.GetInstance;

        /// <summary>
        /// The enabled flag for the modifier.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// The in-population semaphore flag for this modifier.
        /// </summary>
        private bool inPopulation;

        /// <summary>
        /// The modifier value for this modifier.
        /// </summary>
        private ModifierValue modifierValue;

        /// <summary>
        /// The desktop host owner for this modifier.
        /// </summary>
        private DesktopHost owner;

        /// <summary>
        /// The source fill properties for the gradient fill.
        /// </summary>
        private FillProperties sourceFillProperties;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public FillGradientTypeModifier(DesktopHost owner) {
            this.owner = owner;
            // Invalid stands for the "None" entry. It maps to a fixed bitmap and shows as "None"
            // in the menu.
            this.modifierValue = new ModifierValue(GradientType.Invalid, "Type", Shortcut.None);
            // Preview cache keyed by type and colors. Its bitmaps are disposed in Dispose.
            this.images = new TransparentImageDictionary();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Applies the change in style for this modifier.
        /// </summary>
        public void ApplyStyle(Style style) {
            style.FillProperties.GradientType = (GradientType)Value.Value;
        }

        /// <summary>
        /// Handle the MenuItem Click event handler for the context menu
        /// </summary>
        private void contextMenu_Click(object sender, EventArgs e) {
            // Menu clicks that arrive during InitializeFromStyle are ignored.
            if (!inPopulation) {
                if (sender is CoolMenuItem) {
                    ValueMenuItem valueMenuItem = sender as ValueMenuItem;
                    Value.Value = (GradientType)valueMenuItem.Value;

                    RaiseValueChangedEvent();
                }
            }
        }

        public void Dispose() {
            if (images != null) {
                // Every cached preview is disposed here, so images handed out earlier must not be
                // used after Dispose.
                foreach (DictionaryEntry entry in images) {
                    (entry.Value as Image).Dispose();
                }
                images = null;
            }
            owner = null;
            modifierValue = null;
            sourceFillProperties = null;
        }
        
        /// <summary>
        /// Returns a transparent Image for the current value.
        /// </summary>
        public Image GetTransparentValueImage() {
            return GradientTypeImage((GradientType)Value.Value);
        }

        /// <summary>
        /// Get the transparent image for the given gradient type.
        /// </summary>
        private Image GradientTypeImage(GradientType gradientType) {
            // sourceFillProperties is set only by InitializeFromStyle, which must run before any
            // preview is drawn or this dereferences null.
            Color startColor = sourceFillProperties.Color;
            Color endColor = sourceFillProperties.EndColor;

            // An empty or transparent color would draw an invisible preview. Black and white stand
            // in for the preview only, and the style is not changed.
            if (startColor == Color.Empty || startColor == Color.Transparent) {
                startColor = Color.Black;
            }

            if (endColor == Color.Empty || endColor == Color.Transparent) {
                endColor = Color.White;
            }

            // Equal colors would draw a flat square, so the channels are rotated. For example, red
            // (255, 0, 0) becomes FromArgb(0, 255, 0), which is green.
            if (startColor == endColor) {
                endColor = Color.FromArgb(startColor.B, startColor.R, startColor.G);
            }

            // None is drawn as the "None" entry, Invalid.
            if (gradientType == GradientType.None) {
                gradientType = GradientType.Invalid;
            }

            // The colors are part of the key because the same type looks different for each color
            // pair. Invalid uses a fixed bitmap, so its key is the type name alone.
            string key = (gradientType != GradientType.Invalid) ? (gradientType.ToString() + startColor.ToString() + endColor.ToString()) : gradientType.ToString();
            // Cached bitmaps are shared between calls and owned by the cache, so callers must not
            // dispose them.
            if (images.Contains(key)) {
                return images[key];
            }

            Bitmap bitmap = null;

            if (gradientType == GradientType.Invalid) {
                bitmap = (Bitmap)_imageProvider.GetImage("GradientType_None.bmp");
                // Magenta pixels of this bitmap become transparent.
                bitmap.MakeTransparent(Color.Magenta);
            }
            else {
                // 32bpp ARGB keeps an alpha channel, so the cleared background stays transparent
                // around the swatch.
                bitmap = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (Graphics g = Graphics.FromImage(bitmap)) {
                    g.Clear(Color.Transparent);

                    Brush brush = null;

                    // A 14x14 swatch with a one-pixel margin inside the 16x16 bitmap.
                    Rectangle gradientRect = new Rectangle(1, 1, 14, 14);

                    if (gradientType == GradientType.Rectangle) {
                        using (GraphicsPath gradientPath = new GraphicsPath()) {
                            gradientPath.AddRectangle(gradientRect);
                            brush = new PathGradientBrush(gradientPath);
                            ((PathGradientBrush)brush).CenterColor = startColor;
                            // A single surround color applies to every edge point, so the preview
                            // shades from the center color to the end color at all edges.
                            Color[] colors = { endColor };
                            ((PathGradientBrush)brush).SurroundColors = colors;
                        }
                    }
                    else {
                        float angle = 0f;
                        WrapMode wrapMode = WrapMode.Clamp;
                        switch (gradientType) {
                            case GradientType.LeftToRight:
                                angle = 0f;
                                break;
                            case GradientType.TopToBottom:
                                angle = 90f;
                                break;
                            case GradientType.TopLeftToBottomRight:
                                // Width and height are both 14, so the ratio is 1 and the angle is
                                // 45 degrees. The next case gives 180 - 45 = 135.
                                angle = (float)(Math.Atan((gradientRect.Width / gradientRect.Height)) * 180 / Math.PI);
                                break;
                            case GradientType.TopRightToBottomLeft:
                                angle = 180f - (float)(Math.Atan((gradientRect.Width / gradientRect.Height)) * 180 / Math.PI);
                                break;
                            case GradientType.LeftToCenterToRight:
                                angle = 0f;
                                // The brush spans 7 of the 14 pixels and the flipped tiling
                                // mirrors it, so the swatch runs start, end, start.
                                wrapMode = WrapMode.TileFlipX;
                                gradientRect.Width = gradientRect.Width / 2;
                                break;
                            case GradientType.TopToCenterToBottom:
                                angle = 90f;
                                // Height is halved from 14 to 7, set up like the horizontal case
                                // but at 90 degrees.
                                wrapMode = WrapMode.TileFlipX;
                                gradientRect.Height = gradientRect.Height / 2;
                                break;
                            default:
                                // Every type other than Invalid and Rectangle needs a case here. A
                                // new enum member also needs a name in GradientTypeString.
                                throw new NotSupportedException(String.Format("Support for GradientType.{0} not implemented", gradientType));
                        }

                        brush = new LinearGradientBrush(gradientRect, startColor, endColor, angle);

                        if (wrapMode != WrapMode.Clamp) {
                            ((LinearGradientBrush)brush).WrapMode = wrapMode;
                        }
                    }

                    using (brush) {
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        // The fixed 14x14 rectangle is filled, not gradientRect, so the halved
                        // brushes still cover the whole swatch.
                        g.FillRectangle(brush, new Rectangle(1, 1, 14, 14));
                        // Drawn after the fill so the gray outline sits on top. Its right and
                        // bottom edges land on pixel 15.
                        g.DrawRectangle(Pens.Gray, 1, 1, 14, 14);
                    }
                }
            }

            images.Add(key, bitmap);

            return bitmap;
        }

        /// <summary>
        /// Gets the string (friendly UI name) for the given gradient type.
        /// </summary>
        private string GradientTypeString(GradientType gradientType) {
            switch (gradientType) {
                case GradientType.Invalid:
                case GradientType.None:
                    return "None";
                case GradientType.LeftToRight:
                    return "Left to right linear";
                case GradientType.TopToBottom:
                    return "Top to bottom linear";
                case GradientType.Rectangle:
                    return "Center to edge rectangular";
                case GradientType.TopLeftToBottomRight:
                    return "Top-left to bottom-right linear";
                case GradientType.TopRightToBottomLeft:
                    return "Top-right to bottom-left linear";
                case GradientType.LeftToCenterToRight:
                    return "Left to center to right linear";
                case GradientType.TopToCenterToBottom:
                    return "Top to center to bottom linear";
            }

            // Reached only for a value that has no case above.
            return "**error**";
        }

        /// <summary>
        /// Initializes the modifier from the given style.
        /// </summary>
        public void InitializeFromStyle(Style style) {
            inPopulation = true;

            // Kept so that previews use the style's current start and end colors.
            sourceFillProperties = style.FillProperties;

            Value.Value = style.FillProperties.GradientType;

            inPopulation = false;
        }

        /// <summary>
        /// The button UI was clicked for this modifier.
        /// </summary>
        public void OnClick() {
            // Re-raises ValueChanged with the current type unchanged.
            if (!inPopulation) {
                Value.Value = Value.Value;
                RaiseValueChangedEvent();
            }
        }

        /// <summary>
        /// The drop down UI was clicked for this modifier.
        /// </summary>
        public void OnDropDown(int x, int y) {
            CoolMenuOrganizer coolMenuOrganizer = new CoolMenuOrganizer();

            ContextMenu contextMenu = new ContextMenu();

            // One item per enum value in value order (the names that share a value give one item),
            // but none for Invalid, the "mixed" value. Each one draws or reuses a preview, so the
            // colors from InitializeFromStyle must already be set.
            foreach (GradientType gradientType in new System.Collections.Generic.SortedSet<GradientType>((GradientType[])Enum.GetValues(typeof(GradientType)))) {
                if (gradientType != GradientType.Invalid) {
                    contextMenu.MenuItems.Add(contextMenu.MenuItems.Count, new ValueMenuItem(gradientType, GradientTypeString(gradientType), GradientTypeImage(gradientType), new EventHandler(contextMenu_Click)));
                }
            }

            coolMenuOrganizer.AttachMenu(contextMenu);
            // Unlike the color pickers, this converts the point into the owner's client
            // coordinates, not the top-level control's.
            ContextMenuHandler.ShowMenu(owner, contextMenu, owner.PointToClient(new Point(x, y)), true);
            coolMenuOrganizer.Dispose();
        }

        /// <summary>
        /// Raise the PropertyChanged event
        /// </summary>
        private void RaisePropertyChangedEvent(string propertyName) {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);

            if (PropertyChanged != null) {
                PropertyChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Raise the ValueChanged event
        /// </summary>
        private void RaiseValueChangedEvent() {
            if (ValueChanged != null) {
                ValueChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// The enabled flag for the modifier.
        /// </summary>
        public bool Enabled {
            get {
                return enabled;
            }
            set {
                // PropertyChanged is raised only when the flag actually changes.
                if (value != Enabled) {
                    enabled = value;

                    RaisePropertyChangedEvent("Enabled");
                }
            }
        }

        /// <summary>
        /// The string name for the style affected by this modifier.
        /// </summary>
        public string StyleName {
            get {
                return "Fill Gradient Type";
            }
        }

        /// <summary>
        /// The ModifierValue for the modifier.
        /// </summary>
        public ModifierValue Value {
            get {
                return modifierValue;
            }
        }

        #endregion Properties
    } // end class FillGradientTypeModifier
} // end namespace

namespace IxdaLio.Rendering.GdiPlus
{
	using System;
	using System.Collections;
	using IxdaLio.CycadDOM;
	using IxdaLio.CycadDOM.Measurement;

    /// <summary>
    /// Base GDI+ render engine. It owns a GdiGraphics wrapper, disposed with the engine, and a
    /// stack of the objects currently being rendered.
    /// </summary>
    public abstract class GdiEngine : IRenderEngine, IDisposable
    {
        //--------------------------------------------------

        #region Private Data Members

        private bool disposed;
        private GdiGraphics graphics;
        /// <summary>
        /// Objects are pushed in OnStartRendering and popped in OnFinishRendering, so the calls
        /// must be paired and nested.
        /// </summary>
        private Stack renderingStack;
        private bool renderSelectionAttributes;

        #endregion //  Private Data Members

        //--------------------------------------------------

        #region Construction/Destruction

        /// <summary>
        /// The default constructor prevents creation of an engine without
        /// a graphics object.
        /// </summary>
        private GdiEngine()
        {
            this.renderingStack = new Stack();

            this.graphics = null;
        }


		/// <summary>
		/// Creates an instance of an inherited class.
		/// </summary>
		/// <param name="graphics">The GdiGraphics to use for rendering coordinates - Can not be null.</param>
		/// <exception cref="System.ArgumentNullException"><i>graphics</i> is null.</exception>
		protected GdiEngine(GdiGraphics graphics)
		{
			this.renderingStack = new Stack();

			if (graphics == null)
			{
				throw new ArgumentNullException("graphics");
			}

			// The caller's GdiGraphics is stored as it is, and it is disposed when this engine is
			// disposed.
			this.graphics = graphics;
		}


        /// <summary>
        /// Creates an instance of an inherited class.
        /// </summary>
        /// <param name="graphics">The Graphics to use for rendering.</param>
        /// <param name="unitType">The measurement unit used for rendering.</param>
        protected GdiEngine(System.Drawing.Graphics graphics, MeasurementUnitType unitType)
        {
            this.renderingStack = new Stack();

            // This overload creates its own wrapper around the Graphics; disposing the engine
            // disposes that wrapper.
            this.graphics = new GdiGraphics(graphics, unitType);
        }


        /// <summary>
        /// Returns a copy of this engine; the base implementation returns null.
        /// </summary>
        /// <returns></returns>
        public virtual IRenderEngine CloneEngine(IRenderGraphics graphics)
        {
            // Subclasses that support cloning must override this; callers of the base
            // implementation get null.
            return null;
        }


        /// <summary>
        /// Releases the rendering graphics object.
        /// </summary>
        public virtual void Dispose()
        {
            // Repeated calls are harmless: the graphics is released once and then set to null.
            if (!this.disposed)
            {
                if (this.graphics != null)
                {
                    this.graphics.Dispose();
                    this.graphics = null;
                }
            }

            this.disposed = true;
        }


        /// <summary>
        /// Called after the object hierarchy is finished rendering.
        /// </summary>
        /// <param name="obj">The top-most shape in the display hierarchy.</param>
        public virtual void OnFinishRendering(BaseObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // Pops without checking the argument against the top, so an unmatched call removes the
            // wrong object or throws on an empty stack.
            this.renderingStack.Pop();
        }


        /// <summary>
        /// Called before the object hierarchy is about to render.
        /// </summary>
        /// <param name="obj">The object in the path about to be rendered.</param>
        public virtual void OnStartRendering(BaseObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            this.renderingStack.Push(obj);
        }


        /// <summary>
        /// Gets the object currently rendering on the display.
        /// </summary>
        public BaseObject CurrentObject
        {
            get
            {
                // Outside any OnStartRendering/OnFinishRendering pair there is no current object.
                if (this.renderingStack.Count == 0)
                {
                    return null;
                }

                return (this.renderingStack.Peek() as BaseObject);
            }
        }


        /// <summary>
        /// Returns the name of the render device.
        /// </summary>
        public virtual string DeviceName
        {
            get
            {
                return "GDI";
            }
        }


        /// <summary>
        /// Gets whether the rendering engine has been disposed or not.
        /// </summary>
        public bool Disposed
        {
            get
            {
                return this.disposed;
            }
        }


        /// <summary>
        /// Gets the rendering graphics object.
        /// </summary>
        public virtual IRenderGraphics Graphics
        {
            get
            {
                return this.graphics;
            }
        }


        /// <summary>
        /// Gets or sets whether the color changing occurs in the Engine or
        /// in the Shape.
        /// </summary>
        public virtual bool RenderSelectionAttributes
        {
            get
            {
                return this.renderSelectionAttributes;
            }

            set
            {
                if (this.renderSelectionAttributes != value)
                {
                    this.renderSelectionAttributes = value;
                }
            }
        }

        #endregion //  Construction/Destruction
    }
}

/*
 * Holds the name, title, image and editor for one set of preferences, with read-only properties
 * and no setters. The descriptor owns the image and the editor. Dispose releases the image and,
 * when the editor implements IDisposable, the editor as well, then drops both references.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace IxdaLio.EditorBase.EditorComponentManager
{
    [Description("Editor Preferences Descriptor class.")]
    public class EditorPreferencesDescriptor : IDisposable
	{
        /// <summary>
        /// Set at the end of Dispose and never reset.
        /// </summary>
        [Description("Flag for disposed state.")]
        private bool disposed = false;
        [Description("The editor for the preferences.")]
        private IEditorPreferencesEditor editor;
        [Description("The image for the preferences.")]
        private Image image;
        [Description("The name for the preferences.")]
        private string name;
        [Description("The title for the preferences.")]
        private string title;

        [Description("Constructor.")]
		public EditorPreferencesDescriptor(string name,string title,Image image,IEditorPreferencesEditor editor)
		{
			this.name = name;
			this.title = title;
			this.image = image;
			this.editor = editor;
		}

        public virtual void Dispose()
		{
			// Only the first call disposes anything; later calls just set the flag again.
			if (!this.disposed)
            {
				if (this.image != null)
                {
					this.image.Dispose();
					this.image = null;
				}
				IDisposable disposeObj = this.editor as IDisposable;
				if (disposeObj != null)
                {
					disposeObj.Dispose();
				}
				// The editor reference is cleared even when the editor is not disposable, so
				// Editor returns null after disposal, as Image does.
				this.editor = null;
			}
			this.disposed = true;
		}
        [Description("The editor for the preferences.")]
		public IEditorPreferencesEditor Editor
		{
			get
            {
				return this.editor;
			}
		}
        [Description("The image for the preferences.")]
		public Image Image
		{
			get
            {
				return this.image;
			}
		}
        [Description("The name for the preferences.")]
        public string Name
		{
			get
            {
				return this.name;
			}
		}
        [Description("The title for the preferences.")]
		public string Title
		{
			get
            {
				return this.title;
			}
		}
	}
}

/*
 * Holds one named status entry whose text and width notify listeners through PropertyChanged
 * whenever either value actually changes. Setters go through RaisePropertyChangedEvent, which
 * builds the event args and calls the overridable OnPropertyChanged, so a subclass can intervene
 * before the handlers run. The name is fixed at construction.
 */
using System.ComponentModel;

namespace IxdaLio.EditorBase.EditorComponentManager
{
	[Description("Editor Status class.")]
	public class EditorStatus
	{
        [Description("The name for the editor status.")]
        private string name;
        [Description("The text for the editor status.")]
        private string text;
        [Description("The width for the editor status.")]
        private int width;

        [Description("Constructor.")]
		public EditorStatus(string name,string text,int width)
		{
			this.name = name;
			this.text = text;
			this.width = width;
		}

        [Description("The PropertyChanged event.")]
        public event PropertyChangedEventHandler PropertyChanged;

        [Description("Handles the PropertyChanged event.")]
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
            {
				PropertyChanged(this,e);
			}
		}

        [Description("Raises the PropertyChanged event.")]
        protected void RaisePropertyChangedEvent(string propertyName)
		{
			PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
			OnPropertyChanged(e);
		}
        [Description("The name for the editor status.")]
        public string Name
		{
			get
            {
				return this.name;
			}
		}
        [Description("The text for the editor status.")]
		public string Text
		{
			get
            {
				return this.text;
			}
			set
            {
				// Equal values are ignored, and strings compare by value here, so assigning
				// "Ready" over "Ready" raises nothing.
				if (value != this.Text)
                {
					this.text = value;
					RaisePropertyChangedEvent("Text");
				}
			}
		}
        [Description("The width for the editor status.")]
		public int Width
		{
			get
            {
				return this.width;
			}
			set
            {
				// Width follows the same rule: setting 120 over 120 raises nothing, while 120 over
				// 100 raises one "Width" notice.
				if (value != this.Width)
                {
					this.width = value;
					RaisePropertyChangedEvent("Width");
				}
			}
		}
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;
using DorvoTec;
using Xunit;

namespace CycadProcess.Tests.DorvoTecAssembly
{
	/// <summary>
	/// The resources the DorvoTec forms and editors read by name are in the assembly.
	/// </summary>
	public class ResourceTests
	{
		[Fact]
		public void FormsFindTheirResourcesAndEditorsTheirImages()
		{
			using (Form form = new CustomPropertiesForm())
			using (Form chart = new ProfileChartForm())
			using (Control panel = new AdobeReaderPanel())
			using (Form check = new ComponentCheckForm(new MassBalanceStream()))
			{
				Assert.NotNull(form.Icon);
			}
			foreach (string name in new[] { "Parameters", "Separations", "Components", "Profiles", "Reactions" })
			{
				using (Bitmap image = new Bitmap(typeof(UIParameterEventEditor), "Resources.Images." + name + ".bmp"))
				{
					Assert.Equal(16, image.Width);
				}
			}
		}
	}
}

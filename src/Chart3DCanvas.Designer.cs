using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Applications.Chart3D
{
	public partial class Chart3DCanvas
	{
		private void InitializeComponent()
		{
		    this.SuspendLayout();
		    // 
		    // Chart3DCanvas
		    // 
		    this.Name = "Chart3DCanvas";
		    this.Size = new System.Drawing.Size(1024, 768);
		    this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Chart3DCanvas_MouseMove);
		    this.ResumeLayout(false);

		}
	}
}

// Stand-in for OpenTK.GLControl (OpenTK 3.1), the Windows Forms control that holds an OpenGL context: not served
// here (the OpenTK package has no GLControl), and no GL renderer is rebuilt. A plain UserControl with SwapBuffers,
// the member GarnoRen.ncView calls; the stand-in renderer (stubs/BeldeNia.View) draws on it with System.Drawing.
using System.Windows.Forms;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        public GLControl()
        {
            // As a GL surface: the renderer paints all of it, so no background is erased first.
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
        }

        // A click gives the control the focus, as a UserControl has it under .NET (Mono leaves the focus where it
        // was), so that the mouse wheel, which goes to the focused control, reaches the viewer's zoom.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        // The stand-in renderer draws straight on the control: there is no back buffer to swap.
        public void SwapBuffers()
        {
        }
    }
}

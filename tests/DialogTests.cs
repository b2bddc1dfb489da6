/*
 * Checks that erreurGeneration shows a modal dialog titled "Erreur de génération" and returns once
 * that dialog is answered Yes.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WL.Tests
{
    public class DialogTests
    {
        [Fact]
        public void ErreurGenerationReturnsOnYes()
        {
            string sTitre = null;
            // The Windows Forms timer ticks inside the modal dialog's message loop, so every 200
            // ms it can record each open form's title and set its DialogResult, which closes it
            // and lets the call return.
            Timer clTimer = new Timer { Interval = 200 };
            clTimer.Tick += (o, e) =>
            {
                foreach (Form clForm in Application.OpenForms.Cast<Form>().ToList())
                {
                    sTitre = clForm.Text;
                    clForm.DialogResult = DialogResult.Yes;
                }
            };
            clTimer.Start();
            WDAPINet.erreurGeneration("message");
            clTimer.Stop();
            Assert.Equal("Erreur de génération", sTitre);
        }
    }
}

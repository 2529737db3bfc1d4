using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Xunit;

namespace FiveMResourceCreatorWizard.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// Answers the path form once it is open, as a person would: types both paths and clicks
        /// the button with the given text.
        /// </summary>
        private static Timer Answer(string clientPath, string serverPath, string button)
        {
            Timer timer = new Timer();
            timer.Interval = 200;
            timer.Tick += (sender, e) =>
            {
                UserInputForm form = Application.OpenForms.OfType<UserInputForm>().FirstOrDefault();
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = clientPath;
                boxes[1].Text = serverPath;
                form.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void RunStartedHandsOnTheTypedPaths()
        {
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            Answer("C:\\fx\\CitizenFX.Core.Client.dll", "C:\\fx\\CitizenFX.Core.Server.dll", "OK");

            new WizardImplementation().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);

            Assert.Equal("C:\\fx\\CitizenFX.Core.Client.dll", replacements["$clientpath$"]);
            Assert.Equal("C:\\fx\\CitizenFX.Core.Server.dll", replacements["$serverpath$"]);
        }
    }
}

/*
 * Runs the wizard end to end against the in-memory VisualStudio and answers its path form from a
 * Windows Forms timer. The first test goes through Program.Run and checks the replacements, the
 * three projects with their paths, templates and references, and the manifest and files. It then
 * checks that a second ProjectFinishedGenerating call leaves all of that alone. The second test
 * clicks Cancel and expects WizardCancelledException with no replacements added.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Example;
using Microsoft.VisualStudio.TemplateWizard;
using Stubs;
using Xunit;

namespace FiveMResourceCreatorWizard.Tests
{
    public class WizardTests
    {
        private const string ClientPath = "C:\\fx\\CitizenFX.Core.Client.dll";
        private const string ServerPath = "C:\\fx\\CitizenFX.Core.Server.dll";

        /// <summary>
        /// Answers the path form once it is open, as a person would: types both paths and clicks
        /// the button with the given text.
        /// </summary>
        private static void Answer(string button)
        {
            // A Windows Forms Timer ticks on this thread's message loop, so it can only fire while
            // such a loop runs, as it does under a modally shown form; polling every 200 ms covers
            // the wait before the form opens.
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
                // The first text box found gets the client path and the second the server path;
                // the replacement assertions confirm that pairing.
                TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = ClientPath;
                boxes[1].Text = ServerPath;
                form.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
        }

        [Fact]
        public void WizardSplitsTheProjectIntoClientServerAndShared()
        {
            // A fresh random folder under the temp path, so no files from an earlier run are
            // present.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string solutionFolder = Path.Combine(folder, "Res");
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            WizardImplementation wizard = new WizardImplementation();
            Answer("OK");

            VisualStudio vs = Program.Run(wizard, folder, "Res", replacements);

            Assert.Equal(ClientPath, replacements["$clientpath$"]);
            Assert.Equal(ServerPath, replacements["$serverpath$"]);
            Assert.Equal(new[] { "Res.Client", "Res.Server", "Res.Shared" }, vs.Projects.Select(p => p.Name));
            // Each project sits in its own folder under the solution folder, for example
            // <temp>\x\Res\Res.Client\Res.Client.csproj.
            Assert.Equal(vs.Projects.Select(p => Path.Combine(solutionFolder, p.Name, p.Name + ".csproj")), vs.Projects.Select(p => p.FullName));
            Assert.True(Directory.Exists(Path.Combine(solutionFolder, "Res.Client")));
            // The in-memory VisualStudio created Res\Res when Program.Run called AddFromTemplate,
            // so this asserts that the wizard removed that folder.
            Assert.False(Directory.Exists(Path.Combine(solutionFolder, "Res")));
            // The server template gets its path as a |$serverpath$=value suffix on the template
            // string.
            Assert.EndsWith("ServerTemplate.vstemplate|$serverpath$=" + ServerPath, vs.Projects[1].Template);
            // The third project, Res.Shared, references Res.Client and then Res.Server.
            Assert.Equal(new[] { vs.Projects[0].Project, vs.Projects[1].Project }, vs.Projects[2].References);
            string manifest = File.ReadAllText(Path.Combine(folder, "__resource.lua"));
            // Line endings are normalised to \n so the comparison holds whichever newline the
            // manifest was written with.
            Assert.Equal("client_script {\n    \"Res.Client.net.dll\",\n    \"Res.Shared.net.dll\"\n}\n"
                + "server_script {\n    \"Res.Server.net.dll\",\n    \"Res.Shared.net.dll\"\n}\n", manifest.Replace("\r\n", "\n"));
            Assert.Equal(new[] { Path.Combine(folder, "__resource.lua") }, vs.AddedFiles);
            Assert.Equal(new[] { Path.Combine(solutionFolder, "Res.Client", "ClientScript.cs") }, vs.OpenedFiles);
            Assert.NotNull(vs.Dte.ActiveDocument);

            // Added projects raise the callback again, and change nothing.
            wizard.ProjectFinishedGenerating(vs.Projects[1].Project);
            Assert.Equal(3, vs.Projects.Count);
            Assert.Equal(manifest, File.ReadAllText(Path.Combine(folder, "__resource.lua")));
            Assert.Single(vs.AddedFiles);
            Assert.Single(vs.OpenedFiles);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CancelAbandonsTheWizard()
        {
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            Answer("Cancel");

            Assert.Throws<WizardCancelledException>(() => new WizardImplementation().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]));
            // Cancelling must leave the dictionary exactly as it was passed in, which here means
            // empty.
            Assert.Empty(replacements);
        }
    }
}

/*
 * Hooks into the Visual Studio template wizard to turn one generated project into a client, server
 * and shared trio. RunStarted shows the path dialog first and adds the chosen paths to the
 * template replacements. ProjectFinishedGenerating then renames and moves the generated project to
 * a ".Client" project on its first call only. In that call it also adds server and shared projects
 * from templates, wires references from shared, appends script entries to a resource manifest, and
 * opens the client script. The server path reaches the server template through the dialog's static
 * field. The other hooks do nothing, and ShouldAddProjectItem accepts every item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE80;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.VisualStudio.Shell;
using VSLangProj;

namespace FiveMResourceCreatorWizard
{
    public class WizardImplementation : IWizard
    {
        private UserInputForm inputForm;
        /// <summary>
        /// Counts calls to ProjectFinishedGenerating on this instance. The restructuring runs only
        /// while it is 0; later calls just increment it.
        /// </summary>
        private int projectCounter = 0;

        /// <summary>
        /// The directory of the wizard assembly; the server and shared templates are looked up in
        /// its ProjectTemplates subfolder.
        /// </summary>
        private string templateFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        
        private DTE2 dte;
        private Solution2 soln;

        public void BeforeOpeningFile(ProjectItem projectItem)
        {
            
        }

        public void ProjectFinishedGenerating(EnvDTE.Project project)
        {
            if (dte == null)
            {
                dte = (DTE2)project.DTE;
            }
            if (soln == null)
            {
                soln = (Solution2)dte.Solution;
            }
            if (projectCounter == 0)
            {
                // Captured before the rename, because the rename changes project.Name. fullName is
                // the project file path, and its parent is the project folder.
                string name = project.Name;
                string fullName = project.FullName;
                project.Name += ".Client";

                // The project is taken out of the solution before its folder moves. The re-add
                // below expects the file as name.Client.csproj inside the moved folder.
                soln.Remove(project);
                Directory.Move(Directory.GetParent(fullName).FullName, Directory.GetParent(fullName).FullName + ".Client");
                // Re-adds the moved project by its new path. For name = "Foo": <solution
                // dir>\Foo.Client\Foo.Client.csproj.
                soln.AddFromFile(Directory.GetParent(soln.FullName).FullName + "\\" + name + ".Client\\" + name + ".Client.csproj", false);
                // The server path is passed after a '|' in the template string. The server and
                // shared projects go into sibling folders name.Server and name.Shared under the
                // solution directory.
                soln.AddFromTemplate(templateFolder + "\\ProjectTemplates\\FiveMProject.Server\\ServerTemplate.vstemplate|$serverpath$=" + UserInputForm.serverPath, Directory.GetParent(soln.FullName).FullName + "\\" + name + ".Server", name + ".Server", false);
                soln.AddFromTemplate(templateFolder + "\\ProjectTemplates\\FiveMProject.Shared\\SharedTemplate.vstemplate", Directory.GetParent(soln.FullName).FullName + "\\" + name + ".Shared", name + ".Shared", false);

                Project client = null, server = null;
                VSProject shared = null;

                // Projects are matched by exact name. A project that is not found leaves its
                // variable null.
                foreach (Project p in soln.Projects)
                {
                    if (p.Name.Equals(name + ".Client"))
                    {
                        client = p;
                        continue;
                    }
                    else if (p.Name.Equals(name + ".Server"))
                    {
                        server = p;
                        continue;
                    }
                    else if (p.Name.Equals(name + ".Shared"))
                    {
                        shared = (VSProject)p.Object;
                        continue;
                    }
                }

                // Shared gets references to both client and server.
                shared.References.AddProject(client);
                shared.References.AddProject(server);

                // The manifest lives two levels above the .sln file: for ...\res\src\Foo.sln it is
                // ...\res\__resource.lua. AppendAllLines creates the file if it is missing and
                // otherwise appends.
                string fxmanifest = Directory.GetParent(soln.FullName).Parent.FullName + "\\__resource.lua";

                // For name "Foo" this lists Foo.Client.net.dll and Foo.Shared.net.dll under
                // client_script, and Foo.Server.net.dll and Foo.Shared.net.dll under
                // server_script.
                string[] linesToAppend = { 
                    "client_script {",
                    "    \"" +name + ".Client.net.dll\",",
                    "    \"" + name + ".Shared.net.dll\"", 
                    "}",
                    "server_script {",
                    "    \"" + name + ".Server.net.dll\",",
                    "    \"" + name + ".Shared.net.dll\"",
                    "}"
                };

                File.AppendAllLines(fxmanifest, linesToAppend);

                dte.ItemOperations.AddExistingItem(fxmanifest);
                if (dte.ActiveDocument != null)
                {
                    // Any active document is closed, prompting if it is unsaved, before
                    // ClientScript.cs is opened from the client project folder.
                    dte.ActiveDocument.Close(EnvDTE.vsSaveChanges.vsSaveChangesPrompt);
                }
                dte.ItemOperations.OpenFile(Directory.GetParent(client.FullName).FullName + "\\ClientScript.cs");
            }
            projectCounter++;
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {

        }

        public void RunFinished()
        {
            
        }

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            // Closing the form without OK abandons the wizard: WizardCancelledException passes on to
            // Visual Studio, while other errors show a message box and generation carries on.
            try
            {
                inputForm = new UserInputForm();
                // Any result other than OK, such as Cancel or Escape, throws.
                if (inputForm.ShowDialog() != DialogResult.OK)
                {
                    throw new WizardCancelledException();
                }
                // Add throws if the key already exists. That exception passes the filter below and
                // appears in a message box.
                replacementsDictionary.Add("$clientpath$", UserInputForm.clientPath);
                replacementsDictionary.Add("$serverpath$", UserInputForm.serverPath);
            }
            catch (Exception ex) when (!(ex is WizardCancelledException))
            {
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // The form is disposed on every path, and the null check covers a constructor that
                // threw. The static paths stay readable afterwards for ProjectFinishedGenerating.
                inputForm?.Dispose();
            }
        }

        public bool ShouldAddProjectItem(string filePath)
        {
            return true;
        }
    }
}

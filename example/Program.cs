/*
 * Runs the wizard without Visual Studio. Run builds an in-memory VisualStudio for
 * folder/name/name.sln and calls RunStarted. It then adds a project from the client template
 * through Solution.AddFromTemplate and calls ProjectFinishedGenerating and RunFinished, in the
 * order Visual Studio calls them. Main passes its two arguments to Run and prints what the wizard
 * produced: the replacements it filled in, the projects, the added and opened files, and the
 * __resource.lua manifest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EnvDTE;
using FiveMResourceCreatorWizard;
using Microsoft.VisualStudio.TemplateWizard;
using Stubs;

namespace Example
{
    /// <summary>
    /// Does Visual Studio's part in creating a project from the client template, with the stand-in
    /// of its automation objects, and prints what the wizard did.
    /// Usage: Example.exe resource-folder project-name
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            // GetFullPath makes a relative folder absolute, so every project path printed below is
            // absolute; with fewer than two arguments, indexing args throws
            // IndexOutOfRangeException.
            VisualStudio vs = Run(new WizardImplementation(), Path.GetFullPath(args[0]), args[1], replacements);

            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                Console.WriteLine(replacement.Key + " = " + replacement.Value);
            }
            foreach (StandInProject project in vs.Projects)
            {
                // Template is null only for projects added with AddFromFile, so " from" is printed
                // just for projects made from a template.
                Console.WriteLine("project " + project.Name + " at " + project.FullName + (project.Template == null ? "" : " from " + project.Template));
                foreach (Project reference in project.References)
                {
                    Console.WriteLine("    references " + reference.Name);
                }
            }
            vs.AddedFiles.ForEach(file => Console.WriteLine("added " + file));
            vs.OpenedFiles.ForEach(file => Console.WriteLine("opened " + file));
            Console.Write(File.ReadAllText(Path.Combine(args[0], "__resource.lua")));
        }

        /// <summary>
        /// Runs the wizard for the solution folder/name/name.sln and its first project, name.
        /// </summary>
        public static VisualStudio Run(WizardImplementation wizard, string folder, string name, Dictionary<string, string> replacements)
        {
            string solutionFolder = Path.Combine(folder, name);
            // The template is looked up beside the wizard's own assembly, so the ProjectTemplates
            // folder must be deployed next to that DLL or AddFromTemplate throws
            // FileNotFoundException.
            string template = Path.Combine(Path.GetDirectoryName(typeof(WizardImplementation).Assembly.Location), "ProjectTemplates", "FiveMProject.Client", "ClientTemplate.vstemplate");
            VisualStudio vs = new VisualStudio(Path.Combine(solutionFolder, name + ".sln"));

            wizard.RunStarted(vs.Dte, replacements, WizardRunKind.AsNewProject, new object[] { template });
            // For folder C:\r and name Res, the project folder is C:\r\Res\Res next to
            // C:\r\Res\Res.sln.
            Project project = vs.Dte.Solution.AddFromTemplate(template, Path.Combine(solutionFolder, name), name, false);
            wizard.ProjectFinishedGenerating(project);
            wizard.RunFinished();
            return vs;
        }
    }
}

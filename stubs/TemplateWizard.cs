// Stand-in for Microsoft.VisualStudio.TemplateWizard, the template wizard interface that Visual
// Studio ships with its template engine: only what the wizard uses.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public enum WizardRunKind
    {
        AsNewProject
    }

    public interface IWizard
    {
        void BeforeOpeningFile(ProjectItem projectItem);
        void ProjectFinishedGenerating(Project project);
        void ProjectItemFinishedGenerating(ProjectItem projectItem);
        void RunFinished();
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        bool ShouldAddProjectItem(string filePath);
    }

    /// <summary>
    /// Thrown by a wizard to abandon the project being created.
    /// </summary>
    public class WizardCancelledException : Exception
    {
    }
}

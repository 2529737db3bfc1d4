// Stand-in for Visual Studio's automation objects (EnvDTE, EnvDTE80, VSLangProj), which only a
// running Visual Studio implements: proxies of the real interfaces over a solution kept in memory,
// answering only what the wizard calls. It writes no project files: instantiating a template is
// Visual Studio's template engine, which isn't rebuilt here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Castle.DynamicProxy;
using EnvDTE;
using EnvDTE80;
using VSLangProj;

namespace Stubs
{
    /// <summary>
    /// A project of the solution with what it was given.
    /// </summary>
    public class StandInProject
    {
        public Project Project;
        public string Name;
        public string FullName;
        public string Template;
        public List<Project> References = new List<Project>();
    }

    public class VisualStudio : IInterceptor
    {
        private static readonly ProxyGenerator generator = new ProxyGenerator();

        public readonly DTE2 Dte;
        public readonly string SolutionFile;
        public readonly List<StandInProject> Projects = new List<StandInProject>();
        public readonly List<string> AddedFiles = new List<string>();
        public readonly List<string> OpenedFiles = new List<string>();

        // Which project each project, VSProject and References proxy belongs to.
        private Dictionary<object, StandInProject> owners = new Dictionary<object, StandInProject>();
        private Solution2 solution;
        private ItemOperations itemOperations;
        private Document activeDocument;

        public VisualStudio(string solutionFile)
        {
            SolutionFile = Local(solutionFile);
            Dte = Create<DTE2>(typeof(DTE));
            solution = Create<Solution2>(typeof(Solution));
            itemOperations = Create<ItemOperations>();
        }

        /// <summary>
        /// Reads '\' as a separator, as Windows does.
        /// </summary>
        private static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private T Create<T>(params Type[] more)
        {
            return (T)generator.CreateInterfaceProxyWithoutTarget(typeof(T), more, this);
        }

        private object Owned(object proxy, StandInProject project)
        {
            owners[proxy] = project;
            return proxy;
        }

        private Project Add(string name, string fullName, string template)
        {
            StandInProject project = new StandInProject { Name = name, FullName = Local(fullName), Template = template };
            project.Project = (Project)Owned(Create<Project>(), project);
            Projects.Add(project);
            return project.Project;
        }

        public void Intercept(IInvocation invocation)
        {
            object[] args = invocation.Arguments;
            StandInProject project;
            owners.TryGetValue(invocation.Proxy, out project);
            switch (invocation.Method.Name)
            {
                case "get_Solution":
                    invocation.ReturnValue = solution;
                    break;
                case "get_FullName":
                    invocation.ReturnValue = project == null ? SolutionFile : project.FullName;
                    break;
                case "get_Projects":
                    invocation.ReturnValue = Create<Projects>();
                    break;
                case "GetEnumerator":
                    invocation.ReturnValue = Projects.Select(p => p.Project).ToList().GetEnumerator();
                    break;
                case "AddFromTemplate":
                    string template = (string)args[0];
                    if (!File.Exists(Local(template.Split('|')[0])))
                    {
                        throw new FileNotFoundException("Template not found", template);
                    }
                    Directory.CreateDirectory(Local((string)args[1]));
                    // Unlike Visual Studio, this returns a project holding only the name,
                    // folder\name.csproj and the raw template string; nothing is instantiated.
                    invocation.ReturnValue = Add((string)args[2], args[1] + "\\" + args[2] + ".csproj", template);
                    break;
                case "AddFromFile":
                    invocation.ReturnValue = Add(Path.GetFileNameWithoutExtension(Local((string)args[0])), (string)args[0], null);
                    break;
                case "Remove":
                    Projects.Remove(owners[args[0]]);
                    break;
                case "get_Name":
                    invocation.ReturnValue = project.Name;
                    break;
                case "set_Name":
                    project.Name = (string)args[0];
                    break;
                case "get_DTE":
                    invocation.ReturnValue = Dte;
                    break;
                case "get_Object":
                    invocation.ReturnValue = Owned(Create<VSProject>(), project);
                    break;
                case "get_References":
                    invocation.ReturnValue = Owned(Create<References>(), project);
                    break;
                case "AddProject":
                    project.References.Add((Project)args[0]);
                    break;
                case "get_ItemOperations":
                    invocation.ReturnValue = itemOperations;
                    break;
                case "AddExistingItem":
                    // Only records the path, whereas Visual Studio's AddExistingItem also adds the
                    // file to the selected project or solution.
                    AddedFiles.Add(Local((string)args[0]));
                    break;
                case "OpenFile":
                    OpenedFiles.Add(Local((string)args[0]));
                    // Records the path and makes a fresh Document that becomes ActiveDocument;
                    // unlike Visual Studio, no editor opens.
                    activeDocument = Create<Document>();
                    break;
                case "get_ActiveDocument":
                    invocation.ReturnValue = activeDocument;
                    break;
                case "Close":
                    activeDocument = null;
                    break;
                default:
                    // Any other member throws NotImplementedException, whereas Visual Studio's
                    // objects implement every member of these interfaces.
                    throw new NotImplementedException(invocation.Method.Name);
            }
        }
    }
}

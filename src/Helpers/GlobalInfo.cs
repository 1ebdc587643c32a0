/*
 * Process-wide static helpers: the selected database type, a version list of the DLLs next to the
 * executable, expansion of path placeholders, a check for a running process by name, and
 * restarting the application. The class cannot be instantiated. The only state its members share
 * is the database type, which keeps its last assigned value for the whole process.
 */
namespace LorvoNia.Helpers
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    public sealed class GlobalInfo
    {
        private static MultiDb.DatabaseType m_databaseType;


        public static MultiDb.DatabaseType DatabaseType
        {
            get { return m_databaseType; }
            set { m_databaseType = value; }
        }

        private GlobalInfo()
        {
        }

        static GlobalInfo()
        {
        }

        public static string[] GetAssemblyInfoList()
        {
            ArrayList assemblyNames = new ArrayList();
            ArrayList assemblies = new ArrayList();
            try
            {
                foreach (string path in Directory.GetFiles(Application.StartupPath))
                {
                    FileInfo info = new FileInfo(path);
                    // ToUpper makes the extension check case-insensitive; the last four characters
                    // are then cut off to leave the simple name.
                    if (info.Extension.ToUpper() == ".DLL")
                    {
                        assemblyNames.Add(info.Name.Substring(0, info.Name.Length - 4));
                    }
                }
                foreach (string assemblyName in assemblyNames)
                {
                    bool isLoaded = false;
                    // An assembly already loaded in this domain is reused. Any other one is loaded
                    // with LoadFrom and stays loaded after the call.
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.GetName().Name == assemblyName)
                        {
                            isLoaded = true;
                            assemblies.Add(assembly);
                            break;
                        }
                    }
                    if (!isLoaded)
                    {
                        try
                        {
                            Assembly loadedAssembly = Assembly.LoadFrom(Application.StartupPath + @"\" + assemblyName + ".dll");
                            if (loadedAssembly != null)
                            {
                                assemblies.Add(loadedAssembly);
                            }
                        }
                        catch (Exception)
                        {
                            // A native DLL is no assembly; the others are still listed.
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            int index = 0;
            string[] assemblyInfos = new string[assemblies.Count];
            foreach (Assembly assembly in assemblies)
            {
                assemblyInfos[index++] = string.Format("{0}  {2}: {1}", assembly.GetName().Name, assembly.GetName().Version, Translation.Get("TXT_VERSION"));
            }
            return assemblyInfos;
        }

        /// <summary>
        /// Returns true when the directory exists or could be created, and false when creating it
        /// throws.
        /// </summary>
        private static bool ValidateSharedUserDataPath(string sharedUserDataPath)
        {
            bool isValid = true;
            try
            {
                if (!Directory.Exists(sharedUserDataPath))
                {
                    Directory.CreateDirectory(sharedUserDataPath);
                }
                return isValid;
            }
            catch (Exception)
            {
                isValid = false;
            }
            return isValid;
        }

        public static string ReplaceConstants(string toReplace)
        {
            // Null and empty input come back unchanged. Replacement is exact and case-sensitive:
            // with UI culture de-DE, "{$StartupPath}\lang\{$UserLanguage}" becomes the startup
            // folder followed by \lang\de-DE.
            if ((toReplace != null) && !toReplace.Equals(string.Empty))
            {
                toReplace = toReplace.Replace("{$StartupPath}", Application.StartupPath);
                toReplace = toReplace.Replace("{$UserLanguage}", CultureInfo.CurrentUICulture.Name);
                toReplace = toReplace.Replace("{$CommonAppDataPath}", GetCommonAppDataPath());
            }
            return toReplace;
        }

        public static string GetCommonAppDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }


        public static bool CheckIfSOLVIZAFit2IsOpen()
        {
            bool isOpen = false;
            Process[] processes = System.Diagnostics.Process.GetProcesses();
            int n = processes.Length;
            // The loop checks every process and sets the flag on any exact, case-sensitive name
            // match; ProcessName has no .exe extension.
            for (int m = 0; m < n; m++)
            {
                if ((processes[m].ProcessName).Equals("SOLVIZAFit2"))
                {
                    isOpen = true;
                }
            }
            return isOpen;
        }

        public static void RestartApplication()
        {
            Process proc = Process.GetCurrentProcess();
            ProcessStartInfo info = new ProcessStartInfo(Application.ExecutablePath);
            // Waiting on its own process serves as a pause of about a second before the new
            // instance starts.
            proc.WaitForExit(1000);
            Process.Start(info);
            // Kill ends this process immediately, so no closing events run and any unsaved state
            // is lost.
            proc.Kill();
        }
    }
}

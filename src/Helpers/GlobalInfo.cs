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
            ArrayList list = new ArrayList();
            ArrayList list2 = new ArrayList();
            try
            {
                foreach (string str in Directory.GetFiles(Application.StartupPath))
                {
                    string path = str;
                    FileInfo info = new FileInfo(path);
                    if (info.Extension.ToUpper() == ".DLL")
                    {
                        list.Add(info.Name.Substring(0, info.Name.Length - 4));
                    }
                }
                foreach (object obj2 in list)
                {
                    string assemblyName = (string)obj2;
                    bool isLoaded = false;
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.GetName().Name == assemblyName)
                        {
                            isLoaded = true;
                            list2.Add(assembly);
                            break;
                        }
                    }
                    if (!isLoaded)
                    {
                        try
                        {
                            Assembly assembly2 = Assembly.LoadFrom(Application.StartupPath + @"\" + assemblyName + ".dll");
                            if (assembly2 != null)
                            {
                                list2.Add(assembly2);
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
            string[] strArray2 = new string[list2.Count];
            foreach (object obj2 in list2)
            {
                Assembly assembly3 = (Assembly)obj2;
                strArray2[index++] = string.Format("{0}  {2}: {1}", assembly3.GetName().Name, assembly3.GetName().Version, Translation.Get("TXT_VERSION"));
            }
            return strArray2;
        }

        private static bool ValidateSharedUserDataPath(string sharedUserDataPath)
        {
            bool flag = true;
            try
            {
                if (!Directory.Exists(sharedUserDataPath))
                {
                    Directory.CreateDirectory(sharedUserDataPath);
                }
                return flag;
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        public static string ReplaceConstants(string toReplace)
        {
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
            proc.WaitForExit(1000);
            Process.Start(info);
            proc.Kill();
        }
    }
}

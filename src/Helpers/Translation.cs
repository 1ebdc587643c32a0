using System;
using System.Data;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Resources;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Windows.Forms;

namespace LorvoNia.Helpers
{
    public delegate string CreateExceptionStringHandler(Exception ex);

	public static class Translation
	{
		/// <summary>
		/// ResourceManagers are cached by resource base name; SetLanguage empties the cache.
		/// </summary>
		private static Hashtable managers;
		private static DataTable stringTable;  
		private static Dictionary<string,string> registeredResourceFiles;

		
		static Translation()
		{
			managers = new Hashtable();
			registeredResourceFiles = new Dictionary<string, string>();
			InitErrorMessageStrings();
		}
	
		/// <summary>
		/// Sets the Language, which is used to read the Stringresources.
		/// </summary>
		/// <param name="language">Use standard culture strings. 
		/// For example de-DE, en-GB, en-US, en, es, fr, ...</param>
		public static void SetLanguage(string language)
		{
			// Changes only the calling thread's UI culture, which Get and the error-message lookup
			// read. Unknown culture names throw CultureNotFoundException.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
			managers.Clear();
			
			InitErrorMessageStrings();
		}

		/// <summary>
		/// Registers a stringresource file for a certain assembly
		/// which is used instead of the usual
		/// "Namespace.Stringresources" (without the ".resx")
		/// </summary>
		/// <param name="ass">assembly which references
		/// that resource file</param>
		/// <param name="resourceFileName">full-qualified resoure file (no .resx)</param>
		public static void RegisterResourceFile(Assembly ass, string resourceFileName)
		{
			RegisterResourceFile(ass.GetName().Name, resourceFileName);
		}
		
		/// <summary>
		/// Registers a stringresource file for a certain assembly
		/// which is used instead of the usual
		/// "Namespace.Stringresources" (without the ".resx")
		/// </summary>
		/// <param name="assemblyName">assembly which references
		/// that resource file</param>
		/// <param name="resourceFileName">full-qualified resoure file (no .resx)</param>
		public static void RegisterResourceFile(string assemblyName, string resourceFileName)
		{
			// Keyed by simple assembly name; registering again replaces the earlier file name.
			registeredResourceFiles[assemblyName] = resourceFileName;
		}

		/// <summary>
		/// Gets the resource string for the specified resource name
		/// </summary>
		public static string Get(string resourceName)
		{
			return Get(typeof(Translation), resourceName);
		}

		/// <summary>
		/// Gets the resource internal for a certain type
		/// </summary>
		public static string Get (object typeObject, string resourceName)
		{
			return Get(typeObject.GetType(), resourceName);
		}

		/// <summary>
		/// Gets the resource internal for a certain type
		/// </summary>
		public static string Get (Type type, string resourceName)
		{
			return Get(type.Assembly, resourceName);
		}
        
		/// <summary>
		/// Gets the resource internal for a certain type
		/// </summary>
		public static string Get (Assembly ass, string resourceName)
		{
			// Default base name is "<AssemblyName>.StringResources", e.g. assembly Foo looks in
			// Foo.StringResources.
			string ns = ass.GetName().Name;
			string nsResource = ns;
			nsResource += ".StringResources";
			
			// - was a specific resx-file registered for the namespace?
			if (registeredResourceFiles.ContainsKey(ns))
				nsResource = registeredResourceFiles[ns];
			
			object o = null;
			try
			{
				// Any failure while creating or querying the manager, such as a missing resource
				// file, is swallowed and leaves o null.
				if (!managers.ContainsKey(nsResource))
				{
					ResourceManager manager = new ResourceManager(nsResource, ass);
					managers.Add(nsResource, manager);
					o = manager.GetObject(resourceName, Thread.CurrentThread.CurrentUICulture);
				}
				else
				{
					o = ((ResourceManager)managers[nsResource]).GetObject(resourceName, Thread.CurrentThread.CurrentUICulture);
				}
			}
			catch (Exception){}
	        
			if (o == null)
			{
				// Suffix fallback: "OrderCreateDate" resolves to Get("CreateDate"), which is
				// looked up in this helper assembly's resources. The equality checks stop the
				// recursion, so a missing "CreateDate" gives "<CreateDate>".
				if (resourceName.EndsWith("CreateDate") && resourceName != "CreateDate")
					o = Get("CreateDate");
					
				else if (resourceName.EndsWith("ChangeDate") && resourceName != "ChangeDate")
					o = Get("ChangeDate");
					
				else if (resourceName.EndsWith("CreatedBy") && resourceName != "CreatedBy")
					o = Get("CreatedBy");
					
				else if (resourceName.EndsWith("ChangedBy") && resourceName != "ChangedBy")
					o = Get("ChangedBy");
					
				else
					o = "<" + resourceName + ">";
			}
			
			// Non-string resources are returned as their ToString() text.
			return string.Format("{0}", o);			
		}
		
		/// <summary>
		/// Entries are tested in file order and the first match wins. Patterns are unanchored and
		/// case-sensitive, and are matched only against the outer exception's Message. An invalid
		/// pattern makes the original message come back. ex must not be null.
		/// </summary>
		public static string GetErrorMessage(Exception ex)
		{
			string result = ex.Message;
            try
            {
                foreach (DataRow row in stringTable.Rows)
                {
                    string pattern = string.Format("{0}", row["Pattern"]);
                    string message = string.Format("{0}", row["LocalizedMessage"]);

                    Regex regex = new Regex(pattern);
                    if (regex.IsMatch(result))
                    {
                        result = message;
                        break;
                    }
                }
            }
			catch (Exception)
			{
				result = ex.Message;
			}
			
			return result;
		}

		/// <summary>
		/// Rebuilt on every call; with no message stream the table stays empty and GetErrorMessage
		/// returns messages unchanged.
		/// </summary>
		private static void InitErrorMessageStrings()
		{
			// - create a new message-table
			stringTable = new DataTable();
			stringTable.Columns.Add("Pattern");
			stringTable.Columns.Add("LocalizedMessage");

			// - Stream einen Stream bekommen
			Stream messageStream = GetMessageStream();
			if (messageStream != null)
			{
				// - Nachrichten-Liste laden
				XmlDocument doc = new XmlDocument();
				// Stops the document from resolving external DTDs or entities.
				doc.XmlResolver = null;
				
				// Load errors are not caught here; from the static constructor they make every
				// later use of Translation fail. The stream is closed either way.
				try
				{
					doc.Load(messageStream);
				}
				finally
				{
					messageStream.Close();
				}
				// Every child of the root must be an element (a comment node fails the cast). An
				// entry without a Pattern gets an empty pattern, which matches every message.
				XmlElement root = doc.DocumentElement;

				// - Zeilen loopen
				foreach(XmlElement messageNode in root.ChildNodes)
				{
					// - ZeilenElemnt
					DataRow messageRow = stringTable.NewRow();
					
					// - Spalten loopen
					foreach(XmlElement rowFieldNode in messageNode.ChildNodes)
						if (rowFieldNode.Name == "Pattern")
							messageRow["Pattern"] = rowFieldNode.InnerText;
						else if (rowFieldNode.Name == "LocalizedMessage")
							messageRow["LocalizedMessage"] = rowFieldNode.InnerText;
					
					// - Zeile in die Tabelle übertragen
					stringTable.Rows.Add(messageRow);
				}
			}
		}
		
		/// <summary>
		/// Looks for the resource "&lt;xmlFileName&gt;_&lt;culture&gt;.xml" (e.g.
		/// Errors_de-DE.xml), then "&lt;xmlFileName&gt;.xml". Names must match exactly, without a
		/// neutral-culture fallback. Any error returns null.
		/// </summary>
		private static Stream GetMessageStream()
		{
			try
			{
				string assemblyName = ConfigurationManager.AppSettings["localizedErrorMessageAssembly"];
				string xmlFileName = ConfigurationManager.AppSettings["localizedErrorMessageXmlFile"];
				
				if (assemblyName == null || xmlFileName == null)
					return null;
				
				// - replace constants
				assemblyName = GlobalInfo.ReplaceConstants(assemblyName) + ".dll";
				
				// - Ressource im Manifest finden
				bool culturedResourceFound = false;
				string cultureResourceName = "";
				string resourceName = System.Globalization.CultureInfo.CurrentUICulture.Name;
				
				// Try Cultured Dispatch
				Assembly a = Assembly.LoadFrom(assemblyName);
				string [] resources = a.GetManifestResourceNames();
				foreach (string res in resources)
				{
					if (res == xmlFileName + "_" + resourceName + ".xml")
					{
						cultureResourceName = res;
						culturedResourceFound = true;
						break;
					}
				}
	
				// Try Neutral Dispatch
				if (!culturedResourceFound)
				{
					foreach (string res in resources)
					{
						if (res == xmlFileName + ".xml")
						{
							cultureResourceName = res;
							break;
						}
					}
				}
	
				if (cultureResourceName != "")
				{
					return a.GetManifestResourceStream(cultureResourceName);
				}
			}
			catch (Exception){}
			
			return null;
		}
	}
}

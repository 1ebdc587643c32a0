using System; using System.Windows.Forms; using Xunit; using Xunit.Abstractions;
public class Probe { readonly ITestOutputHelper o; public Probe(ITestOutputHelper o){this.o=o;}
 [Fact] public void P() { o.WriteLine("SP=" + Application.StartupPath + " CFG=" + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile + " PN=" + Application.ProductName + " CWD=" + Environment.CurrentDirectory + " ENTRY=" + System.Reflection.Assembly.GetEntryAssembly()); } }

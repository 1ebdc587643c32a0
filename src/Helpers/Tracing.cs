/*
 * Writes formatted trace entries, filtered by a configurable TraceSwitch, to LogFile.txt in a
 * product folder under the common application-data path. The static constructor replaces all trace
 * listeners with one text listener on that file. Each public Add, AddError, AddWarning, AddInfo or
 * AddVerbose overload captures its caller through GetCallingMethod and forwards to the private
 * Add. The private Add builds the entry from a timestamp, the level, the caller, the messages and
 * the exception chain. The last exception passed in is kept for LastException.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace LorvoNia.Helpers
{
	/// <summary>
	/// Provides a Helper for Debug-Informations.
	/// </summary>
	public static class Tracing
	{
		private static TraceSwitch traceSwitch;
		private static Exception lastException;
		
		public static bool WriteDebug { get; set; }
		
		static Tracing()
		{
			WriteDebug = false;
			
			// The level is read from the switch named TraceSwitch in the application
			// configuration; without such an entry it is Off, and Add then writes nothing.
			traceSwitch = new TraceSwitch("TraceSwitch", "Defines the Trace-Level");
						
			// Clearing removes the DefaultTraceListener, so trace output goes only to the file
			// listener added below.
			Trace.Listeners.Clear();
			
			TextWriterTraceListener listener;
			
			string commonAppData = GlobalInfo.GetCommonAppDataPath();
			
			string tracelogFileName = "LogFile.txt";
			if (!Directory.Exists(Path.Combine(commonAppData, Application.ProductName))) 
				Directory.CreateDirectory(Path.Combine(commonAppData, Application.ProductName));
			string tracelogFilePath = Path.Combine(commonAppData, Application.ProductName,tracelogFileName);
			
			if (File.Exists(tracelogFilePath))
			{
				// An existing log is opened for appending so earlier entries are kept; otherwise
				// the path overload of the listener creates the file.
				FileStream fs = new FileStream(tracelogFilePath, FileMode.Append, FileAccess.Write);
				listener = new TextWriterTraceListener(fs,"textListener");
			}
			else
			{
				listener = new TextWriterTraceListener(tracelogFilePath, "textListener");
			}
			
			if (listener != null)
			{
				Trace.Listeners.Add(listener);
			}
		}
			

		public static TraceSwitch TraceSwitch
		{
			get { return traceSwitch;}
		}
		
		public static Exception LastException
		{
			get { return lastException; }
		}
		
		public static void Add(TraceLevel level, Exception ex, params string[] messages)
		{
			Add(level, GetCallingMethod(), ex, messages);
		}
		
		public static void Add(TraceLevel level, params string[] messages)
		{
			Add(level, GetCallingMethod(), null, messages);
		}
		
		public static void AddError(Exception ex, params string[] messages)
		{
			Add(TraceLevel.Error, GetCallingMethod(), ex, messages);
		}
		
		public static void AddError(params string[] messages)
		{
			Add(TraceLevel.Error, GetCallingMethod(), null, messages);
		}
		
		public static void AddWarning(Exception ex, params string[] messages)
		{
			Add(TraceLevel.Warning, GetCallingMethod(), ex, messages);
		}
		
		public static void AddWarning(params string[] messages)
		{
			Add(TraceLevel.Warning, GetCallingMethod(), null, messages);
		}
		
		public static void AddInfo(Exception ex, params string[] messages)
		{
			Add(TraceLevel.Info, GetCallingMethod(), ex, messages);
		}
		
		public static void AddInfo(params string[] messages)
		{
			Add(TraceLevel.Info, GetCallingMethod(), null, messages);
		}
		
		public static void AddVerbose(Exception ex, params string[] messages)
		{
			Add(TraceLevel.Verbose, GetCallingMethod(), ex, messages);
		}
		
		public static void AddVerbose(params string[] messages)
		{
			Add(TraceLevel.Verbose, GetCallingMethod(), null, messages);
		}
		
		private static void Add(TraceLevel level, MethodBase callingMethod, Exception ex, params string[] messages)
		{
			// TraceLevel values rise from Off (0) through Error, Warning and Info to Verbose (4).
			// With the switch at Warning (2), an Info (3) entry fails the next check and is
			// dropped, while an Error (1) entry passes.
			if (TraceSwitch.Level == TraceLevel.Off) return;
			
			if (TraceSwitch.Level < level) return;
			
			StringBuilder traceMessage = new StringBuilder("<!~");	// <!~ -> to find lines in the trace easier
			
			traceMessage.AppendFormat("({0:dd.MM.yyyy HH:mm:ss.fff}) ", DateTime.Now);
			// Gives a header such as "<!~(dd.MM.yyyy HH:mm:ss.fff) Error: Method: -- MyClass.Save
			// --", followed by one indented line per message.
			traceMessage.AppendFormat(level.ToString() + ": Method: -- {0}.{1} -- " + Environment.NewLine, callingMethod.DeclaringType.Name, callingMethod.Name);
			
			foreach (String message in messages)
			{
				 traceMessage.AppendFormat("\t - {0}" + Environment.NewLine, message);
			}
			
			if (ex != null)
			{
				// The outer exception is level 1 and each InnerException adds one, so an exception
				// wrapping one inner exception gives levels 1 and 2. LastException keeps the outer
				// exception.
				int exceptionLevel = 1;
				lastException = ex;
				
				traceMessage.AppendFormat("\t Exceptionlevel: {1} - " + "{0}" + Environment.NewLine, ex.Message, exceptionLevel++);

				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
					traceMessage.AppendFormat("\t Exceptionlevel: {1} - " + "{0}" + Environment.NewLine, ex.Message, exceptionLevel++);
				}
				
				// The loop has moved ex to the innermost exception, so the stack trace written for
				// Error entries is that exception's stack trace.
				if (level == TraceLevel.Error)
					traceMessage.AppendFormat("\t - " + "STACKTRACE: {0}" + Environment.NewLine, ex.StackTrace);
			}
			
			Trace.WriteLine(traceMessage.ToString());
			
			// Calls to Debug.WriteLine are compiled only when the DEBUG symbol is defined.
			if (WriteDebug)
				Debug.WriteLine(traceMessage.ToString());
		}
		
		/// <summary>
		/// returns the MethodBase of the CallingMethod 
		/// a StackFrame Level must not be passed
		/// e.g.:
		/// 	private void WhoCalledIt()
		/// 	{
		/// 		MethodBase method = GetCallingMethod();
		///
		///			Textbox.Text = method.DeclaringType.ToString();		// method's class
		///			Textbox.Text = method.Name.ToString();				// method's name
		///		}
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static private MethodBase GetCallingMethod()
		{
			MethodBase CallingMethod = null;

			// Frame 0 is GetCallingMethod and frame 1 is the public overload that called it, so
			// skipping two frames yields the method that called that overload. NoInlining keeps
			// GetCallingMethod as its own frame so this count holds.
			StackFrame theStackFrame = new StackFrame(2);
			StackTrace theStackTrace = new StackTrace(theStackFrame);

			// A trace built from a single frame has one frame, so the loop leaves CallingMethod as
			// the method of that frame.
			for (int counter=0;counter < theStackTrace.FrameCount;counter++)
			{
				CallingMethod = theStackTrace.GetFrame(counter).GetMethod();
			}
			
			return CallingMethod; 
		}
	}
}

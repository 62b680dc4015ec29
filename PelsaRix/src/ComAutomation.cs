/*
 * Opens a file in a COM automation server created from a ProgID and saves it under a new path.
 * Every member is called late-bound through reflection, with names taken from ResourceStrings. The
 * thread culture is switched for the duration and restored afterwards. The server's shutdown
 * method is invoked whenever the server was created. Any exception makes RunComCommand return
 * false rather than propagate. At the end the references are dropped and garbage collection is
 * forced.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;

internal sealed class ComAutomation
{
	private enum OfficeVersion
	{
		Office97,
		Office2000,
		Office2002,
		Office2003,
		Newer
	}

	/// <summary>
	/// Private constructor; all members are static.
	/// </summary>
	private ComAutomation()
	{
	}

	public static bool RunComCommand(string sourcePath, string targetPath)
	{
		Thread thread = Thread.CurrentThread;
		CultureInfo cultureInfo = thread.CurrentCulture;
		bool result = true;
		Type type = null;
		object application = null;
		object workbooks = null;

		object workbook;
		try
		{
			// The culture saved above is restored in the outer finally even if a later step
			// throws.
			thread.CurrentCulture = new CultureInfo(ResourceStrings.GetString(19304));
			type = AppUtilities.GetTypeFromProgID(ResourceStrings.GetString(19090));
			application = Activator.CreateInstance(type);
			System.Reflection.Missing.Value.GetType();
			try
			{
				ComAutomation.OfficeVersion version = ToOfficeVersion(GetMajorVersion(application));
				// The argument arrays are chosen from the detected major version before any
				// workbook call. Open receives nine positional arguments and SaveAs eleven, each
				// led by the path.
				object[] openArguments = BuildOpenArguments(version, sourcePath);
				object[] saveAsArguments = BuildSaveAsArguments(version, targetPath);
				workbooks = type.InvokeMember(ResourceStrings.GetString(19073), BindingFlags.GetProperty, null, application, null);
				workbook = workbooks.GetType().InvokeMember(ResourceStrings.GetString(19127), BindingFlags.InvokeMethod, null, workbooks, openArguments);
				workbook.GetType().InvokeMember(ResourceStrings.GetString(19122), BindingFlags.InvokeMethod, null, workbook, saveAsArguments);
			}
			finally
			{
				// Runs even when opening or saving fails, so a started server is always told to
				// shut down. An exception here is caught by the outer handler.
				if (type != null && application != null)
				{
					type.InvokeMember(ResourceStrings.GetString(19131), BindingFlags.InvokeMethod, null, application, null);
				}
			}
		}
		catch
		{
			// Any failure, including one in the shutdown call or in version parsing, yields false.
			result = false;
		}
		finally
		{
			thread.CurrentCulture = cultureInfo;
			// Nulling the references lets the collection below reclaim the COM wrappers.
			type = null;
			application = null;
			workbooks = null;
			workbook = null;
			CollectGarbage();
		}

		return result;
	}

	private static object[] BuildOpenArguments(ComAutomation.OfficeVersion version, string path)
	{
		object[] result = null;
		if (version == ComAutomation.OfficeVersion.Office2002 || version == ComAutomation.OfficeVersion.Office2003 || version == ComAutomation.OfficeVersion.Newer)
		{
			result = new object[]
			{
				path,
				false,
				true,
				false,
				"",
				"",
				true,
				"",
				""
			};
		}
		else
		{
			result = new object[]
			{
				path,
				false,
				true,
				false,
				"",
				"",
				true,
				"",
				""
			};
		}
		return result;
	}

	private static object[] BuildSaveAsArguments(ComAutomation.OfficeVersion version, string path)
	{
		object[] result = null;
		if (version == ComAutomation.OfficeVersion.Office2002 || version == ComAutomation.OfficeVersion.Office2003 || version == ComAutomation.OfficeVersion.Newer)
		{
			result = new object[]
			{
				path,
				2,
				false,
				"",
				false,
				"",
				false,
				false,
				false,
				false,
				false
			};
		}
		else
		{
			result = new object[]
			{
				path,
				2,
				false,
				"",
				false,
				"",
				false,
				false,
				false,
				false,
				false
			};
		}
		return result;
	}

	/// <summary>
	/// Major versions 8 to 11 map to named values; anything else, such as 7 or 12, maps to Newer.
	/// </summary>
	private static ComAutomation.OfficeVersion ToOfficeVersion(int majorVersion)
	{
		int num = majorVersion;
		ComAutomation.OfficeVersion result;
		switch (num)
		{
			case 8:
				result = ComAutomation.OfficeVersion.Office97;
				return result;
			case 9:
				result = ComAutomation.OfficeVersion.Office2000;
				return result;
			case 10:
				result = ComAutomation.OfficeVersion.Office2002;
				return result;
			case 11:
				result = ComAutomation.OfficeVersion.Office2003;
				return result;
		}
		result = ComAutomation.OfficeVersion.Newer;
		return result;
	}

	/// <summary>
	/// Defaults to 8 when the version property is not a string. Otherwise the text is split on the
	/// characters of a resource string and the first piece is parsed; a first piece of "11" yields
	/// 11. A non-numeric piece makes int.Parse throw, which RunComCommand turns into false.
	/// </summary>
	private static int GetMajorVersion(object application)
	{
		int result = 8;
		object version = application.GetType().InvokeMember(ResourceStrings.GetString(19110), BindingFlags.GetProperty, null, application, null);
		string text = version as string;
		if (text != null)
		{
			string[] array = text.Split(ResourceStrings.GetString(19118).ToCharArray());
			if (array.Length > 0)
			{
				string value = array[0];
				int num = int.Parse(value);
				result = num;
			}
		}
		return result;
	}

	/// <summary>
	/// Runs two collect-and-wait passes. The second reclaims objects that become free only after
	/// the finalizers from the first pass have run.
	/// </summary>
	private static void CollectGarbage()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}
}

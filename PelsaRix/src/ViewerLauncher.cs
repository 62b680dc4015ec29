using System.Diagnostics;

/// <summary>
/// Static class to start the viewer process as needed.
/// </summary>
internal sealed class ViewerLauncher
{
  /// <summary>
  /// Viewer executable file name.
  /// </summary>
  private const string ViewerFileName = "Viewer.exe";

  /// <summary>
  /// Private to prevent instantiation.
  /// </summary>
  private ViewerLauncher() { }

  /// <summary>
  /// Start the viewer from the assembly's folder with the specified file arguments.
  /// </summary>
  /// <param name="firstPath">
  /// The first argument passed to the viewer.
  /// </param>
  /// <param name="secondPath">
  /// The optional second argument passed to the viewer.
  /// </param>
  public static void LaunchViewer(string firstPath,string secondPath)
  {
    string folder = AppHelpers.GetAssemblyDirectory();
    string viewerPath = folder + ResourceStrings.GetString(43685);
    StartViewer(viewerPath, firstPath,secondPath);
  }

  private static bool StartViewer(string viewerPath,string firstPath, string secondPath)  {
    
    // Assume viewer will not be started
    bool started = false;

    Process process = new Process();
    try {
      string arguments = ResourceStrings.GetString(43690) + firstPath + ResourceStrings.GetString(43690);
      if (!string.IsNullOrWhiteSpace(secondPath)) { arguments += ResourceStrings.GetString(43688) + secondPath + ResourceStrings.GetString(43690); }
      process.StartInfo.FileName = viewerPath;
      process.StartInfo.UseShellExecute = true;
      process.StartInfo.Arguments = arguments;
      process.Start();
      started = true;
    } catch (System.Threading.ThreadAbortException) { } catch { }
    finally {
      if (process != null) { process.Close(); }
    }
    return started;
  }
}

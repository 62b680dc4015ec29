using System;
using System.Text;

internal sealed class TempFolders
  {
  private TempFolders()
    {
    }
  /// <summary>
  /// Create temp directories and purge old temp directories
  /// </summary>
  /// <param name="deleteWeekOldFiles">If true, deletes out-dated directories</param>
  /// <returns>New temp directory for this session</returns>
  public static System.IO.DirectoryInfo CreateTempDirectory(bool deleteWeekOldFiles)
    {
    string Dir1 = AppUtilities.GetAppDataPath(); // path without last slash
    System.IO.DirectoryInfo di2 = new System.IO.DirectoryInfo(Dir1);
    if (!di2.Exists)
      {
      // Create new directory base
      di2.Create();
      }
    string Dir2 = Dir1 + ResourceStrings.GetString(14998) + AppUtilities.GetDateStamp();
    System.IO.DirectoryInfo di1 = new System.IO.DirectoryInfo(Dir2);
    if (!di1.Exists)
      {
      // Create overall temp directory
      di1.Create();
      }
    // Determine the next available directory
    int next = NextDirNumber(di1);
    // Get next directory name and create it
    string NextDir = Dir2 + ResourceStrings.GetString(14998) + next.ToString();
    System.IO.DirectoryInfo di0 = new System.IO.DirectoryInfo(NextDir);
    // Create specific directory for this session
    di0.Create();
    // Delete week old directories if option set
    if (deleteWeekOldFiles)
      {
      DelOutDatedTmpDirs(di2);
      }
    return di0;
    }
  /// <summary>
  /// Gets the next directory number after the highest numbered directory
  /// </summary>
  /// <param name="dir">Directory to look in</param>
  /// <returns>Next directory level</returns>
  private static int NextDirNumber(System.IO.DirectoryInfo dir)
    {
    int max = -1;
    System.IO.DirectoryInfo[] di = dir.GetDirectories();
    foreach (System.IO.DirectoryInfo d in di)
      {
      string DirName = d.Name;
      int num;
      if (int.TryParse(DirName, out num))
        {
        if (num > max)
          {
          max = num;
          }
        }
      }
    return ++max;
    }
  /// <summary>
  /// Delete week old directories
  /// </summary>
  /// <param name="dir">Directory to look in</param>
  private static void DelOutDatedTmpDirs(System.IO.DirectoryInfo dir)
    {
    System.IO.DirectoryInfo[] subdirs = dir.GetDirectories();
    foreach (System.IO.DirectoryInfo subdir in subdirs)
      {
      string DirName = subdir.Name;
      DateTime TempDirDate = AppUtilities.ParseCompactDate(DirName);
      if (TempDirDate != DateTime.MinValue)
        {
        DateTime now = DateTime.UtcNow;
        if (now > TempDirDate)
          {
          TimeSpan ts = now.Subtract(TempDirDate);
          int days = ts.Days;
          if (days > 7)
            {
            // Delete directory we're not using
            DeleteDirectory(subdir);
            }
          }
        }
      }
    }
  /// <summary>
  /// Deletes the specified directory
  /// </summary>
  /// <param name="dir">Directory to delete</param>
  public static void DeleteDirectory(System.IO.DirectoryInfo dir)
    {
    dir.Delete(true);
    }

  }

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

/// <summary>  
/// Folder utilities.
/// </summary>  
internal class CacheFolders
{
  /// <summary>
  /// Force garbage collection to occur.
  /// </summary>
  public static void CollectGarbage()
  {
    GC.Collect();
    GC.WaitForPendingFinalizers();
    GC.Collect();
    GC.WaitForPendingFinalizers();
  }

  /// <summary>
  /// Describe a workbook pair's comparison exit code.
  /// A value of zero is special cased.
  /// Values greater than zero are the number of differences.
  /// Values less than zero are the comparison's other codes: an error, or a difference that is not in the cells.
  /// </summary>
  /// <param name="exitCode">
  /// The exit code of the comparison.
  /// </param>
  /// <returns>
  /// String that describes the exit code.
  /// </returns>
  public static string DescribeExitCode(long exitCode)
  {
    if (exitCode == 0) { return ResourceStrings.GetString(37007); }
    if (exitCode > 0) { return string.Format(ResourceStrings.GetString(37045), exitCode.ToString()); }

    string text;
    switch (exitCode)
    {
      case -1: text = ResourceStrings.GetString(37074); break;
      case -2: text = ResourceStrings.GetString(37084); break;
      case -3: text = ResourceStrings.GetString(37119); break;
      case -4: text = ResourceStrings.GetString(36889); break;
      case -5: text = ResourceStrings.GetString(36907); break;
      case -6: text = ResourceStrings.GetString(36981); break;
      case -7: text = ResourceStrings.GetString(38833); break;
      case -8: text = ResourceStrings.GetString(38866); break;
      case -9: text = ResourceStrings.GetString(38858); break;
      case -101: text = ResourceStrings.GetString(38895); break;
      case -102: text = ResourceStrings.GetString(38715); break;
      default: text = ResourceStrings.GetString(38783); break;
    }

    return text;
  }

  /// <summary>
  /// Create and return a time stamped subfolder of the cache folder.
  /// Subfolders older than 3 days will be deleted.
  /// </summary>
  /// <returns>
  /// Path to a newly created local subfolder named after the current UTC time stamp.
  /// </returns>
  public static string CreateSessionFolder()
  {
    string baseFolder = GetBaseFolder();
    DirectoryInfo baseDirectory = new DirectoryInfo(baseFolder);
    if (!baseDirectory.Exists) { baseDirectory.Create(); }

    string sessionFolder = baseFolder + ResourceStrings.GetString(38547) + CreateTimestamp();
    DirectoryInfo sessionDirectory = new DirectoryInfo(sessionFolder);
    if (!sessionDirectory.Exists) { sessionDirectory.Create(); }

    RemoveStaleFolders(baseDirectory);
    return sessionFolder;
  }

  /// <summary>
  /// Return the cache folder below the application subfolder.
  /// </summary>
  /// <returns>
  /// Path to the local cache folder.
  /// </returns>
  public static string GetBaseFolder()
  {
    return string.Format(ResourceStrings.GetString(38545), GetApplicationFolder());
  }

  /// <summary>
  /// Return a company/product/version application subfolder
  /// (e.g. C:\Users\{user}\AppData\Local\{company}\{product}\{version}).
  /// </summary>
  /// <returns>
  /// Path to a local subfolder (e.g. C:\Users\{user}\AppData\Local\{company}\{product}\{version}).
  /// </returns>
  private static string GetApplicationFolder()
  {
    // Combine the local application folder with the company, product and version
    string format = ResourceStrings.GetString(38552);
    return string.Format(format, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.CompanyName, Application.ProductName, GetProductVersion());
  }

  /// <summary>
  /// Get the current product version.
  /// </summary>
  /// <returns>
  /// The current product version.
  /// </returns>
  private static string GetProductVersion()
  {
    // Strip any design review code portion from the product version
    // (e.g. 1.2.3.4_DR5 becomes 1.2.3.4).
    string productVersion = Application.ProductVersion;
    string version = productVersion;
    int index = productVersion.IndexOf(ResourceStrings.GetString(38536));
    if (index >= 1) { version = productVersion.Substring(0, index); }

    return version;
  }

  /// <summary>
  /// Delete subfolders older than 3 days from the specified folder.
  /// </summary>
  /// <param name="folder">
  /// The folder whose time stamped subfolders are deleted recursively if they're older than 3 days.
  /// </param>
  public static void RemoveStaleFolders(DirectoryInfo folder)
  {
    DirectoryInfo[] subfolders = folder.GetDirectories();
    foreach (DirectoryInfo subfolder in subfolders)
    {
      // Determine the folder date
      DateTime stamp = ParseStamp(subfolder.Name);
      if (stamp != DateTime.MinValue)
      {
        DateTime now = DateTime.UtcNow;
        if (now > stamp)
        {
          // Determine whether the folder is more than 3 days old
          TimeSpan age = now.Subtract(stamp);
          int days = age.Days;
          if (days > 3)
          {
            // Delete the folder because it's too old
            DeleteFolder(subfolder);
          }
        }
      }
    }
  }

  /// <summary>
  /// Delete the specified folder recursively.
  /// </summary>
  /// <param name="folder">
  /// The folder to be deleted recursively.
  /// </param>
  private static void DeleteFolder(DirectoryInfo folder)
  {
    try
    {
      folder.Delete(true);
    }
    catch (System.Threading.ThreadAbortException) { }
    catch { }
  }

  /// <summary>
  /// Convert the specified time stamped folder name to the associated date-time it was created.
  /// </summary>
  /// <param name="name">
  /// The subfolder's name (a 14 character time stamp).
  /// </param>
  /// <returns>
  /// The UTC date-time of the folder's time stamp, or DateTime.MinValue if the name isn't a time stamp.
  /// </returns>
  public static DateTime ParseStamp(string name)
  {
    DateTime stamp = DateTime.MinValue;

    try
    {
      if (name.Length != 14)
      {
        return DateTime.MinValue;
      }

      // Convert time stamp back to integers
      int month = int.Parse(name.Substring(0, 2));
      int day = int.Parse(name.Substring(2, 2));
      int year = int.Parse(name.Substring(4, 4));
      int hour = int.Parse(name.Substring(8, 2));
      int minute = int.Parse(name.Substring(10, 2));
      int second = int.Parse(name.Substring(12, 2));
      stamp = new DateTime(year, month, day, hour, minute, second);
    }
    catch (System.Threading.ThreadAbortException) { }
    catch { }

    return stamp;
  }

  /// <summary>
  /// Create a 14 character time stamp (month, day, year, hour, minute, second) using the UTC time.
  /// </summary>
  /// <returns>
  /// The created time stamp with 14 characters.
  /// </returns>
  public static string CreateTimestamp()
  {
    // Save the current time
    DateTime now = DateTime.UtcNow;

    // Convert current time to strings
    string month, day, year, hour, minute, second;
    month = now.Month.ToString();
    day = now.Day.ToString();
    year = now.Year.ToString();
    hour = now.Hour.ToString();
    minute = now.Minute.ToString();
    second = now.Second.ToString();

    // Create a current time stamp
    StringBuilder stamp = new StringBuilder(14);
    stamp.Append(month.PadLeft(2, '0'));
    stamp.Append(day.PadLeft(2, '0'));
    stamp.Append(year.PadLeft(4, '0'));
    stamp.Append(hour.PadLeft(2, '0'));
    stamp.Append(minute.PadLeft(2, '0'));
    stamp.Append(second.PadLeft(2, '0'));

    return stamp.ToString();
  }

  /// <summary>
  /// Get the folder of the executing assembly.
  /// </summary>
  /// <returns>
  /// The executing assembly's folder, including the trailing separator.
  /// </returns>
  public static string GetExecutableFolder()
  {
    // Save the assembly's folder
    string folder = ResourceStrings.GetString(12988);
    try
    {
      Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
      string location = assembly.Location;

      // Strip off the file name
      int index = location.LastIndexOfAny(new char [] { '\\', '/' });
      if (index > -1) { folder = location.Substring(0, index + 1); }
    }
    catch { }

    return folder;
  }

  /// <summary>
  /// Convert the specified semi-colon delimited string of strings to a list of strings, ensuring no empty string.
  /// </summary>
  /// <param name="text">
  /// The semi-colon delimited string of strings.
  /// </param>
  /// <returns>
  /// List of strings created from a string of semi-colon delimited strings.
  /// </returns>
  /// <exception cref="ArgumentNullException">
  /// Thrown if the string specified was null.
  /// </exception> 
  /// <exception cref="ComparisonException">
  /// Thrown if any string was empty.
  /// </exception> 
  public static List<string> SplitTrimmedNames(string text)
  {
    // Service the request
    List<string> names = new List<string>();
    char[] separators = ResourceStrings.GetString(38582).ToCharArray();
    foreach (string part in text.Split(separators))
    {
      // Ensure no empty strings
      string name = part;
      name = name.Trim();
      if (name.Length == 0) { throw new ComparisonException(ResourceStrings.GetString(38580)); }
      names.Add(name);
    }

    return names;
  }

  /// <summary>
  /// Convert the specified semi-colon delimited string of positive integers.
  /// </summary>
  /// <param name="text">
  /// The semi-colon delimited string of positive integers.
  /// </param>
  /// <returns>
  /// The list of positive integers represented by the specified semi-colon delimited string.
  /// </returns>
  /// <exception cref="ArgumentNullException">
  /// Thrown if the string specified was null.
  /// </exception> 
  /// <exception cref="ComparisonException">
  /// Thrown if the string specified is anything other than integers that are semi-colon delimited.
  /// </exception> 
  public static List<int> ParseIntegerList(string text)
  {
    // Parse positive integers
    List<int> numbers = new List<int>();
    char[] separators = ResourceStrings.GetString(38424).ToCharArray();
    foreach (string part in text.Split(separators))
    {
      string item = part;
      item = item.Trim();
      try
      {
        int number = int.Parse(item);
        numbers.Add(number);
      }
      catch (FormatException) { throw new ComparisonException(ResourceStrings.GetString(38406)); }
      catch (OverflowException) { throw new ComparisonException(ResourceStrings.GetString(38406)); }
    }

    return numbers;
  }

  /// <summary>
  /// Convert the specified list of column letters to a sorted array of contiguous column numbers.
  /// </summary>
  /// <param name="columns">
  /// The list of column letters.
  /// </param>
  /// <returns>
  /// The sorted column numbers represented by the specified column letters, or null if the list was null.
  /// </returns>
  /// <exception cref="ComparisonException">
  /// Thrown if the list has fewer than 1 or more than 80 entries, an entry is empty, not alphabetic or
  /// out of range, or the columns are not contiguous.
  /// </exception> 
  public static int[] ParseKeyList(List<string> columns)
  {
    // Service the request
    if (columns == null) { return null; }

    int count = columns.Count;
    if (count < 1 || count > 80) { throw new ComparisonException(ResourceStrings.GetString(38294) + 80.ToString() + ResourceStrings.GetString(38289)); }

    List<int> numbers = new List<int>(count);
    int index;
    for (index = 0; index < count; index++)
    {
      // Validate the column letters
      string column = columns[index];
      column = column.Trim();
      column = column.ToUpper();
      if (column.Length < 1) { throw new ComparisonException(ResourceStrings.GetString(38357)); }
      if (!AppHelpers.IsAlphabetic(column)) { throw new ComparisonException(column + ResourceStrings.GetString(38161)); }

      int number = AppHelpers.ToColumnNumber(column);
      if (number < 1 || number > ExcelVersionInfo.MaxColumns) { throw new ComparisonException(column + ResourceStrings.GetString(38161)); }
      numbers.Add(number);
    }
    numbers.Sort();

    int previous = -1;
    int position, current;
    for (position = 0; position < count; position++)
    {
      current = numbers[position];
      if (position != 0 && current != previous + 1) { throw new ComparisonException(ResourceStrings.GetString(38195)); }
      previous = current;
    }

    int[] result = new int[count];
    int next = 0;
    foreach (int number in numbers) { result[next++] = number; }

    return result;
  }

  /// <summary>
  /// Sort the specified list of row numbers and return them as an array, ensuring they're
  /// in range and contiguous.
  /// </summary>
  /// <param name="rows">
  /// The list of row numbers.
  /// </param>
  /// <returns>
  /// The sorted row numbers, or null if the list was null.
  /// </returns>
  /// <exception cref="ComparisonException">
  /// Thrown if the list has fewer than 1 or more than 80 entries, a row number is out of range,
  /// or the row numbers are not contiguous.
  /// </exception> 
  public static int[] ParseKeyList(List<int> rows)
  {
    // Service the request
    if (rows == null) { return null; }

    int count = rows.Count;
    if (count < 1 || count > 80)
    {
      throw new ComparisonException(ResourceStrings.GetString(38241) + 80.ToString() + ResourceStrings.GetString(38252));
    }

    rows.Sort();
    int previous = -1;
    int index, row;
    for (index = 0; index < count; index++)
    {
      // Validate the positive integer
      row = rows[index];
      if (row < 1 || row > ExcelVersionInfo.MaxRows) { throw new ComparisonException(row.ToString() + ResourceStrings.GetString(38048)); }
      if (index != 0 && row != previous + 1) { throw new ComparisonException(ResourceStrings.GetString(38085)); }
      previous = row;
    }

    int[] result = new int[count];
    int next = 0;
    foreach (int number in rows) { result[next++] = number; }

    return result;
  }
}

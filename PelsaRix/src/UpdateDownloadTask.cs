/*
 * Downloads an update file and up to three optional files into a local cache folder, reporting
 * byte progress to the base task. The constructor works out every local path up front and creates
 * the cache folder as a side effect. If no file name can be taken from a URL, that file keeps a
 * null path and is skipped later. Execute fetches the update file first, then the score, source
 * dictionary and target dictionary files in that order. All downloads share the same proxy
 * settings and progress callback, and the first failure stops the run by throwing.
 */
using System;
using System.Text;

class UpdateDownloadTask : BackgroundTask
{
    private const string DownloadProgressFormat = "The updates are being downloaded.\n\nFetched {0} out of {1} bytes.";
    private const string DownloadBytesFormat = "The updates are being downloaded.\n\nFetched {0} bytes.";
    private const string DownloadingMessage = "The updates are being downloaded.";
    private string updateFilePath;
    private string cacheFolderPath;
    private string updateFileUrl;
    private string scoreFileUrl;
    private string sourceDictFileUrl;
    private string targetDictFileUrl;
    private string browser;
    private string proxyServerPort;
    private string proxyUser;
    private string proxyPassword;
    private string scoreFilePath;
    private string sourceDictFilePath;
    private string targetDictFilePath;

    public UpdateDownloadTask(
        string sUpdateFileUrl,
        string sBrowser,
        string sProxyServerPort,
        string sProxyUser,
        string sProxyPassword,
        string sScoreFileUrl,
        string sSourceDictFileUrl,
        string sTargetDictFileUrl)
    {
        updateFileUrl = sUpdateFileUrl;

        browser = sBrowser;
        proxyServerPort = sProxyServerPort;
        proxyUser = sProxyUser;
        proxyPassword = sProxyPassword;

        scoreFileUrl = sScoreFileUrl;
        sourceDictFileUrl = sSourceDictFileUrl;
        targetDictFileUrl = sTargetDictFileUrl;

        // cache
        cacheFolderPath = EnsureBaseDirectory();
        // The update file path is the cache folder joined directly with a resource string, while
        // the optional files get an extra resource separator in BuildCachedFilePath.
        updateFilePath = cacheFolderPath + ResourceStrings.GetString(65293);

        this.BuildCachedFilePath(cacheFolderPath, sScoreFileUrl, ref scoreFilePath);
        this.BuildCachedFilePath(cacheFolderPath, sSourceDictFileUrl, ref sourceDictFilePath);
        this.BuildCachedFilePath(cacheFolderPath, sTargetDictFileUrl, ref targetDictFilePath);
    }

    /// <summary>
    /// Takes the text after the last slash as the file name, so for a/b/c.dat it is c.dat. A null
    /// or empty URL, one with no slash, or one ending in a slash returns early and leaves the
    /// target path untouched, so it stays null from field initialization.
    /// </summary>
    private void BuildCachedFilePath(
        string sCacheFolderFullPath,
        string sUrl,
        ref string sFileFullPath)
    {
        if (sUrl == null || sUrl.Length == 0)
        {
            return;
        }

        int pos = sUrl.LastIndexOf('/');
        if (pos == -1 || pos+1 >= sUrl.Length)
        {
            return;
        }

        string fileName = sUrl.Substring(pos+1);
        sFileFullPath = sCacheFolderFullPath + ResourceStrings.GetString(65342) + fileName;
    }

    /// <summary>
    /// Maps byte counts to a message and a percentage. A total of zero or less means the size is
    /// unknown and reports a fixed 20. A received count within the total gives a percentage, so 512
    /// of 2048 gives 25. A count beyond the total reports the bytes alone with 20.
    /// </summary>
    public void ReportProgress(long lBytesReceived, long lBytesToRecieve)
    {
        if (lBytesToRecieve <= 0)
        {
            // we don't know exact size of the file
            base.ReportProgress(ResourceStrings.GetString(65205), 20);
        }
        else
        {
            if (lBytesReceived <= lBytesToRecieve)
            {
                string s = String.Format(ResourceStrings.GetString(65340), lBytesReceived, lBytesToRecieve);
                // The product is computed in long before dividing, and received never exceeds the
                // total on this branch, so the cast result lies between 0 and 100.
                base.ReportProgress(s, (int)(lBytesReceived*100/lBytesToRecieve));
            }
            else
            {
                string s = String.Format(ResourceStrings.GetString(65403), lBytesReceived);
                base.ReportProgress(s, 20);
            }
        }
    }

    protected override int Execute()
    {
        base.ReportProgress(ResourceStrings.GetString(65235), 0);

        bool b = AppHelpers.DownloadFileWithProxy(
            updateFileUrl,
            updateFilePath,
            new AppHelpers.ProgressHandler(this.ReportProgress),
            browser,
            proxyServerPort,
            proxyUser,
            proxyPassword);
        // A failed update file download ends the task before any optional file is attempted.
        if (!b)
        {
            throw new CommandLineException(ResourceStrings.GetString(65265));
        }

        bool downloaded;
        // A null path means the constructor found no file name in the URL, so this download is
        // skipped without error.
        if (scoreFilePath != null)
        {
            downloaded = AppHelpers.DownloadFileWithProxy(
                scoreFileUrl,
                scoreFilePath,
                new AppHelpers.ProgressHandler(this.ReportProgress),
                browser,
                proxyServerPort,
                proxyUser,
                proxyPassword);
            if (!downloaded)
            {
                throw new CommandLineException(ResourceStrings.GetString(65041));
            }
        }

        if (sourceDictFilePath != null)
        {
            downloaded = AppHelpers.DownloadFileWithProxy(
                sourceDictFileUrl,
                sourceDictFilePath,
                new AppHelpers.ProgressHandler(this.ReportProgress),
                browser,
                proxyServerPort,
                proxyUser,
                proxyPassword);
            if (!downloaded)
            {
                throw new CommandLineException(ResourceStrings.GetString(65080));
            }
        }

        if (targetDictFilePath != null)
        {
            downloaded = AppHelpers.DownloadFileWithProxy(
                targetDictFileUrl,
                targetDictFilePath,
                new AppHelpers.ProgressHandler(this.ReportProgress),
                browser,
                proxyServerPort,
                proxyUser,
                proxyPassword);
            if (!downloaded)
            {
                throw new CommandLineException(ResourceStrings.GetString(65102));
            }
        }

        // Reached only when every attempted download succeeded.
        return 0;
    }

    /// <summary>
    /// Gets the full path of the folder where update files are stored,
    /// creating the folder when it does not exist.
    /// </summary>
    public static string EnsureBaseDirectory()
    {
        string sCacheFolderFullPath = AppHelpers.GetDataFolderPath();

        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(
            sCacheFolderFullPath);

        if (!di.Exists) // to avoid unhadled exception in di.Create()  "There is a file with the same name"
        {
            di.Create();
        }

        return sCacheFolderFullPath;
    }
}

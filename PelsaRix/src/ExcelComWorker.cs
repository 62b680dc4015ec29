/*
 * Runs all Excel automation on one dedicated STA thread that other threads drive through blocking
 * requests. Each request stores its inputs in fields under the object's lock, sets state, pulses
 * and waits. The worker holds the lock except while waiting; it runs the matching private method
 * and pulses back when it loops round. StartThread must come first and StartExcel before the
 * workbook opens; finishing and releasing use the comparer and session set by RunComparison.
 * Results return through fields read after waking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using CyraRen;
using CyraRen.ExcelInteropLayerInterfaces;

class ExcelComWorker
{
    // an instance of this class should be handled 
    // in a single thread, except for the entry into 
    // a monitored section (with lock)

    private enum WorkerCommand
    {
        Stop = 0,
        ShowExcel = 1,
        OpenFirstWorkbook = 2,
        OpenSecondWorkbook = 3,
        StartComparison = 4,
        FinishComparison = 5,
        QuitExcel = 6,
        ReleaseExcel = 7,
        IsComparisonFinished = 8,
        GetResult = 9,
    }

    /// <summary>
    /// Written by a request under the lock and read by the worker after it wakes.
    /// </summary>
    private WorkerCommand state;
    private CyraRen.ExcelInteropLayerInterfaces.Application excelAppRef;
    private Workbook firstWorkbook;
    private Workbook secondWorkbook;
    private Thread thr;
    private WorkbookComparer comparer;
    /// <summary>
    /// Set once ApplyGlobalSettings has saved Excel's settings and never cleared, so later
    /// comparisons keep the first saved values.
    /// </summary>
    private bool globalSettingsApplied;
    private bool eventsDisabled;
    /// <summary>
    /// The open* fields are the inputs of the next workbook open; the lists and the builder belong
    /// to the caller and are filled on the worker thread.
    /// </summary>
    private List<string> openSheetNames;
    private List<bool> openSheetProtects;
    private string openFileName;
    private StringBuilder openBookName;
    private bool unprotectOnOpen;
    private string openPassword;
    private bool disableEventsOnOpen;
    private WorkbookSession session;
    private ProgressForm progressForm;
    private List<string> firstSheetNames;
    private List<string> secondSheetNames;
    private bool comparisonFinished;
    private bool useEnglishCulture;
    private BackgroundTask.TaskSnapshot snapshot;
    /// <summary>
    /// Cleared only by Shutdown; the worker loop leaves on its next wake.
    /// </summary>
    private bool running = true;
    /// <summary>
    /// Excel values captured before the comparison changes them, put back by RestoreGlobalSettings;
    /// these defaults stand if nothing was captured.
    /// </summary>
    private bool savedScreenUpdating = true;
    private bool savedAskToUpdateLinks = true;
    private XlCalculation savedCalculation = XlCalculation.xlCalculationAutomatic;
    private bool savedEnableEvents = true;

    // this class does not protect the correctness of the returned values

    public ExcelComWorker()
    { }

    public void StartThread()
    {
        lock (this)
        {
            thr = new Thread(new ThreadStart(WorkerLoop));
            thr.SetApartmentState(ApartmentState.STA);

            thr.Start();

            // Returns only after the worker has taken the lock and entered its own Wait, so no
            // later request pulses before the worker listens; a Pulse with no waiter is lost.
            Monitor.Wait(this);
        }
    }

    public void Shutdown()
    {
        lock (this)
        {
            state = WorkerCommand.Stop;
            running = false;

            Monitor.Pulse(this);
        }

        // Shutdown does not wait on the monitor: the worker wakes, runs the empty Stop case,
        // leaves the loop with running false and pulses in finally, and Join waits for the thread
        // to end.
        thr.Join();
    }


    public bool StartExcel(bool englishCulture)
    {
        bool r = false;
        lock (this)
        {
            useEnglishCulture = englishCulture;
            state = WorkerCommand.ShowExcel;
            Monitor.Pulse(this);

            // True only if the worker ended with an application reference; the culture choice
            // applies to the worker thread, not the caller.
            Monitor.Wait(this);
            if (excelAppRef != null)
                r = true;
        }

        return r;
    }

    public bool OpenFirstWorkbook(string name, List<string> sheetNames, List<bool> sheetProtects, StringBuilder bookName,
        bool unprotectSheets, string password, bool disableEvents)
    {
        bool result = false;

        lock (this)
        {
            disableEventsOnOpen = disableEvents;

            unprotectOnOpen = unprotectSheets;
            openPassword = password;

            openFileName = name;
            openBookName = bookName;

            openSheetNames = sheetNames;
            openSheetProtects = sheetProtects;


            // A false result means OpenWorkbook failed; the caller's lists and bookName may
            // already hold partial data.
            state = WorkerCommand.OpenFirstWorkbook;
            Monitor.Pulse(this);

            Monitor.Wait(this);

            if (firstWorkbook != null)
                result = true;
        }

        return result;
    }

    public bool OpenSecondWorkbook(string name, List<string> sheetNames, List<bool> sheetProtects, StringBuilder bookName,
        bool unprotectSheets, string password, bool disableEvents)
    {
        bool result = false;

        lock (this)
        {
            disableEventsOnOpen = disableEvents;

            unprotectOnOpen = unprotectSheets;
            openPassword = password;

            openFileName = name;
            openBookName = bookName;

            openSheetNames = sheetNames;
            openSheetProtects = sheetProtects;


            // Same hand-off as OpenFirstWorkbook, but the result lands in secondWorkbook.
            state = WorkerCommand.OpenSecondWorkbook;
            Monitor.Pulse(this);

            Monitor.Wait(this);

            if (secondWorkbook != null)
                result = true;
        }

        return result;
    }

    public void RunComparison(ProgressForm progress, WorkbookSession session, List<string> firstSheets, List<string> secondSheets, bool returnAtOnce)
    {
        lock (this)
        {
            firstSheetNames = firstSheets;
            secondSheetNames = secondSheets;
            this.session = session;
            progressForm = progress;

            // When the caller returns at once, the worker's reply pulse may find no waiter; later
            // requests still block on the lock until the worker reaches its Wait after the
            // comparison.
            state = WorkerCommand.StartComparison;
            Monitor.Pulse(this);

            // without a progress window nothing else waits for the worker
            if (returnAtOnce == false || progress == null)
                Monitor.Wait(this);
        }
    }

    public void RequestFinish()
    {
        lock (this)
        {
            state = WorkerCommand.FinishComparison;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
    }

    public void RequestQuit()
    {
        lock (this)
        {
            state = WorkerCommand.QuitExcel;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
    }

    public void RequestRelease()
    {
        lock (this)
        {
            state = WorkerCommand.ReleaseExcel;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
    }

    public bool IsComparisonFinished()
    {
        lock (this)
        {
            state = WorkerCommand.IsComparisonFinished;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
        return comparisonFinished;
    }

    public BackgroundTask.TaskSnapshot GetResult()
    {
        lock (this)
        {
            state = WorkerCommand.GetResult;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
        return snapshot;
    }


    private void WorkerLoop()
    {
        lock (this)
        {
            try
            {
                while (running)
                {
                    // Pulse answers the request just served, or StartThread on the first pass;
                    // Wait then releases the lock until the next request, and the lock stays held
                    // during each command.
                    Monitor.Pulse(this);
                    Monitor.Wait(this);

                    switch (state)
                    {
                        case WorkerCommand.ShowExcel:
                            StartExcelCore();

                            break;

                        case WorkerCommand.OpenFirstWorkbook:
                            OpenWorkbook(ref firstWorkbook);
                            break;
                        case WorkerCommand.OpenSecondWorkbook:
                            OpenWorkbook(ref secondWorkbook);
                            break;
                        case WorkerCommand.StartComparison:
                            TryStartComparison();
                            break;

                        case WorkerCommand.IsComparisonFinished:
                            comparisonFinished = false;
                            if (comparer != null)
                                comparisonFinished = comparer.IsFinished;

                            break;

                        case WorkerCommand.GetResult:
                            snapshot = null;
                            if (comparer != null)
                                snapshot = comparer.Snapshot; // can be null

                            break;

                        case WorkerCommand.FinishComparison:
                            FinishComparison();
                            break;

                        case WorkerCommand.QuitExcel:
                            QuitExcel();
                            break;

                        case WorkerCommand.ReleaseExcel:
                            ReleaseExcel();
                            break;

                        case WorkerCommand.Stop:
                            break;
                    }
                }
            }
            finally
            {
                // Wakes any requester still waiting when the loop ends, whether after Stop or
                // because a command threw.
                Monitor.Pulse(this);
            }
        }
    }

    private void StartExcelCore()
    {
        try
        {
            if (useEnglishCulture)
                SetEnglishCulture();

            bool created = CreateExcelApplication();
            if (!created)
            {
                string text = ResourceStrings.GetString(18508);
                text += ResourceStrings.GetString(20420);
                text += ResourceStrings.GetString(20295);
                text += ResourceStrings.GetString(20157);

                // A Yes answer retries creation under the culture set by SetEnglishCulture; the
                // result is not checked here because StartExcel reads excelAppRef.
                DialogResult answer = AppHelpers.ShowFormDialog(text);
                if (answer == DialogResult.Yes)
                {
                    SetEnglishCulture();
                    CreateExcelApplication();
                }
            }
        }
        catch
        {
            excelAppRef = null;
        }
    }

    private bool CreateExcelApplication()
    {
        bool created = false;
        try
        {
            // Creates the COM object from a ProgID kept in the resource strings and wraps it
            // through Factory; a missing type, a failed activation or a null wrapper each give
            // false.
            Type excelType = AppUtilities.GetTypeFromProgID(ResourceStrings.GetString(19984));
            if (excelType != null)
            {
                object instance = Activator.CreateInstance(excelType);
                excelAppRef = Factory.GetApplicationInstance(instance);
                if (excelAppRef != null)
                    created = true;
            }
        }
        catch
        {
            excelAppRef = null;
        }

        return created;
    }

    private void SetEnglishCulture()
    {
        // Changes only the worker thread's culture, which stays in effect for every later command
        // on that thread.
        Thread.CurrentThread.CurrentCulture = new CultureInfo(ResourceStrings.GetString(19982));
    }

    private void OpenWorkbook(ref Workbook wb)
    {
        try
        {
            // Runs before any workbook is added so events can be off during the open; it acts only
            // on the first open.
            DisableEvents();
            // Reopening replaces the workbook already in that slot, closing it without saving.
            if (wb != null)
            {
                object missing = Type.Missing;
                wb.Close(false, missing, missing);
                wb = null;
            }

            wb = excelAppRef.Workbooks.Add(openFileName);


            // Clears the caller's builder first, so a reused builder holds only the new name.
            openBookName.Length = 0;

            string wbName = RetryGetName(GetWorkbookName, wb, true);
            openBookName.Append(wbName);

            Sheets wsSet = wb.Worksheets;

            // Unprotect failures are ignored sheet by sheet; a null password is tried as an empty
            // one.
            if (unprotectOnOpen)
            {
                if (openPassword == null)
                    openPassword = "";
                foreach (Worksheet ws in wsSet)
                    if (ws.ProtectContents)
                    {
                        try
                        {
                            ws.Unprotect(openPassword);
                        }
                        catch
                        {
                            // nop
                        }
                    }
            }

            // Runs after unprotecting, so the recorded flags show each sheet's state after that
            // attempt; entries are appended, not replacing what the lists held.
            foreach (Worksheet ws in wsSet)
            {
                openSheetNames.Add(ws.Name);
                openSheetProtects.Add(ws.ProtectContents);
            }
        }
        catch
        {
            // Any failure, including a missing application, reaches the caller as a null workbook
            // and false.
            wb = null;
        }
    }

    private string GetWorkbookName(Workbook wb)
    {
        // no error handling: a caller calls this method via delegate
        return wb.Name;
    }

    private void ShowHiddenWindows()
    {
        // Makes every hidden Excel window visible, only when the session asks both to color
        // differences and to unhide workbooks.
        if (session.ColorDifferences && session.UnhideWorkbooks)
        {
            Windows wnSet = excelAppRef.Windows;
            foreach (Window wn in wnSet)
            {
                if (!wn.Visible)
                    wn.Visible = true;
            }
        }
    }

    private void TryStartComparison()
    {
        try
        {
            StartComparisonCore();
        }
        catch (Exception)
        {
            // the task never ran: the caller reports it as not captured; this thread must live on
            comparer = null;
            if (progressForm != null)
                progressForm.TaskDone();
        }
    }

    private void StartComparisonCore()
    {
        ShowHiddenWindows();

        // Settings are saved and changed before the comparer exists, so the whole run sees them;
        // the session then gets both workbooks and the worksheets whose names were selected.
        ApplyGlobalSettings();

        session.SourceWorkbook = firstWorkbook;
        session.TargetWorkbook = secondWorkbook;

        session.SourceSheets = GetSelectedWorksheets(firstWorkbook, firstSheetNames);
        session.TargetSheets = GetSelectedWorksheets(secondWorkbook, secondSheetNames);

        comparer = new WorkbookComparer(excelAppRef, session);

        comparer.Run(progressForm);
    }

    private void FinishComparison()
    {
        // Expects comparer from a comparison that started without error.
        comparer.OnFinished();
    }


    private void ReleaseExcel()
    {
        bool releaseReferences = false;

        // Restores only settings whose session flag is set; session must still be present from
        // RunComparison.
        RestoreGlobalSettings();

        if (comparer != null)
        {
            comparer.MarkWorkbooksSaved();
        }

        // Below major version 10, every COM reference is also dropped after control passes to the
        // user; -1 is excluded from that test, and other versions only make Excel visible.
        int excelMajorVersion = Utility.GetExcelMajorVersion(excelAppRef);
        if (excelMajorVersion != -1 && excelMajorVersion < 10)
        {
            releaseReferences = true;
        }

        excelAppRef.Visible = true;

        if (releaseReferences)
        {
            excelAppRef.UserControl = true;
            ReleaseReferences();
        }
    }

    private void ReleaseReferences()
    {
        session = null;
        comparer = null;
        firstWorkbook = null;
        secondWorkbook = null;
        excelAppRef = null;


        // Two collect-and-finalize rounds: objects finalized in the first round are reclaimed only
        // by the second, which lets the COM wrappers let go of Excel.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        GC.Collect();
        GC.WaitForPendingFinalizers();
    }


    private void QuitExcel()
    {
        // Quits only an instance that is still hidden, so one already shown to the user keeps
        // running; references are dropped either way.
        if (excelAppRef != null && !excelAppRef.Visible)
        {
            try
            {
                if (comparer != null)
                {
                    comparer.OnFinished();
                }

                // Marking workbooks saved keeps Quit from stopping at a save prompt; with a
                // session the checks use its source and target, which StartComparisonCore set to
                // these same workbooks.
                if (session != null)
                {
                    if (session.SourceWorkbook != null)
                        firstWorkbook.Saved = true;

                    if (session.TargetWorkbook != null)
                        secondWorkbook.Saved = true;
                }
                else
                {
                    if (firstWorkbook != null)
                        firstWorkbook.Saved = true;

                    if (secondWorkbook != null)
                        secondWorkbook.Saved = true;
                }

                excelAppRef.Quit();
            }
            catch (Exception e)
            {
                // Errors are shown and not rethrown, so the worker loop keeps running.
                AppHelpers.ShowInfoDialog(e.ToString());
            }
        }

        firstWorkbook = secondWorkbook = null;
        excelAppRef = null;
    }




    private Worksheet[] GetSelectedWorksheets(Workbook workbook, List<string> sheetNames)
    {
        List<Worksheet> selected = new List<Worksheet>();

        Sheets sheets = workbook.Worksheets;
        // Keeps workbook order, not the order of sheetNames; names match ignoring case, and names
        // with no sheet are skipped.
        foreach (Worksheet sheet in sheets)
        {
            if (AppHelpers.ContainsIgnoreCase(sheetNames, sheet.Name))
                selected.Add(sheet);
        }

        return AppHelpers.ToWorksheetArray(selected);
    }


    private void DisableEvents()
    {
        if (!eventsDisabled)
        {
            eventsDisabled = true;

            // The current value is saved even when events stay on, so a later restore puts back
            // what the first open found.
            savedEnableEvents = excelAppRef.EnableEvents;
            if (disableEventsOnOpen)
            {
                excelAppRef.EnableEvents = false;
            }
        }
    }

    private void ApplyGlobalSettings()
    {
        if (!globalSettingsApplied)
        {
            globalSettingsApplied = true;

            // All three values are saved whatever the session flags say, but each is changed only
            // when its flag is set.
            savedCalculation = excelAppRef.Calculation;
            savedScreenUpdating = excelAppRef.ScreenUpdating;
            savedAskToUpdateLinks = excelAppRef.AskToUpdateLinks;


            if (session.TurnOffAutoCalc)
            {
                excelAppRef.Calculation = XlCalculation.xlCalculationManual;
            }

            if (session.TurnOffScreenUpdating)
            {
                excelAppRef.ScreenUpdating = false;
            }

            if (session.TurnOffUpdateLinks)
            {
                excelAppRef.AskToUpdateLinks = false; // Preventing popup boxes
            }
        }
    }

    private void RestoreGlobalSettings()
    {
        // Each restore retries and rethrows after its last failed attempt, so one failure skips
        // the restores after it.
        if (session.TurnOffAutoCalc)
        {
            Retry(RestoreCalculation, true);
        }
        if (session.TurnOffScreenUpdating)
        {
            Retry(RestoreScreenUpdating, true);
        }
        if (session.TurnOffUpdateLinks)
        {
            Retry(RestoreAskToUpdateLinks, true);
        }
        // EnableEvents is restored to the value DisableEvents saved, under the session's events
        // flag rather than the open-time flag.
        if (session.TurnOffEvents)
        {
            Retry(RestoreEnableEvents, true);
        }
    }


    private void RestoreCalculation()
    {
        excelAppRef.Calculation = savedCalculation;
    }

    private void RestoreScreenUpdating()
    {
        excelAppRef.ScreenUpdating = savedScreenUpdating;
    }

    private void RestoreAskToUpdateLinks()
    {
        excelAppRef.AskToUpdateLinks = savedAskToUpdateLinks;
    }

    private void RestoreEnableEvents()
    {
        excelAppRef.EnableEvents = savedEnableEvents;
    }

    private void Retry(RetryAction d, bool rethrow)
    {
        bool restored = false;

        int counter = 0;

        // Calls d up to AppConstants.RetryCount times, sleeping 10 seconds after every failure but
        // the last; with a count of 3, a call that always fails takes about 20 seconds before
        // rethrowing. A count of 1 or less still makes one attempt, and rethrow false drops the
        // last error.
        do
        {
            counter++;
            try
            {
                d();
                restored = true;
            }
            catch (Exception e)
            {
                if (rethrow && counter == AppConstants.RetryCount)
                    throw e;

                restored = false;
                if (counter < AppConstants.RetryCount)
                    Thread.Sleep(10000);
            }
        } while (!restored && counter < AppConstants.RetryCount);
    }

    private string RetryGetName(WorkbookNameGetter d, Workbook wb, bool rethrow)
    {
        string returnStr = null;

        bool restored = false;

        int counter = 0;

        do
        {
            counter++;
            try
            {
                returnStr = d(wb);
                restored = true;
            }
            catch (Exception e)
            {
                if (rethrow && counter == AppConstants.RetryCount)
                    throw e;

                restored = false;
                if (counter < AppConstants.RetryCount)
                    Thread.Sleep(10000);
            }
        } while (!restored && counter < AppConstants.RetryCount);


        // Null only when every attempt failed and rethrow is false.
        return returnStr;
    }


    private delegate void RetryAction();
    private delegate string WorkbookNameGetter(Workbook wb);
}

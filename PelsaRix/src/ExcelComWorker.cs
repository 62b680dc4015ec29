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
        ContinueComparison = 5,
        QuitExcel = 6,
        ReleaseExcel = 7,
        GetHasDifferences = 8,
        GetResult = 9,
    }

    private WorkerCommand state;
    private CyraRen.ExcelInteropLayerInterfaces.Application excelAppRef;
    private Workbook firstWorkbook;
    private Workbook secondWorkbook;
    private Thread thr;
    private WorkbookComparer engDiff;
    private bool globalSettingsApplied;
    private bool eventsDisabled;
    private List<string> openSheetNames;
    private List<bool> openSheetProtects;
    private string openFileName;
    private StringBuilder openMessage;
    private bool unprotectOnOpen;
    private string openPassword;
    private bool disableEventsOnOpen;
    private WorkbookSession diffView_v;
    private ProgressForm progressForm;
    private List<string> firstSheetNames;
    private List<string> secondSheetNames;
    private bool result_bool_001;
    private bool useEnglishCulture;
    private BackgroundTask.TaskSnapshot result_cida_status;
    private bool running = true;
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

            Monitor.Wait(this);
            if (excelAppRef != null)
                r = true;
        }

        return r;
    }

    public bool OpenFirstWorkbook(string name, List<string> sheetNames, List<bool> sheetProtects, StringBuilder message,
        bool unprotectSheets, string passSpreadsheets, bool disableEvents)
    {
        bool result = false;

        lock (this)
        {
            disableEventsOnOpen = disableEvents;

            unprotectOnOpen = unprotectSheets;
            openPassword = passSpreadsheets;

            openFileName = name;
            openMessage = message;

            openSheetNames = sheetNames;
            openSheetProtects = sheetProtects;


            state = WorkerCommand.OpenFirstWorkbook;
            Monitor.Pulse(this);

            Monitor.Wait(this);

            if (firstWorkbook != null)
                result = true;
        }

        return result;
    }

    public bool OpenSecondWorkbook(string name, List<string> sheetNames, List<bool> sheetProtects, StringBuilder message,
        bool unprotectSheets, string passSpreadsheets, bool disableEvents)
    {
        bool result = false;

        lock (this)
        {
            disableEventsOnOpen = disableEvents;

            unprotectOnOpen = unprotectSheets;
            openPassword = passSpreadsheets;

            openFileName = name;
            openMessage = message;

            openSheetNames = sheetNames;
            openSheetProtects = sheetProtects;


            state = WorkerCommand.OpenSecondWorkbook;
            Monitor.Pulse(this);

            Monitor.Wait(this);

            if (secondWorkbook != null)
                result = true;
        }

        return result;
    }

    public void RunComparison(ProgressForm progress, WorkbookSession diffView, List<string> cellsField1_v, List<string> cellsField2_v, bool wait)
    {
        lock (this)
        {
            firstSheetNames = cellsField1_v;
            secondSheetNames = cellsField2_v;
            diffView_v = diffView;
            progressForm = progress;

            state = WorkerCommand.StartComparison;
            Monitor.Pulse(this);

            // without a progress window nothing else waits for the worker
            if (wait == false || progress == null)
                Monitor.Wait(this);
        }
    }

    public void RequestContinue()
    {
        lock (this)
        {
            state = WorkerCommand.ContinueComparison;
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

    public bool GetHasDifferences()
    {
        lock (this)
        {
            state = WorkerCommand.GetHasDifferences;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
        return result_bool_001;
    }

    public BackgroundTask.TaskSnapshot GetResult()
    {
        lock (this)
        {
            state = WorkerCommand.GetResult;
            Monitor.Pulse(this);

            Monitor.Wait(this);
        }
        return result_cida_status;
    }


    private void WorkerLoop()
    {
        lock (this)
        {
            try
            {
                while (running)
                {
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

                        case WorkerCommand.GetHasDifferences:
                            result_bool_001 = false;
                            if (engDiff != null)
                                result_bool_001 = engDiff.IsFinished;

                            break;

                        case WorkerCommand.GetResult:
                            result_cida_status = null;
                            if (engDiff != null)
                                result_cida_status = engDiff.Snapshot; // can be null

                            break;

                        case WorkerCommand.ContinueComparison:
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
        Thread.CurrentThread.CurrentCulture = new CultureInfo(ResourceStrings.GetString(19982));
    }

    private void OpenWorkbook(ref Workbook wb)
    {
        try
        {
            DisableEvents();
            if (wb != null)
            {
                object missing = Type.Missing;
                wb.Close(false, missing, missing);
                wb = null;
            }

            wb = excelAppRef.Workbooks.Add(openFileName);


            openMessage.Length = 0;

            string wbName = RetryGetName(GetWorkbookName, wb, true);
            openMessage.Append(wbName);

            Sheets wsSet = wb.Worksheets;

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

            foreach (Worksheet ws in wsSet)
            {
                openSheetNames.Add(ws.Name);
                openSheetProtects.Add(ws.ProtectContents);
            }
        }
        catch
        {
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
        if (diffView_v.ColorDifferences && diffView_v.UnhideWorkbooks)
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
            engDiff = null;
            if (progressForm != null)
                progressForm.TaskDone();
        }
    }

    private void StartComparisonCore()
    {
        ShowHiddenWindows();

        ApplyGlobalSettings();

        diffView_v.SourceWorkbook = firstWorkbook;
        diffView_v.TargetWorkbook = secondWorkbook;

        diffView_v.SourceSheets = GetSelectedWorksheets(firstWorkbook, firstSheetNames);
        diffView_v.TargetSheets = GetSelectedWorksheets(secondWorkbook, secondSheetNames);

        engDiff = new WorkbookComparer(excelAppRef, diffView_v);

        engDiff.SetObserver(progressForm);
    }

    private void FinishComparison()
    {
        engDiff.OnFinished();
    }


    private void ReleaseExcel()
    {
        bool releaseReferences = false;

        RestoreGlobalSettings();

        if (engDiff != null)
        {
            engDiff.MarkWorkbooksSaved();
        }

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
        diffView_v = null;
        engDiff = null;
        firstWorkbook = null;
        secondWorkbook = null;
        excelAppRef = null;


        GC.Collect();
        GC.WaitForPendingFinalizers();

        GC.Collect();
        GC.WaitForPendingFinalizers();
    }


    private void QuitExcel()
    {
        if (excelAppRef != null && !excelAppRef.Visible)
        {
            try
            {
                if (engDiff != null)
                {
                    engDiff.OnFinished();
                }

                if (diffView_v != null)
                {
                    if (diffView_v.SourceWorkbook != null)
                        firstWorkbook.Saved = true;

                    if (diffView_v.TargetWorkbook != null)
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
                AppHelpers.ShowInfoDialog(e.ToString());
            }
        }

        firstWorkbook = secondWorkbook = null;
        excelAppRef = null;
    }




    private Worksheet[] GetSelectedWorksheets(Workbook SSet, List<string> pWSStrArr)
    {
        List<Worksheet> lst = new List<Worksheet>();

        Sheets sheets = SSet.Worksheets;
        string WSName;

        foreach (Worksheet sheet in sheets)
        {
            WSName = sheet.Name;
            if (AppHelpers.ContainsIgnoreCase(pWSStrArr, WSName))
                lst.Add(sheet);
        }

        return AppHelpers.AreAllUnique(lst);
    }


    private void DisableEvents()
    {
        if (!eventsDisabled)
        {
            eventsDisabled = true;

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

            savedCalculation = excelAppRef.Calculation;
            savedScreenUpdating = excelAppRef.ScreenUpdating;
            savedAskToUpdateLinks = excelAppRef.AskToUpdateLinks;


            if (diffView_v.TurnOffAutoCalc)
            {
                excelAppRef.Calculation = XlCalculation.xlCalculationManual;
            }

            if (diffView_v.TurnOffScreenUpdating)
            {
                excelAppRef.ScreenUpdating = false;
            }

            if (diffView_v.TurnOffUpdateLinks)
            {
                excelAppRef.AskToUpdateLinks = false; // Preventing popup boxes
            }
        }
    }

    private void RestoreGlobalSettings()
    {
        if (diffView_v.TurnOffAutoCalc)
        {
            Retry(RestoreCalculation, true);
        }
        if (diffView_v.TurnOffScreenUpdating)
        {
            Retry(RestoreScreenUpdating, true);
        }
        if (diffView_v.TurnOffUpdateLinks)
        {
            Retry(RestoreAskToUpdateLinks, true);
        }
        if (diffView_v.TurnOffEvents)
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
                if (rethrow && counter == 4)
                    throw e;

                restored = false;
                if (counter < 4)
                    Thread.Sleep(10000);
            }
        } while (!restored && counter < 4);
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
                if (rethrow && counter == 4)
                    throw e;

                restored = false;
                if (counter < 4)
                    Thread.Sleep(10000);
            }
        } while (!restored && counter < 4);


        return returnStr;
    }


    private delegate void RetryAction();
    private delegate string WorkbookNameGetter(Workbook wb);
}

/*
 * Wraps a late-bound spreadsheet range object, held only as a plain object, behind the
 * ExcelInteropLayerInterfaces.Range interface so that no compile-time interop types are needed.
 * Every member forwards to the underlying object through Type.InvokeMember on the cached runtime
 * type. Object-valued results such as Application, Areas, Font, Interior or other ranges are
 * wrapped in this layer's own late-bound classes, and a null result stays null. Value reads, value
 * writes and Insert first ask the owning Application for its major version and choose a call shape
 * from it; the value calls fall back to Value2 when the versioned Value call fails.
 */
namespace CyraRen.LateBinding {
	using System;
	using System.Drawing;
	using System.Reflection;

	public class Range: ExcelInteropLayerInterfaces.Range, ExcelInteropLayerInterfaces.IExcelInteropLayerOptional {

		/// <summary>
		/// The COM object that all calls go to; GetUnderlyingObject hands it back out unchanged.
		/// </summary>
		private object range;
		/// <summary>
		/// Read once in the constructor so members need not call GetType again; InvokeMember on
		/// this type binds each member by name at run time.
		/// </summary>
		private Type rangeType;

		/// <summary>
		/// The argument must be non-null, because GetType is called on it at once; a null range
		/// throws here rather than on first use.
		/// </summary>
		public Range(object range) {
			this.range		= range;
			this.rangeType	= range.GetType();
		}

		public ExcelInteropLayerInterfaces.Application Application {
			get {

				// A new Application wrapper is built on every read, and get_Value, set_Value and
				// Insert each go through this getter, so they each cost an extra late-bound call
				// plus the version lookup.
				object retObj = rangeType.InvokeMember("Application", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Application(retObj);
				}
				return null;
			}
		}

		public ExcelInteropLayerInterfaces.Areas Areas {
			get {
				
				object retObj = rangeType.InvokeMember("Areas", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Areas(retObj);
				}
				return null;
			}
		}

		public int Column {
			get	{
				object colIndex	= rangeType.InvokeMember("Column", BindingFlags.GetProperty, null, range, null);
				// The unboxing cast assumes a boxed int comes back; null or another numeric type
				// would throw here, and the same holds for Count and Row.
				return (int)colIndex;
				
			}
		}

		public ExcelInteropLayerInterfaces.Range Columns {
			get {
				
				object retObj = rangeType.InvokeMember("Columns", BindingFlags.GetProperty, null, range, null);

				if (retObj != null) {
					return new Range(retObj);
				}
				return null;
			}
		}

		public string get_Address(object rowAbsolute, object columnAbsolute, ExcelInteropLayerInterfaces.XlReferenceStyle referenceStyle, object external, object relativeTo) {
			
			// Arguments are handed over positionally, so their order here fixes which parameter of
			// Address each one fills.
			object[] obj = new object[]{rowAbsolute, columnAbsolute, referenceStyle, external, relativeTo};
			string addr	= (string)rangeType.InvokeMember("Address", BindingFlags.GetProperty, null, range, obj);
			return addr;
		}

		public int ColumnWidth {
			set {
				// Write-only; the value is boxed into a one-element argument array.
				rangeType.InvokeMember("ColumnWidth", BindingFlags.SetProperty, null, range, new object[]{value});
			}
		}

		public int Count {
			get {
				object count = rangeType.InvokeMember("Count", BindingFlags.GetProperty, null, range, null);
				return (int)count;
			}
		}

		public ExcelInteropLayerInterfaces.Range CurrentArray {
			get {

				object retObj = rangeType.InvokeMember("CurrentArray", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Range(retObj);
				}
				return null;
			}
		}

		public ExcelInteropLayerInterfaces.Range EntireColumn {
			get {

				object retObj = rangeType.InvokeMember("EntireColumn", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Range(retObj);
				}
				return null;
			}
		}

		public ExcelInteropLayerInterfaces.Range EntireRow {
			get {

				object retObj = rangeType.InvokeMember("EntireRow", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Range(retObj);
				}
				return null;
			}
		}

		public ExcelInteropLayerInterfaces.Font Font {
			get {
				
				object retObj = rangeType.InvokeMember("Font", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Font(retObj);
				}

				return null;
			}
		}
	
		/// <summary>
		/// Declared to return object although it only ever yields a Range wrapper or null, so
		/// callers must cast to use the result as a range.
		/// </summary>
		public object get_Item(int row, int column) {

			object retObj = rangeType.InvokeMember("Item", BindingFlags.GetProperty, null, range, new object[]{row, column});

			if (retObj != null) {
				return new Range(retObj);
			}

			return null;
		}
	
		public object Formula {
			get {
				// This and the other formula getters return whatever the property yields,
				// unconverted, so callers must check its type themselves.
				object formula = rangeType.InvokeMember("Formula", BindingFlags.GetProperty, null, range, null);
				return formula;
			}
		}
	
		public object FormulaLocal {
			get {
				object formulaLocal	= rangeType.InvokeMember("FormulaLocal", BindingFlags.GetProperty, null, range, null);
				return formulaLocal;
			}
		}
	
		public object FormulaR1C1 {
			get {
				object formulaR1C1 = rangeType.InvokeMember("FormulaR1C1", BindingFlags.GetProperty, null, range, null);
				return formulaR1C1;
			}
		}
	
		public object FormulaR1C1Local {
			get {
				object formulaR1C1Local	= rangeType.InvokeMember("FormulaR1C1Local", BindingFlags.GetProperty, null, range, null);
				return formulaR1C1Local;
			}
		}
	
		/// <summary>
		/// Below EXCEL_2002_MAJOR_VERSION rangeValueDataType is ignored and Value2 is read.
		/// Otherwise Value is read with that argument, and if the target throws (seen as
		/// TargetInvocationException) the read quietly retries through Value2, so the caller cannot
		/// tell which path produced the result. Other exceptions propagate.
		/// </summary>
		public object get_Value(object rangeValueDataType) {
			ExcelInteropLayerInterfaces.Application application	= this.Application;
			int excelMajorVersion							= Utility.GetExcelMajorVersion(application);
		
			object val = null;
			if (excelMajorVersion < Constants.EXCEL_2002_MAJOR_VERSION) {
				val = this.Value2;
			} else {
				try {
					val = rangeType.InvokeMember("Value", BindingFlags.GetProperty, null, range, new object[]{rangeValueDataType});
				} catch (TargetInvocationException ) {
					val = this.Value2;
				}
			}
			return val;
		}
	
		/// <summary>
		/// Mirrors get_Value. In the argument array the data type comes before val because a
		/// SetProperty call takes the new value as the last element and any index arguments before
		/// it.
		/// </summary>
		public void set_Value(object rangeValueDataType, object val) {
			ExcelInteropLayerInterfaces.Application application = this.Application;
			int excelMajorVersion = Utility.GetExcelMajorVersion(application);
		
			if (excelMajorVersion < Constants.EXCEL_2002_MAJOR_VERSION) {
				this.Value2 = val;
			} else {
				try {
					rangeType.InvokeMember("Value", BindingFlags.SetProperty, null, range, new object[]{rangeValueDataType, val});
				} catch (TargetInvocationException ) {
					this.Value2 = val;
				}
			}
		}
		
		public object GetUnderlyingObject() {
			return range;
		}

		public object HasArray {
			get {
				object hasArray	= rangeType.InvokeMember("HasArray", BindingFlags.GetProperty, null, range, null);
				return hasArray;
			}
		}
	
		public object HasFormula {
			get {
				object hasFormula = rangeType.InvokeMember("HasFormula", BindingFlags.GetProperty, null, range, null);
				return hasFormula;
			}
		}

		public object HorizontalAlignment {
			set {
				rangeType.InvokeMember("HorizontalAlignment", BindingFlags.SetProperty, null, range, new object[]{value});
			}
		}

		public ExcelInteropLayerInterfaces.Hyperlinks Hyperlinks {
			get {
				// Every exception is swallowed here, not only TargetInvocationException, so a
				// failing Hyperlinks read yields null just as a missing collection does.
				object hyperlinks = null;
				try {
					hyperlinks = rangeType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, range, null);
				} catch {
					hyperlinks = null;
				}
				if (hyperlinks != null) {
					return new Hyperlinks(hyperlinks);
				}
				
				return null;
			}
		}
	
		public object NumberFormat {
			set {
				rangeType.InvokeMember("NumberFormat", BindingFlags.SetProperty, null, range, new object[] { value });
			}
		}

		public int Row {
			get {
				int rowIndex = (int)rangeType.InvokeMember("Row", BindingFlags.GetProperty, null, range, null);
				return rowIndex;
			}
		}
	
		public object RowHeight {
			set {
				rangeType.InvokeMember("RowHeight", BindingFlags.SetProperty, null, range, new object[] { value });
			}
		}
	
		public ExcelInteropLayerInterfaces.Range Rows {
			get {

				object retObj = rangeType.InvokeMember("Rows", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Range(retObj);
				}
				return null;
			}
		}
	
		public object Value2 {
			get {
				object val = rangeType.InvokeMember("Value2", BindingFlags.GetProperty, null, range, null);
				return val;
			}
			set {
				try {
					// PutDispProperty forces a plain COM property put, so an object value is
					// assigned as a value and not by reference.
					rangeType.InvokeMember("Value2", BindingFlags.PutDispProperty, null, range, new object[]{value});
				} catch (TargetInvocationException ) {
					// When the first write fails, the cell receives
					// Constants.ERROR_SETTING_RANGE_VALUE instead and no exception reaches the
					// caller; only a failure of this second write propagates.
					rangeType.InvokeMember("Value2", BindingFlags.PutDispProperty, null, range, new object[]{Constants.ERROR_SETTING_RANGE_VALUE});
				}
			}
		}
	
		public object VerticalAlignment {
			set {
				rangeType.InvokeMember("VerticalAlignment", BindingFlags.SetProperty, null, range, new object[]{value});
			}
		}

		public ExcelInteropLayerInterfaces.Range SpecialCells(ExcelInteropLayerInterfaces.XlCellType type, object val) {

			object retObj = null;
			try {
				retObj = rangeType.InvokeMember("SpecialCells", BindingFlags.InvokeMethod, null, range, new object[]{type, val});
			} catch (TargetInvocationException ex) {
				throw ex.GetBaseException();
			}

			if (retObj != null) {
				return new Range(retObj);
			}

			return null;
		}

		/// <summary>
		/// copyOrigin is dropped only when the major version equals EXCEL_2000_MAJOR_VERSION, where
		/// Insert gets shift alone; every other version receives both arguments. The raw return
		/// value is passed back unwrapped.
		/// </summary>
		public object Insert(object shift, object copyOrigin) {

			object retObj	= null;
			ExcelInteropLayerInterfaces.Application application	= this.Application;
			int excelMajorVersion							= Utility.GetExcelMajorVersion(application);
			try {
				if (excelMajorVersion == Constants.EXCEL_2000_MAJOR_VERSION) {
					retObj	= rangeType.InvokeMember("Insert", BindingFlags.InvokeMethod, null, range, new object[]{shift});
				} else {
					retObj	= rangeType.InvokeMember("Insert", BindingFlags.InvokeMethod, null, range, new object[]{shift, copyOrigin});
				}
			} catch (TargetInvocationException ex) {
				throw ex.GetBaseException();
			}

			return retObj;
		}

		public ExcelInteropLayerInterfaces.Interior Interior {
			get {
				
				object retObj = rangeType.InvokeMember("Interior", BindingFlags.GetProperty, null, range, null);
				if (retObj != null) {
					return new Interior(retObj);
				}

				return null;
			}
		}

		/// <summary>
		/// Read and write both pass the value through unconverted, as WrapText does below.
		/// </summary>
		public object Hidden {
			get {
				object hidden = rangeType.InvokeMember("Hidden", BindingFlags.GetProperty, null, range, null);
				return hidden;
			}
			set {
				rangeType.InvokeMember("Hidden", BindingFlags.SetProperty, null, range, new object[]{value});
			}
		}
	
		public ExcelInteropLayerInterfaces.Characters get_Characters(object start, object length) {

			// start and length are passed as the two arguments of the Characters property, and the
			// result is wrapped in this layer's Characters class.
			object retObj = rangeType.InvokeMember("Characters", BindingFlags.GetProperty, null, range, new object[]{start, length});
			if (retObj != null) {
				return new Characters(retObj);
			}
			return null;
		}
	
		public object WrapText {
			get {
				object wrapText = rangeType.InvokeMember("WrapText", BindingFlags.GetProperty, null, range, null);
				return wrapText;
			}
			set {
				rangeType.InvokeMember("WrapText", BindingFlags.SetProperty, null, range, new object[] { value });
			}
		}
	}
}

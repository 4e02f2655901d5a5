/*
 * Custom-table database in which profiles, materials and combinations are SortableBindingListCust
 * lists that can carry user-defined columns, and per-profile logic runs in a compiled script.
 * Column queries look first at properties declared on the row type and fall back to the table's
 * user-column descriptors. Column indices passed in count the declared properties first, so
 * methods subtract GetElemBasePropertyCount to reach a user slot. Script texts are kept in
 * m_Scripts, and GetScript(Available) joins them with generated Public field declarations into one
 * source. ScriptsCompile must compile that source before GetSketch, AutocompleteProf or Validate
 * can run. Each script call copies a profile's values into same-named script fields, calls one
 * script function, then reads back values, contour arrays or per-field error strings.
 */
namespace Bradeto
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Windows.Forms;
    using System.Collections.Specialized;
    using System.ComponentModel;

    internal class BradetoDbCust : BradetoDbBase
    {
        /// <summary>
        /// Bounds of the sketch area reported by GetSketchMaxRect; the constructor sets them to
        /// plus and minus 0.5, a unit square centered on the origin.
        /// </summary>
        public double fSketchXneg;

        public double fSketchXpos;

        public double fSketchYneg;

        public double fSketchYpos;

        /// <summary>
        /// Script texts indexed by (int)ScriptEnum; the list starts empty, so entries must exist
        /// before GetScript or SetScript index into it, and GetScript(Available) also reads slots 0
        /// to 3.
        /// </summary>
        protected List<string> m_Scripts;

        /// <summary>
        /// Compiles and runs the assembled script; its named fields carry profile values in and
        /// values or error strings back out.
        /// </summary>
        protected DotNetScripts m_ScriptEngine;

        public BradetoDbCust()
        {
            // Tracks whether every initialization step finished; if one throws, the finally block
            // disposes the base before the exception propagates.
            bool bCreated;
            bCreated = false;
            try
            {
                this.m_Scripts = new List<string>();
                this.m_ScriptEngine = new DotNetScripts();
                this.fSketchXneg = -0.5;
                this.fSketchXpos = 0.5;
                this.fSketchYneg = -0.5;
                this.fSketchYpos = 0.5;
                this.m_eKind = BradetoKindEnum.Constructor;
                bCreated = true;
            }
            finally
            {
                if (!bCreated)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Looks first for a property declared on the row type and reads its View attribute;
        /// otherwise builds one from the user column's order, name and description. Col must name
        /// one or the other, because GetPropertyData returns null for an unknown name and the
        /// .m_Data access then throws.
        /// </summary>
        public override ViewAttribute GetViewAttributes(TableEnum eT, string Col)
        {
            PropertyInfo prop;
            prop = GetRowType(eT).GetProperty(Col);
            ViewAttribute vatr;
            if (prop != null)
            {
                vatr = ViewAttribute.Find(prop.GetCustomAttributes(false));
            }
            else
            {
                PropertyData reO;
                reO = ((ITableCust)GetTable(eT)).GetPropertyData(Col).m_Data;
                vatr = new ViewAttribute(reO.iOrd, reO.Name, reO.Descr);
            }
            GC.KeepAlive(this);
            return vatr;
        }

        /// <summary>
        /// Uses the same two-way lookup as GetViewAttributes; for a user column the units come from
        /// XData and are null when XData holds something other than a UnitsAttribute.
        /// </summary>
        public override UnitsAttribute GetUnitsAttribute(TableEnum eT, string Col)
        {
            PropertyInfo PropInfo;
            UnitsAttribute result;
            PropInfo = GetRowType(eT).GetProperty(Col);
            if (PropInfo != null)
            {
                result = UnitsAttribute.Find(PropInfo.GetCustomAttributes(false));
            }
            else
            {
                result = ((ITableCust)GetTable(eT)).GetPropertyData(Col).m_Data.XData as UnitsAttribute;
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Declared properties report their CLR type, and user columns map their ColumnEnum through
        /// GetValueType to string, int or double. GetScript uses the Name of the result, for
        /// example Double, in script declarations.
        /// </summary>
        public override System.Type GetColumnType(TableEnum eT, string Col)
        {
            PropertyInfo pi;
            System.Type ct;
            pi = GetRowType(eT).GetProperty(Col);
            if (pi != null)
            {
                ct = pi.PropertyType;
            }
            else
            {
                ct = ((ITableCust)GetTable(eT)).GetPropertyData(Col).GetValueType();
            }
            GC.KeepAlive(this);
            return ct;
        }

        /// <summary>
        /// Reports false, matching SetNewSteelPropCount below, which always throws.
        /// </summary>
        public override bool AllowChangeMatPropCnt()
        {
            return false;
        }

        public override Image GetPicture(TableEnum eT)
        {
            return m_Img[(int)eT];
        }

        /// <summary>
        /// Loads a 16x16 icon resource through an instance handle read from the MFC module state,
        /// wraps it as a Bitmap and destroys the icon handle before returning.
        /// </summary>
        public override unsafe Image CreateDefIcon()
        {
            HICON__* hIcon;
            IntPtr hiconPtr;
            Image result0;
            hIcon = (((HICON__*)Module1.LoadImageW(((HINSTANCE__*)(*((int*)Module1.AfxGetModuleState() + 3))), 131u, 1u, 16, 16, 0u)));
            hiconPtr = (IntPtr)hIcon;
            result0 = (Bitmap)Bitmap.FromHicon(hiconPtr);
            Module1.DestroyIcon(hIcon);
            GC.KeepAlive(this);
            return result0;
        }

        /// <summary>
        /// Returns null when the scripts are not compiled or when anything fails, including a Prof
        /// that is not a BradetoProfileCust, because exceptions are swallowed here. Otherwise the
        /// profile's values go into the script, the contour function runs and its contours are read
        /// back.
        /// </summary>
        public override List<List<BradetoPoint>> GetSketch(object Prof)
        {
            List<List<BradetoPoint>> sketch = null;
            try
            {
                if (m_ScriptEngine.IsCompiled())
                {
                    BradetoProfileCust prof;
                    prof = ((BradetoProfileCust)Prof);
                    ScriptSetVars(prof);
                    ScriptRun(ScriptEnum.Constructor);
                    sketch = ScriptReadContour();
                }
            }
            catch (Exception)
            { }
            return sketch;
        }

        /// <summary>
        /// Writes the four sketch bounds through caller-supplied pointers, which must all point to
        /// writable doubles.
        /// </summary>
        public override unsafe void GetSketchMaxRect(double* pXneg, double* pYneg, double* pXpos, double* pYpos)
        {
            *(double*)pXneg = this.fSketchXneg;
            *(double*)pYneg = this.fSketchYneg;
            *(double*)pXpos = this.fSketchXpos;
            *(double*)pYpos = this.fSketchYpos;
        }

        /// <summary>
        /// Requires compiled scripts. Copies row iRow into the script, runs the CheckScript
        /// function, then writes every script field back into the same row, so the script can fill
        /// or overwrite any column.
        /// </summary>
        public override void AutocompleteProf(int iRow)
        {
            BradetoProfileCust prof;
            if (!m_ScriptEngine.IsCompiled())
                throw new Exception(Module1.Str(214));

            prof = ((SortableBindingListCust<BradetoProfileCust>)m_Profs)[iRow];
            ScriptSetVars(prof);
            ScriptRun(ScriptEnum.CheckScript);
            ScriptGetVars(prof);
        }

        public override void SetNewSteelPropCount(int iNewCnt)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Combinations cannot be toggled in this table kind, and AllowComb throws to match.
        /// </summary>
        public override bool CanCombBeAllowed()
        {
            return false;
        }

        public override void AllowComb(int iRow, bool bAllow)
        {
            throw new InvalidOperationException();
        }

        public override bool SupportConstructorMode()
        {
            return true;
        }

        /// <summary>
        /// iOrder is the column's overall position, counting the row type's declared properties
        /// first, and the user slot is iOrder minus that count: with 5 declared properties, iOrder
        /// 7 gives slot 2. Failures such as a duplicate name or an out-of-range slot are shown in a
        /// message box rather than thrown.
        /// </summary>
        public override void InsertColumn(TableEnum eT, string Title, string Descr, ColumnEnum eType, int iOrder, UnitsAttribute Atrs)
        {
            ITableCust Table;
            int Ind;
            string Caption;
            try
            {
                Table = (ITableCust)GetTable(eT);
                Ind = iOrder - Table.GetElemBasePropertyCount();
                PropertyData Dat;
                Dat = new PropertyData(Title, Descr, eType, Ind, iOrder, Atrs);
                Table.InsertProperty(Dat);
            }
            catch (Exception ex)
            {
                Caption = Module1.Str(57344);
                MessageBox.Show(ex.Message, Caption);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only user columns, at or past the declared-property count, are editable: with 5 declared
        /// properties, order 4 gives false and order 5 gives true.
        /// </summary>
        public override bool CanEditCol(TableEnum eT, int iOrder)
        {
            bool result;
            ITableCust tbl;
            tbl = (ITableCust)GetTable(eT);
            if (iOrder >= tbl.GetElemBasePropertyCount())
                result = true;
            else
                result = false;

            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// iCol is an overall column index that GetPropertyData(int) converts to a user slot. The
        /// ColumnEnum value is written as an int through eCol, and Units is null when XData holds
        /// no UnitsAttribute.
        /// </summary>
        public override unsafe void GetColumnData(TableEnum eT, int iCol, ref string Title, ref string Descr, ColumnEnum* eCol, ref UnitsAttribute Units)
        {
            PropertyData Dat;
            Dat = ((ITableCust)GetTable(eT)).GetPropertyData(iCol).m_Data;
            Title = Dat.Name;
            Descr = Dat.Descr;
            *((int*)eCol) = ((int)Dat.eType);
            Units = Dat.XData as UnitsAttribute;
            GC.KeepAlive(this);
        }

        public override void SetColumnData(TableEnum eT, int iCol, string Title, string Descr, ColumnEnum eCol, UnitsAttribute Units)
        {
            ITableCust Tbl;
            PropertyData Dat;
            Tbl = ((ITableCust)GetTable(eT));
            // Works on a copy of the stored data; the copy keeps iInd, which SetPropertyData uses
            // to pick the slot to replace.
            Dat = new PropertyData(Tbl.GetPropertyData(iCol).m_Data);
            Dat.Name = Title;
            Dat.Descr = Descr;
            Dat.eType = eCol;
            Dat.XData = Units;
            Tbl.SetPropertyData(Dat);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Converts the overall column index to a user slot before deleting: with 5 declared
        /// properties, iCol 6 removes slot 1 and the later slots shift down.
        /// </summary>
        public override void DeleteColumn(TableEnum eT, int iCol)
        {
            ITableCust tbl;
            int iDataC;
            tbl = (ITableCust)GetTable(eT);
            iDataC = iCol - tbl.GetElemBasePropertyCount();
            tbl.DeleteProperty(iDataC);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// For any kind but Available, returns the stored text. For Available, the stored template
        /// has its placeholders replaced by one Public declaration per profile column, one String
        /// _Error declaration per column, and the texts in slots 0 to 3.
        /// </summary>
        public override string GetScript(ScriptEnum eScr)
        {
            string text2;
            text2 = ((List<string>)m_Scripts)[(int)eScr];
            if (eScr == ScriptEnum.Available)
            {
                StringCollection propColNames;
                StringEnumerator en;
                StringBuilder cols, errs;
                string cprop, cTypeName;
                StringBuilder cols2, errs2;
                cols2 = new StringBuilder();
                errs2 = new StringBuilder();
                // GetNames lists declared properties first and user columns after them, so the
                // declarations follow that order.
                propColNames = GetProfs().GetNames();
                en = propColNames.GetEnumerator();
                {
                    while (en.MoveNext())
                    {
                        string propName;
                        propName = en.Current;
                        cprop = GetColumnType(TableEnum.Profiles, propName).Name;
                        string cErr;
                        // A double column Width, for example, adds the line Public Width As Double
                        // here and Public Width_Error As String below.
                        cols2.Append(CreateScriptVar(propName, cprop));
                        cErr = propName;
                        cErr = cErr + "_Error";
                        cTypeName = "String";
                        errs2.Append(CreateScriptVar(cErr, cTypeName));
                    }
                }

                cols = cols2;
                errs = errs2;
                // A marker must match exactly, including the surrounding single quotes; a template
                // without a given marker gets no text inserted for it.
                text2 = text2.Replace(("'" + "<<" + "COLUMN_NAMES" + ">>" + "'"), cols.ToString());
                text2 = text2.Replace(("'" + "<<" + "COLUMN_NAME_ERRORS" + ">>" + "'"), errs.ToString());
                text2 = text2.Replace(("'" + "<<" + "CHECK_SCRIPT" + ">>" + "'"), m_Scripts[0]);
                text2 = text2.Replace(("'" + "<<" + "AUTOFILL_SCRIPT" + ">>" + "'"), m_Scripts[1]);
                text2 = text2.Replace(("'" + "<<" + "CONTOURS_SCRIPT" + ">>" + "'"), m_Scripts[2]);
                text2 = text2.Replace(("'" + "<<" + "USER_SCRIPTS" + ">>" + "'"), m_Scripts[3]);
            }
            GC.KeepAlive(this);
            return text2;
        }

        /// <summary>
        /// Available is the assembled source and is never stored, so setting it is ignored.
        /// </summary>
        public override void SetScript(ScriptEnum eScr, string Scr)
        {
            if (eScr != ScriptEnum.Available)
            {
                m_Scripts[(int)eScr] = Scr;
            }
        }

        /// <summary>
        /// Compiles the assembled source. An instance of class BradetoScripts is created only when
        /// CompileErrors comes back null or empty, so later script calls depend on an error-free
        /// compile.
        /// </summary>
        public override void ScriptsCompile(ref string CompileErrors)
        {
            string error;
            string source;
            source = GetScript(ScriptEnum.Available);
            CompileErrors = (string)m_ScriptEngine.Compile(source);
            error = CompileErrors;
            if ((error == null || error.Length == 0))
            {
                m_ScriptEngine.CreateInstance("BradetoScripts");
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only the profile table can be validated, and only after compiling. The row's values and
        /// empty error strings are pushed to the script, the validation function runs, and each
        /// non-empty _Error field becomes an Error in Errs.
        /// </summary>
        public override void Validate(TableEnum eT, int iRow, List<BradetoDbBase.Error> Errs)
        {
            BradetoProfileCust prof;
            if (eT != TableEnum.Profiles)
                throw new Exception(Module1.Str(216));

            if (!m_ScriptEngine.IsCompiled())
                throw new Exception(Module1.Str(213));

            prof = ((SortableBindingListCust<BradetoProfileCust>)m_Profs)[iRow];
            ScriptSetVars(prof);
            ScriptRun(ScriptEnum.Validation);
            ScriptGetErrs(prof, Errs);
        }

        public override void ValidationOptionsDlg()
        {
        }

        /// <summary>
        /// Writes the image array after the base state; LoadState reads in the same order, so the
        /// two methods must change together.
        /// </summary>
        public override void SaveState(Stream Stm, BinaryFormatter Fmt, BinaryWriter Wri)
        {
            base.SaveState(Stm, Fmt, Wri);
            Fmt.Serialize(Stm, m_Img);
            GC.KeepAlive(this);
        }

        public override void LoadState(Stream Stm, BinaryFormatter Fmt, BinaryReader Rdr)
        {
            // Reads the base state first, then re-links each table's rows to their list's column
            // descriptors, and reads the image array last to match SaveState.
            base.LoadState(Stm, Fmt, Rdr);
            ((SortableBindingListCust<BradetoProfileCust>)m_Profs).RestoreDescriptions();
            ((SortableBindingListCust<BradetoMaterialCust>)m_Mats).RestoreDescriptions();
            ((SortableBindingListCust<BradetoCombinationCust>)m_Combs).RestoreDescriptions();
            object val;
            val = Fmt.Deserialize(Stm);
            m_Img = (Image[])val;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// For each profile property, sets the script field of that name to the row's value and
        /// resets its _Error field to an empty string. An exception is shown in a message box and
        /// not rethrown, so a failure part-way leaves the earlier fields set.
        /// </summary>
        protected void ScriptSetVars(BradetoProfileCust Prof)
        {
            IEnumerator allpi;
            IDisposable disp;
            string colname;
            PropertyDescriptor pdesc;
            try
            {
                allpi = Prof.GetProperties().GetEnumerator();
                try
                {
                    while (allpi.MoveNext())
                    {
                        pdesc = ((PropertyDescriptor)(allpi.Current));
                        colname = pdesc.Name;
                        string errname;
                        object val = pdesc.GetValue(Prof);
                        m_ScriptEngine.SetFieldValue(colname, val);
                        string emptyError = "";
                        errname = colname;
                        errname = errname + "_Error";
                        m_ScriptEngine.SetFieldValue(errname, emptyError);
                    }
                }
                finally
                {
                    if (allpi != null)
                    {
                        disp = (allpi as IDisposable);
                        if (disp != null)
                        {
                            disp.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Module1.Str(57344));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Maps the script kind to one function name; kinds other than Validation, CheckScript and
        /// Constructor call nothing.
        /// </summary>
        protected void ScriptRun(ScriptEnum eScript)
        {
            if (eScript == ScriptEnum.Validation)
                m_ScriptEngine.CallFunction("VAL1DATE", null);
            else
            {
                if (eScript == ScriptEnum.CheckScript)
                    m_ScriptEngine.CallFunction("AUT0F1LL", null);
                else
                {
                    if (eScript == ScriptEnum.Constructor)
                        m_ScriptEngine.CallFunction("C0NT0URS", null);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Reverse of ScriptSetVars: reads each same-named script field and assigns it to the
        /// profile property. An exception is shown in a message box and leaves the remaining
        /// properties unchanged.
        /// </summary>
        protected void ScriptGetVars(BradetoProfileCust Prof)
        {
            IEnumerator allpi;
            IDisposable disp;
            PropertyDescriptor pdesc;
            try
            {
                allpi = Prof.GetProperties().GetEnumerator();
                try
                {
                    while (allpi.MoveNext())
                    {
                        pdesc = ((PropertyDescriptor)(allpi.Current));
                        object val;
                        string name;
                        name = pdesc.Name;
                        val = m_ScriptEngine.GetFieldValue(name);
                        pdesc.SetValue(Prof, val);
                    }
                }
                finally
                {
                    if (allpi != null)
                    {
                        disp = (allpi as IDisposable);
                        if (disp != null)
                        {
                            disp.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Module1.Str(57344));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Asks the script for contour 0, then 1, 2 and so on, until it returns null. Each result
        /// is a double array read as (x, y, angle) triples, and each triple becomes a point with B
        /// = tan(angle / 2).
        /// </summary>
        protected List<List<BradetoPoint>> ScriptReadContour()
        {
            List<List<BradetoPoint>> sketch;
            List<BradetoPoint> contour;
            object[] ContourArgs;
            int iPt, iContour;
            int nLeft;
            object val;
            sketch = new List<List<BradetoPoint>>();
            iContour = 0;
            ContourArgs = new object[1] { 0 };
            val = m_ScriptEngine.CallFunction("GETCONT0UR", ContourArgs);
            if (val != null)
            {
                do
                {
                    double[] xptn;
                    int nPts;
                    xptn = (double[])val;
                    contour = new List<BradetoPoint>();
                    // Integer division drops a trailing partial triple, so 7 values give 2 points
                    // and the last value is ignored; an empty array still adds an empty contour.
                    nPts = xptn.Length / 3;
                    nLeft = nPts;
                    if (0 < nLeft)
                    {
                        // iPt indexes the angle of the current triple, with x two places and y one
                        // place before it.
                        iPt = 2;
                        do
                        {
                            BradetoPoint point;
                            double x, y, b;
                            double angle;
                            x = xptn[iPt - 2];
                            y = xptn[iPt - 1];
                            angle = xptn[iPt];
                            // Angle 0 gives B 0; angle pi/2 gives B = tan(pi/4) = 1.
                            b = Math.Tan(angle * 0.5);
                            point = default(BradetoPoint);
                            point.x = x;
                            point.y = y;
                            point.B = b;
                            contour.Add(point);
                            iPt = iPt + 3;
                            nLeft = nLeft - 1;
                        }
                        while (nLeft > 0);
                    }

                    sketch.Add(contour);
                    iContour = iContour + 1;
                    ContourArgs[0] = iContour;
                    val = m_ScriptEngine.CallFunction("GETCONT0UR", ContourArgs);
                }
                while (val != null);
            }

            GC.KeepAlive(this);
            return sketch;
        }

        /// <summary>
        /// Returns one VB-style declaration line: ("Width", "Double") gives Public Width As Double
        /// followed by CRLF.
        /// </summary>
        protected string CreateScriptVar(string VarName, string VarType)
        {
            string prefix, s1, s2;
            prefix = "Public " + VarName;
            s1 = " As ";
            s2 = "\r\n";
            string r = ((prefix + s1) + VarType) + s2;
            GC.KeepAlive(this);
            return r;
        }

        /// <summary>
        /// Collects the _Error fields; a null field or empty text adds nothing. Unlike
        /// ScriptSetVars, exceptions here propagate to the caller.
        /// </summary>
        protected void ScriptGetErrs(BradetoProfileCust Prof, List<BradetoDbBase.Error> Errs)
        {
            IEnumerator details;
            details = ((IEnumerable)Prof.GetProperties()).GetEnumerator();
            IDisposable disp;
            try
            {
                while (details.MoveNext())
                {
                    string cname;
                    cname = ((PropertyDescriptor)details.Current).Name;
                    string errName;
                    object val;

                    errName = cname + "_Error";
                    val = m_ScriptEngine.GetFieldValue(errName);
                    if (val != null)
                    {
                        BradetoDbBase.Error rerr;
                        rerr = default(BradetoDbBase.Error);
                        rerr.Field = cname;
                        string errText = val.ToString();
                        rerr.Text = errText;
                        if (errText.Length != 0)
                            Errs.Add(rerr);
                    }
                }
            }
            finally
            {
                disp = (details as IDisposable);
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Typed views of the three tables; each cast requires the list to have been created by the
        /// matching CreateNew...Container method.
        /// </summary>
        protected SortableBindingListCust<BradetoProfileCust> GetProfs()
        {
            SortableBindingListCust<BradetoProfileCust> result0;
            result0 = ((SortableBindingListCust<BradetoProfileCust>)(ITableCust)m_Profs);
            return result0;
        }

        protected SortableBindingListCust<BradetoMaterialCust> GetMats()
        {
            SortableBindingListCust<BradetoMaterialCust> result0;
            result0 = ((SortableBindingListCust<BradetoMaterialCust>)(ITableCust)m_Mats);
            return result0;
        }

        protected SortableBindingListCust<BradetoCombinationCust> GetCombs()
        {
            SortableBindingListCust<BradetoCombinationCust> result0;
            result0 = ((SortableBindingListCust<BradetoCombinationCust>)(ITableCust)m_Combs);
            return result0;
        }

        /// <summary>
        /// Starts the profile table with one new row; the list receives the shared bAllowEdit flag
        /// by reference.
        /// </summary>
        protected override void CreateNewProfContainer()
        {
            SortableBindingListCust<BradetoProfileCust> lst;
            lst = new SortableBindingListCust<BradetoProfileCust>(this.bAllowEdit.Ref);
            lst.Add(lst.NewElem());
            this.m_Profs = (ITableCust)lst;
        }

        protected override void CreateNewMatContainer()
        {
            SortableBindingListCust<BradetoMaterialCust> lst;
            lst = new SortableBindingListCust<BradetoMaterialCust>(this.bAllowEdit.Ref);
            lst.Add(lst.NewElem());
            this.m_Mats = (ITableCust)lst;
        }

        /// <summary>
        /// Builds every profile-material pair in profile-major order, so 2 profiles and 3 materials
        /// give 6 rows: P1M1, P1M2, P1M3, P2M1 and so on. The profile and material containers must
        /// exist first.
        /// </summary>
        protected override void CreateNewCombContainer()
        {
            SortableBindingListCust<BradetoCombinationCust> res;
            IEnumerator<BradetoProfileCust> profEnum;
            IEnumerator<BradetoMaterialCust> matEnum;
            BradetoCombinationCust comb;
            res = new SortableBindingListCust<BradetoCombinationCust>(this.bAllowEdit.Ref);
            profEnum = ((SortableBindingListCust<BradetoProfileCust>)(ITableCust)m_Profs).GetEnumerator();
            try
            {
                while (profEnum.MoveNext())
                {
                    BradetoMaterialCust mat;

                    BradetoProfileCust prof;
                    prof = profEnum.Current;
                    matEnum = ((SortableBindingListCust<BradetoMaterialCust>)(ITableCust)m_Mats).GetEnumerator();
                    try
                    {
                        while (matEnum.MoveNext())
                        {
                            mat = matEnum.Current;
                            comb = res.NewElem();
                            ((BradetoCombinationBase)comb).m_Prof = prof;
                            ((BradetoCombinationBase)comb).m_Mat = mat;
                            res.Add(comb);
                        }
                    }
                    finally
                    {
                        if (matEnum != null)
                        {
                            matEnum.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (profEnum != null)
                {
                    profEnum.Dispose();
                }
            }

            m_Combs = (ITableCust)(object)res;
        }

        /// <summary>
        /// Creates a combination row for profile iProf and material iMat without adding it to the
        /// table.
        /// </summary>
        protected override object CreateCombObj(int iProf, int iMat)
        {
            object comb;
            comb = ((SortableBindingListCust<BradetoCombinationCust>)(ITableCust)m_Combs).NewElem();
            ((BradetoCombinationBase)comb).m_Prof = ((SortableBindingListCust<BradetoProfileCust>)(ITableCust)m_Profs)[iProf];
            ((BradetoCombinationBase)comb).m_Mat = ((SortableBindingListCust<BradetoMaterialCust>)(ITableCust)m_Mats)[iMat];
            GC.KeepAlive(this);
            return comb;
        }

        /// <summary>
        /// These three methods give the base class the row type of each table, matching the element
        /// types of the lists created above.
        /// </summary>
        protected override System.Type GetProfType()
        {
            System.Type result;
            result = typeof(BradetoProfileCust);
            GC.KeepAlive(this);
            return result;
        }

        protected override System.Type GetMatType()
        {
            System.Type result;
            result = typeof(BradetoMaterialCust);
            GC.KeepAlive(this);
            return result;
        }

        protected override System.Type GetCombType()
        {
            System.Type result;
            result = typeof(BradetoCombinationCust);
            GC.KeepAlive(this);
            return result;
        }
    }

}

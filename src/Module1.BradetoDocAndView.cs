/*
 * Native structs here hold managed objects through a GCHandle kept in their first pointer-sized
 * field. Construct functions allocate that handle with no target, Set and Get replace or read the
 * target, and Destroy frees the handle and nulls the field. The document factory builds a 228-byte
 * object whose database slot sits at offset 216. The view factory builds a 288-byte object. Its
 * OnInitialUpdate stores a grid handler in the slot at offset 280 and links it to the document's
 * database, and OnUpdate later routes update hints to that handler. Around these sit BSTR
 * assignment helpers, SAFEARRAY cleanup driven by two flag bytes, and raw vector, tree-node and
 * _bstr_t helpers that work at fixed byte offsets.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Frees the held string and stores a fresh SysAllocString copy of pSrc. A null pSrc leaves the
    /// field null, and a pSrc equal to the held pointer changes nothing.
    /// </summary>
    internal static ATL.CComBSTR* CComBSTR_Assign(ATL.CComBSTR* self, char* pSrc)
    {
        char* current = *(char**)self;
        // Without this check, assigning a CComBSTR's own buffer to itself would free pSrc before
        // it is copied.
        if (pSrc != current)
        {
            SysFreeString(current);
            if (pSrc != null)
            {
                char* copy = SysAllocString(pSrc);
                *(char**)self = copy;
                if (copy != null)
                    return self;
                // The copy failed while the source was not null, so this is out of memory. If
                // AtlThrow returns, the field is set to null on the next line.
                AtlThrow(unchecked((int)0x8007000E));
            }
            *(char**)self = null;
        }
        return self;
    }

    /// <summary>
    /// Unlike the wide overload, this one frees the old string first with no self-check, then
    /// converts pSrc with A2WBSTR, passing -1 as the length.
    /// </summary>
    internal static ATL.CComBSTR* CComBSTR_Assign(ATL.CComBSTR* self, sbyte* pSrc)
    {
        SysFreeString(*(char**)self);
        char* converted = A2WBSTR(pSrc, -1);
        *(char**)self = converted;
        // A null result throws only when pSrc was not null, so assigning a null source leaves the
        // field null without an error.
        if (converted == null && pSrc != null)
            AtlThrow(unchecked((int)0x8007000E));

        return self;
    }

    /// <summary>
    /// string.CompareTo uses the current culture, so the order this produces can change with the
    /// thread's culture settings.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool String_Less(string _Left, string _Right)
    { return _Left.CompareTo(_Right) < 0; }

    /// <summary>
    /// Each of these three forwards to the matching cleanup routine below: fbr, fbt and fbv.
    /// </summary>
    internal static void fbc(oa* self) { fbr(self); }
    internal static void fbd(ob* self) { fbt(self); }
    internal static void fbe(oc* self) { fbv(self); }

    /// <summary>
    /// Only releases the data lock and keeps the array. When the byte at offset 5 is set, it
    /// unlocks the array at offset 0 and clears the byte, so a second call does nothing. It returns
    /// the address of the array pointer field.
    /// </summary>
    internal static tagSAFEARRAY** fbg(oc* self)
    {
        if (*((byte*)self + 5) != 0)
        {
            SafeArrayUnaccessData(*(tagSAFEARRAY**)self);
            *((sbyte*)self + 5) = 0;
        }
        return (tagSAFEARRAY**)self;
    }

    internal static void fbh(od* self) { fbx(self); }
    internal static void fbi(of* self) { fbz(self); }

    /// <summary>
    /// The field must hold a handle allocated earlier, because converting a zero IntPtr to a
    /// GCHandle throws InvalidOperationException.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static og* BradetoDbStdRoot_Set(og* self, Bradeto.BradetoDbStdBase t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Target = t;
        return self;
    }

    /// <summary>
    /// The byte at offset 5 marks locked data and is handled first, because a locked SAFEARRAY
    /// cannot have its data destroyed. The byte at offset 4 then requests destruction of the data
    /// and the descriptor, in that order. The pointer at offset 0 is not cleared afterward.
    /// </summary>
    internal static void fbr(oa* self)
    {
        if (*((byte*)self + 5) != 0)
        {
            tagSAFEARRAY* locked = *(tagSAFEARRAY**)self;
            if (locked != null)
                SafeArrayUnaccessData(locked);
            *((sbyte*)self + 5) = 0;
        }

        if (*((byte*)self + 4) != 0)
        {
            tagSAFEARRAY* array = *(tagSAFEARRAY**)self;
            if (array != null)
            {
                SafeArrayDestroyData(array);
                SafeArrayDestroyDescriptor(*(tagSAFEARRAY**)self);
            }
        }
    }

    /// <summary>
    /// Same unlock-then-destroy steps as fbr, applied to its own type.
    /// </summary>
    internal static void fbt(ob* self)
    {
        if (*((byte*)self + 5) != 0)
        {
            tagSAFEARRAY* locked = *(tagSAFEARRAY**)self;
            if (locked != null)
                SafeArrayUnaccessData(locked);
            *((sbyte*)self + 5) = 0;
        }

        if (*((byte*)self + 4) != 0)
        {
            tagSAFEARRAY* array = *(tagSAFEARRAY**)self;
            if (array != null)
            {
                SafeArrayDestroyData(array);
                SafeArrayDestroyDescriptor(*(tagSAFEARRAY**)self);
            }
        }
    }

    /// <summary>
    /// Same unlock step as fbr, but a set offset-4 byte leads to SafeArrayDestroy, which frees the
    /// data and the descriptor in one call.
    /// </summary>
    internal static void fbv(oc* self)
    {
        if (*((byte*)self + 5) != 0)
        {
            tagSAFEARRAY* locked = *(tagSAFEARRAY**)self;
            if (locked != null)
                SafeArrayUnaccessData(locked);
            *((sbyte*)self + 5) = 0;
        }

        if (*((byte*)self + 4) != 0)
        {
            tagSAFEARRAY* array = *(tagSAFEARRAY**)self;
            if (array != null)
                SafeArrayDestroy(array);
        }
    }

    /// <summary>
    /// Same steps as fbv.
    /// </summary>
    internal static void fbx(od* self)
    {
        if (*((byte*)self + 5) != 0)
        {
            tagSAFEARRAY* locked = *(tagSAFEARRAY**)self;
            if (locked != null)
                SafeArrayUnaccessData(locked);
            *((sbyte*)self + 5) = 0;
        }

        if (*((byte*)self + 4) != 0)
        {
            tagSAFEARRAY* array = *(tagSAFEARRAY**)self;
            if (array != null)
                SafeArrayDestroy(array);
        }
    }

    /// <summary>
    /// Same steps as fbv.
    /// </summary>
    internal static void fbz(of* self)
    {
        if (*((byte*)self + 5) != 0)
        {
            tagSAFEARRAY* locked = *(tagSAFEARRAY**)self;
            if (locked != null)
                SafeArrayUnaccessData(locked);
            *((sbyte*)self + 5) = 0;
        }

        if (*((byte*)self + 4) != 0)
        {
            tagSAFEARRAY* array = *(tagSAFEARRAY**)self;
            if (array != null)
                SafeArrayDestroy(array);
        }
    }

    /// <summary>
    /// The string is freed but the field keeps its old pointer, so the object must not be used
    /// after this call.
    /// </summary>
    internal static void CComBSTR_Destroy(ATL.CComBSTR* self) { SysFreeString(*(char**)self); }

    /// <summary>
    /// A null source gives a null field without allocating. If copying a non-null source fails,
    /// null is stored before AtlThrow is called.
    /// </summary>
    internal static ATL.CComBSTR* CComBSTR_Construct(ATL.CComBSTR* self, char* pSrc)
    {
        if (pSrc == null)
            *(char**)self = null;
        else
        {
            char* copy = SysAllocString(pSrc);
            *(char**)self = copy;
            if (copy == null)
                AtlThrow(unchecked((int)0x8007000E));
        }
        return self;
    }

    /// <summary>
    /// Factory for CBradetoDoc (228 bytes). If the constructor throws, the finally block frees the raw
    /// memory through the unwind deleter so it does not leak. A null allocation returns null and
    /// does not throw.
    /// </summary>
    internal static CObject* CBradetoDoc_CreateObject()
    {
        CBradetoDoc* memory = (CBradetoDoc*)@new(228u);
        bool constructed = false;
        CBradetoDoc* document;
        try
        {
            if (memory != null)
            {
                // fcm receives the raw 228-byte block and returns the constructed document.
                document = fcm(memory);
                constructed = true;
            }
            else
            {
                document = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&dsk), (void*)memory);
            }
        }
        return (CObject*)document;
    }

    internal static CRuntimeClass* CBradetoDoc_GetBaseClass() { return ghk(); }

    internal static AFX_MSGMAP* CBradetoDoc_GetMessageMap(CBradetoDoc* self) { return fcl(); }

    /// <summary>
    /// The flag at offset 224 changes only when the database in the slot at 216 reports
    /// SupportConstructorMode. Editing is switched on whenever bNewMode is true, even without that
    /// support. Example: with support false, bNewMode true and the old flag set, the flag stays
    /// set, bAllowEdit becomes true and the message is still posted.
    /// </summary>
    internal static void CBradetoDoc_SetConstructorMode(CBradetoDoc* self, [MarshalAs(UnmanagedType.U1)] bool bNewMode)
    {
        cd* database = (cd*)((byte*)self + 216);
        if (BradetoDbRoot_Get(database).SupportConstructorMode())
            *(bool*)((byte*)self + 224) = bNewMode;
        if (bNewMode && !BradetoDbRoot_Get(database).bAllowEdit.op_Implicit())
            BradetoDbRoot_Get(database).bAllowEdit.op_Assign(true);
        // The message is posted whenever the stored flag is set, whether it was set just now or
        // earlier. It goes to the handle at offset 32 of the main window.
        if (*((byte*)self + 224) != 0)
            PostMessageW(*(HWND__**)((byte*)AfxGetMainWnd() + 32), 1064u, 0u, 0);
    }

    internal static void fdh(CBradetoDoc* self, CCmdUI* pCmdUI) {}
    internal static void fdi(CBradetoDoc* self, CCmdUI* pCmdUI) {}

    /// <summary>
    /// While the handle has no target this returns null. A target of another type throws
    /// InvalidCastException at the cast.
    /// </summary>
    [SecuritySafeCritical]
    internal static Bradeto.UndoManager fdl(jo* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        return (Bradeto.UndoManager)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static jo* UndoManagerRoot_Set(jo* self, Bradeto.UndoManager t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Target = t;
        return self;
    }

    /// <summary>
    /// The handle is freed and the field nulled, so any later Get, Set or Destroy on this field
    /// fails when the zero value is converted back to a GCHandle. Destroy must come last and run
    /// once.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void UndoManagerRoot_Destroy(jo* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Free();
        *(void**)self = null;
    }

    /// <summary>
    /// GCHandle.Alloc with no type gives a normal handle with a null target, so Set can fill it
    /// later without reallocating. It stays allocated until the matching Destroy runs.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static jo* UndoManagerRoot_Construct(jo* self)
    {
        IntPtr hHandle = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = hHandle.ToPointer();
        return self;
    }

    /// <summary>
    /// Same handle read as the UndoManager slot. The database object is shared by the document and,
    /// through the view's document pointer, by the grid handler.
    /// </summary>
    [SecuritySafeCritical]
    internal static Bradeto.BradetoDbBase BradetoDbRoot_Get(cd* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        return (Bradeto.BradetoDbBase)handle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static cd* BradetoDbRoot_Set(cd* self, Bradeto.BradetoDbBase t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Target = t;
        return self;
    }

    /// <summary>
    /// Same free-and-null rule as UndoManagerRoot_Destroy.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void BradetoDbRoot_Destroy(cd* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Free();
        *(void**)self = null;
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static cd* BradetoDbRoot_Construct(cd* self)
    {
        IntPtr hHandle = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = hHandle.ToPointer();
        return self;
    }


    internal static void fdt(CDocument* self) {}
    internal static void fdu(CDocument* self) {}
    internal static void fdv(CDocument* self) {}
    internal static void fdw(CDocument* self) {}
    internal static void fdx(CDocument* self) {}
    /// <summary>
    /// Offset 72 is the document's modified flag, which is read here and written by
    /// CDocument_SetModifiedFlag.
    /// </summary>
    internal static int CDocument_IsModified(CDocument* self) { return *(int*)((byte*)self + 72); }

    internal static void fef(CDocument* self) {}
    internal static void* feo(CDocument.CDocumentAdapter* self) { return *(void**)((byte*)self + 8); }

    internal static int _AfxInitManaged() { return 0; }

    /// <summary>
    /// The value is stored as given, with no normalizing, so passing 2 makes CDocument_IsModified
    /// return 2.
    /// </summary>
    internal static void CDocument_SetModifiedFlag(CDocument* self, int bModified)
    { *(int*)((byte*)self + 72) = bModified; }

    /// <summary>
    /// Factory for CBradetoView (288 bytes), with the same unwind-on-throw cleanup as the document
    /// factory.
    /// </summary>
    internal static CObject* CBradetoView_CreateObject()
    {
        CBradetoView* memory = (CBradetoView*)@new(288u);
        bool constructed = false;
        CBradetoView* view;
        try
        {
            if (memory != null)
            {
                // fff receives the raw 288-byte block and returns the constructed view.
                view = fff(memory);
                constructed = true;
            }
            else
            {
                view = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&dsk), (void*)memory);
            }
        }
        return (CObject*)view;
    }

    internal static CRuntimeClass* CBradetoView_GetBaseClass() { return gia(); }

    internal static AFX_MSGMAP* CBradetoView_GetMessageMap(CBradetoView* self) { return ffe(); }

    internal static void CBradetoView_DoDataExchange(CBradetoView* self, CDataExchange* pDX) {}

    /// <summary>
    /// Window-creation settings are passed to ghy with the view treated as a CWinFormsView.
    /// </summary>
    internal static int CBradetoView_PreCreateWindow(CBradetoView* self, tagCREATESTRUCTW* cs)
    { return ghy((Microsoft.VisualC.MFC.CWinFormsView*)self, cs); }

    internal static void CBradetoView_OnInitialUpdate(CBradetoView* self)
    {
        // fzf runs on the view before any grid setup starts.
        fzf((CView*)self);
        // The control site pointer is at offset 260. When it is null, control stays null and no
        // lookup is made.
        Microsoft.VisualC.MFC.CWinFormsControlSite* site = *(Microsoft.VisualC.MFC.CWinFormsControlSite**)((byte*)self + 260);
        System.Windows.Forms.Control control = null;
        if (site != null)
            control = CWinFormsControlSite_GetControl(site);
        // A control of any other type throws InvalidCastException here, and a null control gives a
        // null host.
        Dotnet2Mfc.DotnetCtlHost host = (Dotnet2Mfc.DotnetCtlHost)(object)control;
        jt* grid = (jt*)((byte*)self + 280);
        // A new handler replaces the target of the handle at offset 280, so that slot must already
        // have been built with GridCtlHandlerRoot_Construct.
        GridCtlHandlerRoot_Set(grid, new Bradeto.GridCtlHandler());
        // The pointer at offset 128 is followed and offset 216 added. This matches the database
        // slot layout of CBradetoDoc used in CBradetoDoc_SetConstructorMode.
        cd* database = (cd*)(*(byte**)((byte*)self + 128) + 216);
        Bradeto.BradetoDbBase document = BradetoDbRoot_Get(database);
        GridCtlHandlerRoot_Get(grid).Doc = document;
        // The view's int at offset 32 becomes the handler's hWndSink. SetConstructorMode reads the
        // same offset from the main window as its handle.
        int sinkWindow = *(int*)((byte*)self + 32);
        GridCtlHandlerRoot_Get(grid).hWndSink = sinkWindow;
        GridCtlHandlerRoot_Get(grid).SetGrid(host.Control);
        // MulDiv scales with rounding. For example, a metric of 32 gives 24*32/16 = 48 wide and
        // 12*32/16 = 24 high.
        int width = MulDiv(24, GetSystemMetrics(49), 16);
        int height = MulDiv(12, GetSystemMetrics(50), 16);
        // The image is loaded from the instance handle at offset 12 of the module state, at the
        // computed size.
        HBITMAP__* bitmap = (HBITMAP__*)LoadImageW(*(HINSTANCE__**)((byte*)AfxGetModuleState() + 12), (char*)315, 0u, width, height, 0x1020u);
        new Bradeto.GridMenu(fih(grid)).AddMenu2(host, bitmap);
        // The bitmap is deleted as soon as AddMenu2 returns.
        DeleteObject((void*)bitmap);
        // Only the Bradeto kind switches the grid to UnicodeTable. Other kinds keep the mode the
        // handler already has.
        if (BradetoDbRoot_Get(database).GetKind() == Bradeto.BradetoKindEnum.Bradeto)
            GridCtlHandlerRoot_Get(grid).SetMode(Bradeto.TableEnum.UnicodeTable);
    }

    /// <summary>
    /// Routes by lHint. Values with no branch, such as 0 or 2, do nothing. Hints 7, 1, 6 and 8 can
    /// pass the handler's own eMode back to SetMode, which reapplies the current mode without
    /// choosing a new one.
    /// </summary>
    internal static void CBradetoView_OnUpdate(CBradetoView* self, CView* pSender, int lHint, CObject* pHint)
    {
        jt* grid = (jt*)((byte*)self + 280);
        Bradeto.GridCtlHandler handler;
        if (lHint == 7)
        {
            handler = GridCtlHandlerRoot_Get(grid);
            handler.SetMode(GridCtlHandlerRoot_Get(grid).eMode);
        }
        else if (lHint == 1)
        {
            // Hint 1 updates the header font before reapplying the mode.
            GridCtlHandlerRoot_Get(grid).UpdateHeaderFont();
            handler = GridCtlHandlerRoot_Get(grid);
            handler.SetMode(GridCtlHandlerRoot_Get(grid).eMode);
        }
        else if (lHint == 3)
        {
            GridCtlHandlerRoot_Get(grid).UpdateFont();
        }
        else if (lHint == 4)
        {
            // Hint 4 calls fft on the view with zero arguments and leaves the grid alone.
            fft(self, 0u, 0);
        }
        else if (lHint == 5)
        {
            GridCtlHandlerRoot_Get(grid).OnEditModeChanged();
        }
        else if (lHint == 6)
        {
            // Hint 6 depends on the mode: UnicodeTable reapplies the mode, LocalTable calls
            // Refresh, and any other mode does nothing.
            if (GridCtlHandlerRoot_Get(grid).eMode == Bradeto.TableEnum.UnicodeTable)
            {
                handler = GridCtlHandlerRoot_Get(grid);
                handler.SetMode(GridCtlHandlerRoot_Get(grid).eMode);
            }
            else if (GridCtlHandlerRoot_Get(grid).eMode == Bradeto.TableEnum.LocalTable)
                GridCtlHandlerRoot_Get(grid).Refresh();
        }
        else if (lHint == 8)
        {
            GridCtlHandlerRoot_Get(grid).UpdateHeaderFont();
            // The pHint pointer value itself is compared with eMode as an integer. For example, a
            // pHint of 2 matches only when eMode's value is 2.
            if ((nint)pHint == (nint)(uint)(int)GridCtlHandlerRoot_Get(grid).eMode)
            {
                handler = GridCtlHandlerRoot_Get(grid);
                handler.SetMode(GridCtlHandlerRoot_Get(grid).eMode);
            }
        }
    }

    /// <summary>
    /// The CChildFrame parent is looked up three times. If none is found, or the one found fails
    /// the IsKindOf check, AfxThrowInvalidArgException throws, so the final return of null is
    /// reached only if that call returns.
    /// </summary>
    internal static CCurvesView* CBradetoView_GetCurvesView(CBradetoView* self)
    {
        if (FindParentOfType(CChildFrame_GetThisClass(), (CWnd*)self) != null)
        {
            CWnd* parent = FindParentOfType(CChildFrame_GetThisClass(), (CWnd*)self);
            CRuntimeClass* frameClass = CChildFrame_GetThisClass();
            if (CObject_IsKindOf((CObject*)parent, frameClass) != 0)
            {
                return CChildFrame_GetCurvesView((CChildFrame*)FindParentOfType(CChildFrame_GetThisClass(), (CWnd*)self));
            }
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Same lookup and failure path as CBradetoView_GetCurvesView, ending in
    /// CChildFrame_GetMainView.
    /// </summary>
    internal static CView* CBradetoView_GetMainView(CBradetoView* self)
    {
        if (FindParentOfType(CChildFrame_GetThisClass(), (CWnd*)self) != null)
        {
            CWnd* parent = FindParentOfType(CChildFrame_GetThisClass(), (CWnd*)self);
            CRuntimeClass* frameClass = CChildFrame_GetThisClass();
            if (CObject_IsKindOf((CObject*)parent, frameClass) != 0)
            {
                return CChildFrame_GetMainView((CChildFrame*)FindParentOfType(CChildFrame_GetThisClass(), (CWnd*)self));
            }
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Relies on OnInitialUpdate having stored the handler in the slot at offset 280.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CBradetoView_EndEdit(CBradetoView* self) { return GridCtlHandlerRoot_Get((jt*)((byte*)self + 280)).EndEdit(); }

    /// <summary>
    /// The field is nulled after freeing, so a second call passes null to CoTaskMemFree, which
    /// accepts it.
    /// </summary>
    internal static void CComHeapPtr_Free(ATL.ou* self) { CoTaskMemFree(*(void**)self); *(void**)self = null; }

    /// <summary>
    /// Size is the element distance from begin (offset 4) to end (offset 8). With 3 elements, _Pos
    /// 3 fails the check and calls _invoke_watson. An unsigned _Pos cannot be negative.
    /// </summary>
    internal static _ITEMIDLIST** ItemIdListVector_At(std.ox* self, uint _Pos)
    {
        _ITEMIDLIST** first = *(_ITEMIDLIST***)((byte*)self + 4);
        _ITEMIDLIST** last = *(_ITEMIDLIST***)((byte*)self + 8);
        if (_Pos >= (uint)(last - first)) {
            _invoke_watson(null, null, null, 0u, 0u);
        }
        return first + _Pos;
    }

    /// <summary>
    /// ItemIdListVector_Tidy runs first. Then the proxy at offset 0 is detached and deleted as an
    /// 8-byte block.
    /// </summary>
    internal static void ItemIdListVector_Destroy(std.ox* self)
    {
        ItemIdListVector_Tidy(self);
        std._Container_proxy* proxy = *(std._Container_proxy**)self;
        *(std._Container_proxy**)self = null;
        delete((void*)proxy, 8u);
    }

    /// <summary>
    /// Same bounds rule as ItemIdListVector_At, but with 2-byte elements, so the pointer difference
    /// already counts characters.
    /// </summary>
    internal static char* CharVector_At(std.ov* self, uint _Pos)
    {
        char* first = *(char**)((byte*)self + 4);
        char* last = *(char**)((byte*)self + 8);
        if (_Pos >= (uint)(last - first)) {
            _invoke_watson(null, null, null, 0u, 0u);
        }
        return first + _Pos;
    }

    /// <summary>
    /// Same teardown order as ItemIdListVector_Destroy.
    /// </summary>
    internal static void CharVector_Destroy(std.ov* self)
    {
        CharVector_Tidy(self);
        std._Container_proxy* proxy = *(std._Container_proxy**)self;
        *(std._Container_proxy**)self = null;
        delete((void*)proxy, 8u);
    }

    [SecuritySafeCritical]
    internal static Bradeto.GridCtlHandler fih(jt* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        return (Bradeto.GridCtlHandler)handle.Target;
    }

    /// <summary>
    /// Same precondition as the other Set functions: the handle must already have been allocated by
    /// GridCtlHandlerRoot_Construct.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static jt* GridCtlHandlerRoot_Set(jt* self, Bradeto.GridCtlHandler t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Target = t;
        return self;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void GridCtlHandlerRoot_Destroy(jt* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Free();
        *(void**)self = null;
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static jt* GridCtlHandlerRoot_Construct(jt* self)
    {
        IntPtr hHandle = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = hHandle.ToPointer();
        return self;
    }

    /// <summary>
    /// When end (offset 8) differs from capacity end (offset 12) there is room, and fiz appends in
    /// place. Otherwise fja is called with end as the insert position.
    /// </summary>
    internal static _ITEMIDLIST** ItemIdListVector_EmplaceBack(std.ox* self, _ITEMIDLIST** value)
    {
        _ITEMIDLIST** last = *(_ITEMIDLIST***)((byte*)self + 8);
        if (last != *(_ITEMIDLIST***)((byte*)self + 12))
            return fiz(self, value);
        return fja(self, last, value);
    }

    /// <summary>
    /// Same room test as ItemIdListVector_EmplaceBack, choosing between fjc and fjd.
    /// </summary>
    internal static ATL.bd* fip(std.fi* self, ATL.bd* value)
    {
        ATL.bd* last = *(ATL.bd**)((byte*)self + 8);
        if (last != *(ATL.bd**)((byte*)self + 12))
            return fjc(self, value);
        return fjd(self, last, value);
    }

    /// <summary>
    /// Same room test, choosing between fje and fjf.
    /// </summary>
    internal static ATL.bd* fiq(std.fi* self, ATL.bd* value)
    {
        ATL.bd* last = *(ATL.bd**)((byte*)self + 8);
        if (last != *(ATL.bd**)((byte*)self + 12))
            return fje(self, value);
        return fjf(self, last, value);
    }

    /// <summary>
    /// Capping at 0x3FFFFFFF elements keeps count*4 bytes within 32 bits: 0x3FFFFFFF*4 =
    /// 0xFFFFFFFC.
    /// </summary>
    internal static uint ItemIdListVector_MaxSize(std.ox* self) { return 0x3FFFFFFF; }
    internal static uint StringVector_MaxSize(std.fi* self) { return 0x3FFFFFFF; }

    /// <summary>
    /// The pointers are copied as raw bytes. Copying 3 pointers returns _Dest + 3, one past the
    /// last element written.
    /// </summary>
    internal static _ITEMIDLIST** ItemIdList_UninitializedCopy(_ITEMIDLIST** _First, _ITEMIDLIST** _Last, _ITEMIDLIST** _Dest, std.oy* _Al)
    {
        ItemIdList_Copy(_First, _Last, _Dest);
        return _Dest + (_Last - _First);
    }

    /// <summary>
    /// Copy-constructs value at end (offset 8), then advances end by one 4-byte element and returns
    /// the new element's address. This needs spare capacity, which fip checks before calling.
    /// </summary>
    internal static ATL.bd* fjc(std.fi* self, ATL.bd* value)
    {
        CString_CopyConstruct(*(ATL.bd**)((byte*)self + 8), value);
        ATL.bd* last = *(ATL.bd**)((byte*)self + 8);
        *(ATL.bd**)((byte*)self + 8) = (ATL.bd*)((byte*)last + 4);
        return last;
    }

    /// <summary>
    /// Same as fjc. fiq calls it only when there is spare capacity.
    /// </summary>
    internal static ATL.bd* fje(std.fi* self, ATL.bd* value)
    {
        CString_CopyConstruct(*(ATL.bd**)((byte*)self + 8), value);
        ATL.bd* last = *(ATL.bd**)((byte*)self + 8);
        *(ATL.bd**)((byte*)self + 8) = (ATL.bd*)((byte*)last + 4);
        return last;
    }

    /// <summary>
    /// Tidies the char vector held in the first field, and only when that field is not null.
    /// </summary>
    internal static void fji(std.oz* self)
    {
        void* owner = *(void**)self;
        if (owner != null)
            CharVector_Tidy((std.ov*)owner);
    }

    /// <summary>
    /// memmove lets the source and destination overlap. For example, 2 pointers move 8 bytes, and
    /// the result is _Dest advanced by those 8 bytes.
    /// </summary>
    internal static _ITEMIDLIST** ItemIdList_Copy(_ITEMIDLIST** _First, _ITEMIDLIST** _Last, _ITEMIDLIST** _Dest)
    {
        uint byteCount = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, byteCount);
        return (_ITEMIDLIST**)((byte*)_Dest + byteCount);
    }

    /// <summary>
    /// Builds a copy at the position in offset 4, then advances that position by 4, so offset 4
    /// always marks the next unbuilt slot.
    /// </summary>
    internal static void fjo(std.pb* self, ATL.bd* value)
    {
        CString_CopyConstruct(*(ATL.bd**)((byte*)self + 4), value);
        *(ATL.bd**)((byte*)self + 4) = (ATL.bd*)(*(byte**)((byte*)self + 4) + 4);
    }

    /// <summary>
    /// Destroys each element from offset 0 up to the position at offset 4, in 4-byte steps. Equal
    /// pointers destroy nothing.
    /// </summary>
    internal static void fjq(std.pb* self)
    {
        ATL.bd* last = *(ATL.bd**)((byte*)self + 4);
        ATL.bd* current = *(ATL.bd**)self;
        if (current != last) {
            do { CString_Destroy(current); current = (ATL.bd*)((byte*)current + 4); } while (current != last);
        }
    }

    internal static void fjr(std.pa* self) {}

    /// <summary>
    /// Capacity is (capacity end - begin) / 4, grown by half and clamped. Capacity 10 gives 15, but
    /// a _Newsize of 20 gives 20. If capacity is above maxSize - capacity/2, maxSize is returned so
    /// the sum cannot overflow.
    /// </summary>
    internal static uint ItemIdListVector_CalculateGrowth(std.ox* self, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((byte*)self + 12) - *(int*)((byte*)self + 4)) >> 2);
        uint maxSize = ItemIdListVector_MaxSize(self);
        uint half = capacity >> 1;
        if (capacity > maxSize - half)
            return maxSize;
        uint grown = half + capacity;
        if (grown < _Newsize)
            return _Newsize;
        return grown;
    }

    /// <summary>
    /// Counts above 0x3FFFFFFF throw before the shift, so count*4 cannot wrap. Zero bytes give null
    /// with no allocation. Blocks of 4096 bytes or more go through AllocateAligned, and smaller
    /// ones through new. For example, 1024 pointers are 4096 bytes and use AllocateAligned.
    /// </summary>
    internal static _ITEMIDLIST** ItemIdList_Allocate(std.oy* self, uint _Count)
    {
        if (_Count > 1073741823u)
            ThrowBadArrayNewLength();
        uint byteCount = _Count << 2;
        void* memory;
        if (byteCount == 0u)
            memory = null;
        else if (byteCount >= 4096u)
            memory = AllocateAligned(byteCount);
        else
            memory = @new(byteCount);
        return (_ITEMIDLIST**)memory;
    }

    /// <summary>
    /// Begin and end both become the new buffer, and capacity end becomes buffer + _Newcapacity
    /// characters, leaving an empty vector with room. The old pointers are overwritten without
    /// being freed, so call this only when no buffer is held.
    /// </summary>
    internal static void CharVector_Buy(std.ov* self, uint _Newcapacity)
    {
        char* buffer = Char_Allocate((std.ow*)self, _Newcapacity);
        *(char**)((byte*)self + 4) = buffer;
        *(char**)((byte*)self + 8) = buffer;
        *(char**)((byte*)self + 12) = buffer + _Newcapacity;
    }

    /// <summary>
    /// A cap of 0x7FFFFFFF characters keeps count*2 bytes within 32 bits.
    /// </summary>
    internal static uint CharVector_MaxSize(std.ov* self) { return 0x7FFFFFFF; }

    /// <summary>
    /// Same growth rule as ItemIdListVector_CalculateGrowth, with the 0x3FFFFFFF cap.
    /// </summary>
    internal static uint StringVector_CalculateGrowth(std.fi* self, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((byte*)self + 12) - *(int*)((byte*)self + 4)) >> 2);
        uint maxSize = StringVector_MaxSize(self);
        uint half = capacity >> 1;
        if (capacity > maxSize - half)
            return maxSize;
        uint grown = half + capacity;
        if (grown < _Newsize)
            return _Newsize;
        return grown;
    }

    /// <summary>
    /// Same size checks and allocation split as ItemIdList_Allocate, for 4-byte elements.
    /// </summary>
    internal static ATL.bd* String_Allocate(std.fo* self, uint _Count)
    {
        if (_Count > 1073741823u)
            ThrowBadArrayNewLength();
        uint byteCount = _Count << 2;
        void* memory;
        if (byteCount == 0u)
            memory = null;
        else if (byteCount >= 4096u)
            memory = AllocateAligned(byteCount);
        else
            memory = @new(byteCount);
        return (ATL.bd*)memory;
    }

    internal static void fkb(std.pb* self, ATL.bd* value)
    {
        CString_CopyConstruct(*(ATL.bd**)((byte*)self + 4), value);
        *(ATL.bd**)((byte*)self + 4) = (ATL.bd*)(*(byte**)((byte*)self + 4) + 4);
    }

    /// <summary>
    /// 2-byte elements: 2048 characters are 4096 bytes and go to AllocateAligned, while 2047
    /// characters use new.
    /// </summary>
    internal static char* Char_Allocate(std.ow* self, uint _Count)
    {
        if (_Count > 2147483647u)
            ThrowBadArrayNewLength();
        uint byteCount = _Count << 1;
        void* memory;
        if (byteCount == 0u)
            memory = null;
        else if (byteCount >= 4096u)
            memory = AllocateAligned(byteCount);
        else
            memory = @new(byteCount);
        return (char*)memory;
    }

    [SecuritySafeCritical]
    internal static Microsoft.VisualC.MFC.CWinFormsEventsHelper fkd(pc* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        return (Microsoft.VisualC.MFC.CWinFormsEventsHelper)handle.Target;
    }

    [SecuritySafeCritical]
    internal static Microsoft.VisualC.MFC.CWinFormsEventsHelper fke(pc* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        return (Microsoft.VisualC.MFC.CWinFormsEventsHelper)handle.Target;
    }

    /// <summary>
    /// The helper handle is at offset 244 of the site. AfxThrowInvalidArgException is raised when
    /// the helper target or its m_pControl is null; otherwise the control is returned.
    /// </summary>
    internal static System.Windows.Forms.Control CWinFormsControlSite_GetControl(Microsoft.VisualC.MFC.CWinFormsControlSite* self)
    {
        pc* eventsHelper = (pc*)((byte*)self + 244);
        System.Windows.Forms.Control control = fkd(eventsHelper).m_pControl;
        if (fke(eventsHelper) == null || control == null)
            AfxThrowInvalidArgException();
        return control;
    }

    internal static void CWinFormsView_OnDraw(Microsoft.VisualC.MFC.CWinFormsView* self, CDC* pDC) {}

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void fkj(pg* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Free();
        *(void**)self = null;
    }

    /// <summary>
    /// Forwards to fxl with the object treated as a CWnd.
    /// </summary>
    internal static void fkl(Microsoft.VisualC.MFC.pe* self) { fxl((CWnd*)self); }

    /// <summary>
    /// Same null-target handle allocation as the other Construct functions. fkn is its matching
    /// free.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static pi* fkm(pi* self)
    {
        IntPtr hHandle = (IntPtr)GCHandle.Alloc(null);
        *(void**)self = hHandle.ToPointer();
        return self;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static void fkn(pi* self)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(void**)self);
        handle.Free();
        *(void**)self = null;
    }

    /// <summary>
    /// Registers fks through _atexit_m so it runs at exit.
    /// </summary>
    internal static void fkr() { _atexit_m((delegate*<void>)(&fks)); }

    /// <summary>
    /// new string(char*) reads characters up to the first null terminator.
    /// </summary>
    internal static string Str(char* sz) { return new string(sz); }

    internal static void fqe(std.pq* self) {
        fqo((std.pr*)self);
    }

    /// <summary>
    /// fqz runs on the contents first. Then the block at offset 0 is deleted as 8 bytes.
    /// </summary>
    internal static void fqo(std.pr* self) { fqz((std.pw*)self, (std.pz*)self); delete(*(void**)self, 8u); }

    /// <summary>
    /// The three ints are zeroed before frh runs, so frh starts from empty fields.
    /// </summary>
    internal static std.pq* fqp(std.pq* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        frh((std.pr*)self);
        return self;
    }

    /// <summary>
    /// A null pointer is reported through _com_issue_error. The null return runs only if that call
    /// returns.
    /// </summary>
    internal static KmUnits.IKmValueUnits* KmValueUnitsPtr_OperatorArrow(df* self)
    {
        KmUnits.IKmValueUnits* units = *(KmUnits.IKmValueUnits**)self;
        if (units != null) return units;
        _com_issue_error(unchecked((int)0x80004003));
        return null;
    }

    /// <summary>
    /// The first two ints are zeroed and the node stored at offset 8. Offset 0 then takes _Plist's
    /// first int, or 0 when _Plist is null.
    /// </summary>
    internal static std.py* fra(std.py* self, std.pv* _Pnode, std.pw* _Plist)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(std.pv**)((byte*)self + 8) = _Pnode;
        if (_Plist != null)
            *(int*)self = *(int*)_Plist;
        else
            *(int*)self = 0;

        return self;
    }

    /// <summary>
    /// True only when _Bound is not a node with byte 13 set and gie, comparing the key with the
    /// node's value at offset 16, is not below zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool frc(std.pr* self, std.pv* _Bound, ATL.ih* _Keyval)
    {
        int result;
        if (*((sbyte*)_Bound + 13) == 0 && !(gie(_Keyval, gbx((ATL.ij*)((byte*)_Bound + 16))) < 0))
            result = 1;
        else
            result = 0;
        return result != 0;
    }

    /// <summary>
    /// Walks the offset-0 chain in a loop. At each node it first recurses into the offset-8 link,
    /// then frees the node with frj. It stops at a node whose byte 13 is set, the marker frk puts
    /// on the head node, so recursion goes only in the offset-8 direction.
    /// </summary>
    internal static void fre(std.pw* self, std.pz* _Al, std.pv* _Rootnode)
    {
        if (*((sbyte*)_Rootnode + 13) == 0)
        {
            do
            {
                fre(self, _Al, *(std.pv**)((byte*)_Rootnode + 8));
                std.pv* node = _Rootnode;
                _Rootnode = *(std.pv**)_Rootnode;
                frj(_Al, node);
            } while (*((sbyte*)_Rootnode + 13) == 0);
        }
    }

    internal static void fri(std.qd* self) { frl((std.qc*)self); }

    /// <summary>
    /// The value at offset 16 is destroyed by gby before the 20-byte node is freed.
    /// </summary>
    internal static void frj(std.pz* _Al, std.pv* _Ptr)
    {
        gby((ATL.ih*)((byte*)_Ptr + 16));
        delete((void*)_Ptr, 20u);
    }

    /// <summary>
    /// All three links point back to the node itself, and bytes 12 and 13 are set to 1. Byte 13 is
    /// the stop marker that fre and frc test.
    /// </summary>
    internal static std.pv* frk(std.pz* _Al)
    {
        std.pv* node = frp(_Al, 1u);
        *(std.pv**)node = node;
        *(std.pv**)((byte*)node + 4) = node;
        *(std.pv**)((byte*)node + 8) = node;
        *((sbyte*)node + 12) = 1;
        *((sbyte*)node + 13) = 1;
        return node;
    }

    /// <summary>
    /// Frees the head node at offset 4 as a 20-byte block when it is present. The field is not
    /// cleared.
    /// </summary>
    internal static void frl(std.qc* self)
    {
        void* head = *(void**)((byte*)self + 4);
        if (head != null)
            delete(head, 20u);
    }

    internal static uint fro(std.pr* self) { return 214748364; }

    /// <summary>
    /// The count cap keeps count*20 within 32 bits: 214748364*20 = 4294967280. The allocation split
    /// at 4096 bytes matches the other allocators.
    /// </summary>
    internal static std.pv* frp(std.pz* self, uint _Count)
    {
        if (_Count > 214748364u) ThrowBadArrayNewLength();

        uint byteCount = _Count * 20u;
        void* memory;
        if (byteCount == 0u)
            memory = null;
        else if (byteCount >= 4096u)
            memory = AllocateAligned(byteCount);
        else
            memory = @new(byteCount);
        return (std.pv*)memory;
    }

    /// <summary>
    /// Only a VarBstrCmp result of 1 gives false. Every other result, including failures, gives
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool frq(ATL.CComBSTR* self, ATL.CComBSTR* bstrSrc)
    { return !(VarBstrCmp(*(char**)self, *(char**)bstrSrc, 1024u, 0u) == 1); }

    /// <summary>
    /// The new data is built from self and s before the old data is released, so BstrData_Construct
    /// still reads self's current contents. If construction throws, the finally block deletes the
    /// raw 12-byte block, and a null allocation is reported through _com_issue_error.
    /// </summary>
    internal static _bstr_t* Bstr_OperatorAddAssign(_bstr_t* self, _bstr_t* s)
    {
        _bstr_t.Data_t* data;
        _bstr_t.Data_t* memory = (_bstr_t.Data_t*)@new(12u);
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                data = BstrData_Construct(memory, self, s);
                constructed = true;
            }
            else
            {
                data = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)memory, 12u);
            }
        }
        if (data == null)
            _com_issue_error(unchecked((int)0x8007000E));
        // The old data is released through BstrData_Release, and the field is nulled in case
        // BstrData_Release throws before the new data is stored.
        _bstr_t.Data_t* previous = *(_bstr_t.Data_t**)self;
        if (previous != null)
        {
            BstrData_Release(previous);
            *(_bstr_t.Data_t**)self = null;
        }
        *(_bstr_t.Data_t**)self = data;
        return self;
    }
}

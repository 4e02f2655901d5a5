/*
 * Implements dialog, frame, splitter and view callbacks, plus standard-library container routines,
 * as static functions that take each object as a raw pointer and reach its fields at fixed byte
 * offsets, with pointers stored as 4-byte words. The window helpers read the HWND stored 32 bytes
 * into a window object and the resource handle at offset 12 of the module state, then call the
 * matching Win32 function. The child-frame code finds its views in two splitters embedded at
 * offsets 1520 and 1792 and downcasts the pane it reads to the wanted view class. The vector code
 * keeps a proxy word followed by first, last and end-of-capacity pointers, and the tree code keeps
 * a proxy word and a head node. Each allocator here checks the count against an overflow limit,
 * and sends blocks of 4096 bytes or more through AllocateAligned for 32-byte alignment.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	internal unsafe static void StlInvalidParameterHandler(char* szExpression, char* szFunction, char* szFile, uint iLine, uint pReserved)
	{
		dsq(szExpression, szFunction, szFile, iLine, pReserved);
	}

	/// <summary>
	/// Pairs with CObject_OperatorDelete: the CreateObject methods get raw memory here and hand it
	/// back there if construction throws.
	/// </summary>
	internal unsafe static void* CObject_OperatorNew(uint nSize)
	{
		return @new(nSize);
	}

	/// <summary>
	/// This hook, like the other empty ones below, leaves the object untouched, so calling it has
	/// no effect.
	/// </summary>
	internal unsafe static void CObject_Destroy(CObject* obj)
	{
	}

	internal unsafe static void CException_Destroy(CException* exception)
	{
	}

	internal unsafe static void CObject_OperatorDelete(void* p)
	{
		delete(p);
	}

	internal unsafe static void CObject_Serialize(CObject* obj, CArchive* ar)
	{
	}

	internal unsafe static void CObject_AssertValid(CObject* obj)
	{
	}

	internal unsafe static void CObject_Dump(CObject* obj, CDumpContext* dc)
	{
	}

	internal unsafe static int CExceptionText_GetErrorMessage(CExceptionText* exception, char* szError, uint nMaxError, uint* pnHelpContext)
	{
		int result;
		// The buffer is emptied first, so a caller never sees stale text, and the help context is
		// always reported as 0.
		if (szError != (char*)0 && nMaxError != 0)
		{
			*(short*)szError = 0;
		}
		if (pnHelpContext != null)
		{
			*(int*)pnHelpContext = 0;
		}
		// The message is the CString held 8 bytes into the exception. A count of uint.MaxValue is
		// the wcsncpy_s truncate request, so a longer text is cut to fit nMaxError with its
		// terminator instead of failing.
		wcsncpy_s(szError, nMaxError, CString_GetString((ATL.be*)((nint)exception + 8)), uint.MaxValue);
		// The result is 1 only when a non-empty message ended up in the buffer; a zero size, null
		// buffer or empty text gives 0.
		result = ((nMaxError != 0 && szError != (char*)0 && *(ushort*)szError != 0) ? 1 : 0);
		return result;
	}

	internal unsafe static void CAboutDlg_DoDataExchange(CAboutDlg* dialog, CDataExchange* pDX)
	{
		// Binds control 1099 to the window object embedded 168 bytes into the dialog, which holds
		// the HWND that OnInitDialog later reads at offset 200.
		DDX_Control(pDX, 1099, (CWnd*)((nint)dialog + 168));
	}

	internal unsafe static int CAboutDlg_OnInitDialog(CAboutDlg* dialog)
	{
		fxj((CDialog*)dialog);
		int iconWidth = GetSystemMetrics(49);
		int iconHeight = GetSystemMetrics(50);
		// The image is four times each system metric; with a metric of 16 the request is 64 by 64.
		// MulDiv with a divisor of 1 simply multiplies by 4.
		int imageWidth = MulDiv(iconWidth, 4, 1);
		int imageHeight = MulDiv(iconHeight, 4, 1);
		// This is the same word AfxGetResourceHandle reads, so the image comes from the module's
		// resource handle.
		HINSTANCE__* instance = (HINSTANCE__*)(*(int*)((nint)AfxGetModuleState() + 12));
		*(int*)((nint)dialog + 296) = (int)LoadImageW(instance, (char*)3154, 0u, imageWidth, imageHeight, 36896u);
		// The new image handle is kept at offset 296 and sent to the control whose HWND sits at
		// 200. The first message returns the image the control held before, and that handle is
		// deleted only after the second message has put the new one in place, so the old object is
		// not freed while the control still shows it.
		int previousImage = SendMessageW((HWND__*)(*(int*)((nint)dialog + 200)), 371u, 0u, 0);
		SendMessageW((HWND__*)(*(int*)((nint)dialog + 200)), 370u, 0u, *(int*)((nint)dialog + 296));
		DeleteObject((void*)previousImage);
		return 1;
	}

	internal unsafe static int CDialog_Create(CDialog* dialog, uint nIDTemplate, CWnd* pParentWnd)
	{
		// The template ID is cut to its low 16 bits and passed as a pointer value, the
		// integer-resource form of a name; an ID of 0x10065 would be sent as 0x65.
		return dsx(dialog, (char*)(ushort)nIDTemplate, pParentWnd);
	}

	internal unsafe static int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
	{
		return SendMessageW(hWnd, Msg, wParam, lParam);
	}

	internal unsafe static HINSTANCE__* AfxGetResourceHandle()
	{
		return (HINSTANCE__*)(*(int*)((nint)AfxGetModuleState() + 12));
	}

	internal unsafe static void CWnd_DoDataExchange(CWnd* window, CDataExchange* pDX)
	{
	}

	internal unsafe static void CWnd_Disable(CWnd* window)
	{
		// The HWND is the word 32 bytes into the CWnd; Enable, PostMessage and GetClientRect read
		// the same offset.
		EnableWindow((HWND__*)(*(int*)((nint)window + 32)), 0);
	}

	internal unsafe static void CWnd_Enable(CWnd* window)
	{
		EnableWindow((HWND__*)(*(int*)((nint)window + 32)), 1);
	}

	internal unsafe static void CSplitterWndEx1_RecalcLayout(CSplitterWndEx1* splitter)
	{
		// Layout is recalculated only while the byte at offset 264 is non-zero; with zero the call
		// does nothing.
		if (*(byte*)((nint)splitter + 264) != 0)
		{
			CSplitterWnd_RecalcLayout((CSplitterWnd*)splitter);
		}
	}

	internal unsafe static int CSplitterWndEx1_CanActivateNext(CSplitterWndEx1* splitter, int bPrev)
	{
		return 1;
	}

	internal unsafe static void CSplitterWndEx1_Destructor(CSplitterWndEx1* splitter)
	{
		CSplitterWndEx_Destructor((CSplitterWndEx*)splitter);
	}

	internal unsafe static void CSplitterWndEx2_DeleteRow(CSplitterWndEx2* splitter, int rowDelete)
	{
		CSplitterWnd_DeleteRow((CSplitterWnd*)splitter, 1);
	}

	internal unsafe static void CSplitterWndEx3_DeleteRow(CSplitterWndEx3* splitter, int rowDelete)
	{
		CSplitterWnd_DeleteRow((CSplitterWnd*)splitter, 1);
	}

	internal unsafe static void CSplitterWndEx1_ActivateNext(CSplitterWndEx1* splitter, int bPrev)
	{
		duw(dtp(splitter), bPrev);
	}

	/// <summary>
	/// The class is chosen by row, with CPictureView_GetThisClass() for row 0 and
	/// CCurvesView_GetThisClass() for every other row, whatever pViewClass is passed.
	/// </summary>
	internal unsafe static int CSplitterWndEx3_CreateView(CSplitterWndEx3* splitter, int row, int col, CRuntimeClass* pViewClass, tagSIZE sizeInit, CCreateContext* pContext)
	{
		// The remaining arguments go to dto unchanged, with this splitter cast to CSplitterWndEx1.
		return dto((CSplitterWndEx1*)splitter, row, col, (row != 0) ? CCurvesView_GetThisClass() : CPictureView_GetThisClass(), sizeInit, pContext);
	}

	internal unsafe static CObject* CChildFrame_CreateObject()
	{
		// 2064 raw bytes are taken before any constructor runs; if @new gives null, no constructor
		// is called and null is returned.
		CChildFrame* frame = (CChildFrame*)@new(2064u);
		bool constructed = false;
		CChildFrame* result;
		try
		{
			result = (frame != null) ? dtz(frame) : null;
			// The flag is set only after dtz returns, so the finally block frees the raw block
			// only when construction threw; on success the new object keeps the memory.
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&CObject_OperatorDelete), (void*)frame);
			}
		}
		return (CObject*)result;
	}

	internal unsafe static CRuntimeClass* CChildFrame_GetBaseClass()
	{
		return fyj();
	}

	internal unsafe static AFX_MSGMAP* CChildFrame_GetMessageMap(CChildFrame* frame)
	{
		return dty();
	}

	internal unsafe static void CSplitterWndEx3_Destructor(CSplitterWndEx3* splitter)
	{
		CSplitterWndEx_Destructor((CSplitterWndEx*)splitter);
	}

	internal unsafe static void CSplitterWndEx2_Destructor(CSplitterWndEx2* splitter)
	{
		CSplitterWndEx_Destructor((CSplitterWndEx*)splitter);
	}

	internal unsafe static int CChildFrame_PreCreateWindow(CChildFrame* frame, tagCREATESTRUCTW* cs)
	{
		// Any non-zero result from fyg is folded to 1.
		return (fyg((CMDIChildWndEx*)frame, cs) != 0) ? 1 : 0;
	}

	/// <summary>
	/// With no active view, pane (0,0) of the splitter at offset 1792 is used. The result is 0 for
	/// the main view, 1 for the Bradeto view, 2 for curves and 3 for notes or script. Any other class
	/// throws a not-supported exception.
	/// </summary>
	internal unsafe static int CChildFrame_GetActiveViewKind(CChildFrame* frame)
	{
		CView* view = CFrameWnd_GetActiveView((CFrameWnd*)frame);
		if (view == null)
		{
			view = (CView*)CSplitterWnd_GetPane((CSplitterWnd*)((nint)frame + 1792), 0, 0);
		}
		// The default exists only because the compiler cannot see that
		// AfxThrowNotSupportedException throws.
		int result = default(int);
		// IsKindOf also matches derived classes, so the order of the tests decides the answer: a
		// view that passes more than one test gets the value of the first.
		if (CObject_IsKindOf((CObject*)view, CPictureView_GetThisClass()) != 0)
		{
			result = 0;
		}
		else if (CObject_IsKindOf((CObject*)view, CBradetoView_GetThisClass()) != 0)
		{
			result = 1;
		}
		else if (CObject_IsKindOf((CObject*)view, CCurvesView_GetThisClass()) != 0)
		{
			result = 2;
		}
		else if (CObject_IsKindOf((CObject*)view, CScriptView_GetThisClass()) != 0 || CObject_IsKindOf((CObject*)view, CNotesView_GetThisClass()) != 0)
		{
			result = 3;
		}
		else
		{
			AfxThrowNotSupportedException();
		}
		return result;
	}

	internal unsafe static CBradetoView* CChildFrame_GetBradetoView(CChildFrame* frame)
	{
		CWnd* pane = CSplitterWnd_GetPane((CSplitterWnd*)((nint)frame + 1792), 0, 0);
		// AfxDynamicDownCast gives null when pane (0,0) is not a CBradetoView, so callers have to
		// check the result.
		return (CBradetoView*)AfxDynamicDownCast(CBradetoView_GetThisClass(), (CObject*)pane);
	}

	internal unsafe static CView* CChildFrame_GetMainView(CChildFrame* frame)
	{
		CWnd* pane = CSplitterWnd_GetPane((CSplitterWnd*)((nint)frame + 1520), 0, 0);
		// The main view lives in the other splitter, at 1520, and only a CPictureView is accepted.
		return (CView*)AfxDynamicDownCast(CPictureView_GetThisClass(), (CObject*)pane);
	}

	internal unsafe static CCurvesView* CChildFrame_GetCurvesView(CChildFrame* frame)
	{
		// The int at 1692 is 172 bytes into the splitter at 1520, the same relative offset that
		// GetNotesView and GetScriptView test on the splitter at 1792. With a value of 1 or less,
		// pane (1,0) is not read and null comes back.
		if (*(int*)((nint)frame + 1692) <= 1)
		{
			return null;
		}
		CWnd* pane = CSplitterWnd_GetPane((CSplitterWnd*)((nint)frame + 1520), 1, 0);
		return (CCurvesView*)AfxDynamicDownCast(CCurvesView_GetThisClass(), (CObject*)pane);
	}

	internal unsafe static CNotesView* CChildFrame_GetNotesView(CChildFrame* frame)
	{
		if (*(int*)((nint)frame + 1964) <= 1)
		{
			return null;
		}
		// Notes and script views share pane (1,0) of this splitter; the class named in the
		// downcast decides which getter returns a pointer.
		CWnd* pane = CSplitterWnd_GetPane((CSplitterWnd*)((nint)frame + 1792), 1, 0);
		return (CNotesView*)AfxDynamicDownCast(CNotesView_GetThisClass(), (CObject*)pane);
	}

	internal unsafe static CScriptView* CChildFrame_GetScriptView(CChildFrame* frame)
	{
		if (*(int*)((nint)frame + 1964) <= 1)
		{
			return null;
		}
		CWnd* pane = CSplitterWnd_GetPane((CSplitterWnd*)((nint)frame + 1792), 1, 0);
		return (CScriptView*)AfxDynamicDownCast(CScriptView_GetThisClass(), (CObject*)pane);
	}

	[SecuritySafeCritical]
	internal unsafe static Bradeto.BradetoDbBase GetBradetoDatabase(cd* handle)
	{
		// The handle's first word holds a GCHandle. Its target must be a BradetoDbBase, or the cast
		// throws.
		return (Bradeto.BradetoDbBase)GCHandle.FromIntPtr(new IntPtr(*(int*)handle)).Target;
	}

	/// <summary>
	/// These overrides ignore their arguments and return constants: no bitmap for live preview or
	/// thumbnail, 1 for showing on MDI tabs and the Windows menu, 0 for read-only and 0 for tooltip
	/// text.
	/// </summary>
	internal unsafe static HBITMAP__* CMDIChildWndEx_OnGetIconicLivePreviewBitmap(CMDIChildWndEx* frame, int bIsMDIChildActive, CPoint* ptLocation)
	{
		return null;
	}

	internal unsafe static HBITMAP__* CMDIChildWndEx_OnGetIconicThumbnail(CMDIChildWndEx* frame, int nWidth, int nHeight)
	{
		return null;
	}

	internal unsafe static int CMDIChildWndEx_CanShowOnMDITabs(CMDIChildWndEx* frame)
	{
		return 1;
	}

	internal unsafe static int CMDIChildWndEx_IsReadOnly(CMDIChildWndEx* frame)
	{
		return 0;
	}

	internal unsafe static int CMDIChildWndEx_CanShowOnWindowsMenu(CMDIChildWndEx* frame)
	{
		return 1;
	}

	internal unsafe static int CMDIChildWndEx_GetToolbarButtonToolTipText(CMDIChildWndEx* frame, CMFCToolBarButton* button, ATL.bd* toolTipText)
	{
		return 0;
	}

	internal unsafe static int CWnd_MessageBox(CWnd* window, char* lpszText, char* lpszCaption, uint nType)
	{
		return fxq(window, lpszText, lpszCaption, nType);
	}

	internal unsafe static int CExceptionIds_GetErrorMessage(CExceptionIds* exception, char* szError, uint nMaxError, uint* pnHelpContext)
	{
		int result;
		if (szError != (char*)0 && nMaxError != 0)
		{
			*(short*)szError = 0;
		}
		if (pnHelpContext != null)
		{
			*(int*)pnHelpContext = 0;
		}
		// Works like CExceptionText_GetErrorMessage, except that the message CString sits 12 bytes
		// into the exception rather than 8.
		wcsncpy_s(szError, nMaxError, CString_GetString((ATL.be*)((nint)exception + 12)), uint.MaxValue);
		result = ((nMaxError != 0 && szError != (char*)0 && *(ushort*)szError != 0) ? 1 : 0);
		return result;
	}

	internal unsafe static int CWnd_PostMessage(CWnd* window, uint message, uint wParam, int lParam)
	{
		// Posts to the HWND at offset 32 without waiting; the return is PostMessageW's success
		// flag.
		return PostMessageW((HWND__*)(*(int*)((nint)window + 32)), message, wParam, lParam);
	}

	internal unsafe static void CWnd_GetClientRect(CWnd* window, tagRECT* lpRect)
	{
		GetClientRect((HWND__*)(*(int*)((nint)window + 32)), lpRect);
	}

	internal unsafe static void CUseExceptions_Release(CUseExceptions* useExceptions)
	{
		dwm((CUseExceptions.Handlers*)useExceptions);
	}

	internal unsafe static CRuntimeClass* CColPropDlg_GetBaseClass()
	{
		return fzd();
	}

	internal unsafe static void CColPropDlg_DoDataExchange(CColPropDlg* dialog, CDataExchange* pDX)
	{
		// The strings at 168 and 172 take the text of controls 1025 and 1026, and the same
		// controls are bound below as window objects at 200 and 328.
		DDX_Text(pDX, 1025, (ATL.bd*)((nint)dialog + 168));
		DDX_Text(pDX, 1026, (ATL.bd*)((nint)dialog + 172));
		// DDX_Radio stores the zero-based index of the selected button in the group starting at
		// 1031; CColPropDlg_UpdateControls reads this int.
		DDX_Radio(pDX, 1031, (int*)((nint)dialog + 176));
		DDX_Control(pDX, 1034, (CWnd*)((nint)dialog + 456));
		// Controls 1028 and 1029 exchange text with 180 and 184 and are also bound as windows at
		// 584 and 712, which UpdateControls switches together with control 1032 at 840.
		DDX_Text(pDX, 1028, (ATL.bd*)((nint)dialog + 180));
		DDX_Text(pDX, 1029, (ATL.bd*)((nint)dialog + 184));
		DDX_Control(pDX, 1028, (CWnd*)((nint)dialog + 584));
		DDX_Control(pDX, 1029, (CWnd*)((nint)dialog + 712));
		DDX_Control(pDX, 1032, (CWnd*)((nint)dialog + 840));
		DDX_Control(pDX, 1025, (CWnd*)((nint)dialog + 200));
		DDX_Control(pDX, 1026, (CWnd*)((nint)dialog + 328));
	}

	internal unsafe static AFX_MSGMAP* CColPropDlg_GetMessageMap(CColPropDlg* dialog)
	{
		return dwz();
	}

	internal unsafe static void Map_Destroy(std.db* map)
	{
		// A map is torn down as its underlying tree.
		Tree_Destroy((std.de*)map);
	}

	internal unsafe static void CColPropDlg_UpdateControls(CColPropDlg* dialog)
	{
		// The three windows are enabled only while the stored radio index is 2, the third button;
		// any other value disables them. The member is read rather than the buttons, so the result
		// reflects the last data exchange.
		int enable = ((*(int*)((nint)dialog + 176) == 2) ? 1 : 0);
		CWnd_EnableWindow((CWnd*)((nint)dialog + 584), enable);
		CWnd_EnableWindow((CWnd*)((nint)dialog + 712), enable);
		CWnd_EnableWindow((CWnd*)((nint)dialog + 840), enable);
	}

	internal unsafe static std.dd* Tree_End(std.de* tree, std.dd* iterator)
	{
		*(int*)((nint)iterator + 4) = 0;
		*(int*)((nint)iterator + 8) = *(int*)((nint)tree + 4);
		*(int*)iterator = *(int*)tree;
		return iterator;
	}

	internal unsafe static void Tree_Destroy(std.de* tree)
	{
		dxv((std.dm*)tree, (std.dn*)tree);
		// The 8-byte proxy in word 0 is freed only after dxv has run on the tree.
		delete((void*)(*(int*)tree), 8u);
	}

	internal unsafe static std.db* Map_Construct(std.db* map)
	{
		*(int*)map = 0;
		*(int*)((nint)map + 4) = 0;
		*(int*)((nint)map + 8) = 0;
		Tree_AllocSentinelAndProxy((std.de*)map);
		return map;
	}

	internal unsafe static std.dk* TreeIterator_CopyConstruct(std.dk* iterator, std.dk* other)
	{
		*(int*)((nint)iterator + 4) = 0;
		*(int*)iterator = *(int*)other;
		*(int*)((nint)iterator + 8) = *(int*)((nint)other + 8);
		return iterator;
	}

	internal unsafe static std.dk* TreeIterator_Construct(std.dk* iterator, std.dl* _Pnode, std.dm* _Plist)
	{
		*(int*)iterator = 0;
		*(int*)((nint)iterator + 4) = 0;
		*(int*)((nint)iterator + 8) = (int)_Pnode;
		// A null _Plist gives an iterator with no proxy; otherwise word 0 takes the container's
		// first word, its proxy.
		if (_Plist != null)
		{
			*(int*)iterator = *(int*)_Plist;
		}
		else
		{
			*(int*)iterator = 0;
		}
		return iterator;
	}

	internal unsafe static std.de* Tree_Construct(std.de* tree, std.dq* _Parg)
	{
		*(int*)tree = 0;
		*(int*)((nint)tree + 4) = 0;
		*(int*)((nint)tree + 8) = 0;
		Tree_AllocSentinelAndProxy(tree);
		return tree;
	}

	internal unsafe static void Tree_Erase(std.dm* tree, std.dn* _Al, std.dl* _Rootnode)
	{
		// Nodes hold links at 0, 4 and 8, flag bytes at 12 and 13 and the CString at 16, 20 bytes
		// in all. Byte 13 is set on the head node from Tree_BuyHeadNode, so reaching it ends the
		// walk. Each pass frees the subtree under the link at 8 by recursion, then steps along the
		// link at 0, so recursion depth follows only one side.
		if (*(sbyte*)((nint)_Rootnode + 13) == 0)
		{
			do
			{
				Tree_Erase(tree, _Al, (std.dl*)(*(int*)((nint)_Rootnode + 8)));
				std.dl* node = _Rootnode;
				// The next node is read before the current one is freed, since its memory is gone
				// after Tree_FreeNode.
				_Rootnode = (std.dl*)(*(int*)_Rootnode);
				Tree_FreeNode(_Al, node);
			}
			while (*(sbyte*)((nint)_Rootnode + 13) == 0);
		}
	}

	internal unsafe static void Tree_FreeNode(std.dn* _Al, std.dl* _Ptr)
	{
		// The CString is destroyed before its 20-byte node is released, so the string's own buffer
		// is freed first.
		CString_Destroy((ATL.bd*)((nint)_Ptr + 16));
		delete((void*)_Ptr, 20u);
	}

	internal unsafe static std.dl* Tree_BuyHeadNode(std.dn* _Al)
	{
		std.dl* node = TreeNode_Allocate(_Al, 1u);
		*(int*)node = (int)node;
		*(int*)((nint)node + 4) = (int)node;
		*(int*)((nint)node + 8) = (int)node;
		*(sbyte*)((nint)node + 12) = 1;
		*(sbyte*)((nint)node + 13) = 1;
		return node;
	}

	internal unsafe static void ContainerProxyGuard_Destroy(std.dr* guard)
	{
		uint proxy = (uint)(*(int*)guard);
		// The proxy is freed only while word 0 is still non-zero, so zeroing that word before
		// destruction leaves the proxy with the container.
		if (proxy != 0)
		{
			delete((void*)proxy, 8u);
		}
	}

	internal unsafe static std.dr* ContainerProxyGuard_Construct(std.dr* guard, std.dp* _Al_, std._Container_base12* _Mycont)
	{
		*(int*)guard = 0;
		*(int*)((nint)guard + 4) = (int)_Al_;
		// The guard records the proxy before linking it, so a throw in a later step still frees
		// it; proxy and container then point at each other and the proxy's second word starts
		// null.
		std._Container_proxy* proxy = ContainerProxy_Allocate(_Al_, 1u);
		*(int*)guard = (int)proxy;
		*(int*)proxy = (int)_Mycont;
		*(int*)((nint)proxy + 4) = 0;
		*(int*)_Mycont = (int)proxy;
		return guard;
	}

	internal unsafe static std._Container_proxy* ContainerProxy_Allocate(std.dp* allocator, uint _Count)
	{
		// 536870911 × 8 = 4294967288 is the largest byte size below 2^32, so larger counts throw
		// before the shift could wrap.
		if (_Count > 536870911)
		{
			ThrowBadArrayNewLength();
		}
		uint byteCount;
		void* block;
		// A zero count gives null without allocating; 4096 bytes or more go through
		// AllocateAligned and smaller sizes straight to @new. Each of the other _Allocate methods
		// here splits the same way.
		if ((byteCount = _Count << 3) == 0)
		{
			block = null;
		}
		else if (byteCount >= 4096)
		{
			block = AllocateAligned(byteCount);
		}
		else
		{
			block = @new(byteCount);
		}
		return (std._Container_proxy*)block;
	}

	internal unsafe static std.dl* TreeNode_Allocate(std.dn* allocator, uint _Count)
	{
		// 214748364 × 20 = 4294967280 is the last product below 2^32, so this check keeps the
		// multiply from wrapping.
		if (_Count > 214748364)
		{
			ThrowBadArrayNewLength();
		}
		uint byteCount;
		void* block;
		if ((byteCount = _Count * 20) == 0)
		{
			block = null;
		}
		else if (byteCount >= 4096)
		{
			block = AllocateAligned(byteCount);
		}
		else
		{
			block = @new(byteCount);
		}
		return (std.dl*)block;
	}

	internal unsafe static void* AllocateAligned(uint _Bytes)
	{
		// The 35 extra bytes cover up to 31 bytes of padding to a 32-byte boundary plus a 4-byte
		// slot for the raw address. If the sum wraps, it comes out no larger than _Bytes, which
		// this test catches.
		uint blockSize = _Bytes + 35u;
		if (blockSize <= _Bytes)
		{
			ThrowBadArrayNewLength();
		}
		uint block = (uint)@new(blockSize);
		if (block == 0u)
		{
			// A null block is never returned; _invoke_watson is called instead.
			_invoke_watson(null, null, null, 0u, 0u);
		}
		// Adding 35 and clearing the low five bits lands on a 32-byte boundary at least 4 bytes
		// past the raw block: a block at 0x1004 gives 0x1020, with the raw address stored at
		// 0x101C.
		void* aligned = (void*)((block + 35u) & 4294967264u);
		*(int*)((nint)aligned - 4) = (int)block;
		return aligned;
	}

	internal unsafe static void delete(void* pointer, void* place, j.__clr_placement_new_t tag)
	{
	}

	internal static double Round(double fA, double fStep)
	{
		// Rounds to the nearest multiple of fStep with halves going away from zero; a step at or
		// below PRECISION2 leaves fA unchanged. With fStep 1, 2.5 gives Floor(3.0) = 3 and -2.5
		// gives Ceiling(-3.0) = -3; with fStep 5, 7 gives Floor(9.5 / 5) × 5 = 5. Zero takes the
		// second branch and stays 0.
		if (fStep > PRECISION2)
		{
			if (fA > 0.0)
			{
				fA = Math.Floor((fStep * 0.5 + fA) / fStep) * fStep;
			}
			else
			{
				fA = Math.Ceiling((fA - fStep * 0.5) / fStep) * fStep;
			}
		}
		return fA;
	}

	internal unsafe static CObject* CCurvesView_CreateObject()
	{
		// Same pattern as CChildFrame_CreateObject: 176 raw bytes, dyo constructs, and the block
		// goes back through CObject_OperatorDelete only if dyo throws.
		CCurvesView* view = (CCurvesView*)@new(176u);
		bool constructed = false;
		CCurvesView* result;
		try
		{
			result = (view != null) ? dyo(view) : null;
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&CObject_OperatorDelete), (void*)view);
			}
		}
		return (CObject*)result;
	}

	internal unsafe static CRuntimeClass* CCurvesView_GetBaseClass()
	{
		return fym();
	}

	internal unsafe static AFX_MSGMAP* CCurvesView_GetMessageMap(CCurvesView* view)
	{
		return dys();
	}

	internal unsafe static tagPOINT* PointVector_At(std.dx* vector, uint _Pos)
	{
		int first = *(int*)((nint)vector + 4);
		// Vectors hold the proxy in word 0 and the first, last and end-of-capacity pointers at 4,
		// 8 and 12. The index is checked against (last - first) / 8, the count of 8-byte points;
		// an index at or past the end calls _invoke_watson, and an empty vector rejects every
		// index.
		if (_Pos >= (uint)(*(int*)((nint)vector + 8) - first >> 3))
		{
			_invoke_watson(null, null, null, 0u, 0u);
		}
		return (tagPOINT*)((int)(_Pos * 8u) + first);
	}

	internal unsafe static void PointVector_Destroy(std.dx* vector)
	{
		// Elements are released first; the proxy word is then cleared and its 8-byte block
		// deleted.
		PointVector_Tidy(vector);
		std._Container_proxy* proxy = (std._Container_proxy*)(*(int*)vector);
		*(int*)vector = 0;
		delete((void*)proxy, 8u);
	}

	internal unsafe static int* IntVector_At(std.ca* vector, uint _Pos)
	{
		int first = *(int*)((nint)vector + 4);
		// The shift by 2 turns the byte span into a count of 4-byte ints.
		if (_Pos >= (uint)(*(int*)((nint)vector + 8) - first >> 2))
		{
			_invoke_watson(null, null, null, 0u, 0u);
		}
		return (int*)((int)(_Pos * 4u) + first);
	}

	internal unsafe static void IntVector_Destroy(std.ca* vector)
	{
		IntVector_Tidy(vector);
		std._Container_proxy* proxy = (std._Container_proxy*)(*(int*)vector);
		*(int*)vector = 0;
		delete((void*)proxy, 8u);
	}

	internal unsafe static CCurvesView.Contour* ContourVector_At(std.eb* vector, uint _Pos)
	{
		int first = *(int*)((nint)vector + 4);
		// Contours are 48 bytes, so the count needs a real division instead of a shift.
		if (_Pos >= (uint)((*(int*)((nint)vector + 8) - first) / 48))
		{
			_invoke_watson(null, null, null, 0u, 0u);
		}
		return (CCurvesView.Contour*)((int)(_Pos * 48u) + first);
	}

	internal unsafe static void ContourVector_Clear(std.eb* vector)
	{
		uint first = (uint)(*(int*)((nint)vector + 4));
		uint last = (uint)(*(int*)((nint)vector + 8));
		// Each contour gets ebb(contour, 0) from first to last, then last moves back to first; the
		// buffer and its capacity are kept.
		if (first != last)
		{
			CCurvesView.Contour* end = (CCurvesView.Contour*)last;
			CCurvesView.Contour* contour = (CCurvesView.Contour*)first;
			if (contour != end)
			{
				do
				{
					ebb(contour, 0u);
					contour = (CCurvesView.Contour*)((nint)contour + 48);
				}
				while (contour != end);
			}
			*(int*)((nint)vector + 8) = *(int*)((nint)vector + 4);
		}
	}

	internal unsafe static void ContourVector_Destroy(std.eb* vector)
	{
		ean(vector);
		std._Container_proxy* proxy = (std._Container_proxy*)(*(int*)vector);
		*(int*)vector = 0;
		delete((void*)proxy, 8u);
	}

	internal unsafe static double* DoubleVector_At(std.ec* vector, uint _Pos)
	{
		int first = *(int*)((nint)vector + 4);
		if (_Pos >= (uint)(*(int*)((nint)vector + 8) - first >> 3))
		{
			_invoke_watson(null, null, null, 0u, 0u);
		}
		return (double*)((int)(_Pos * 8u) + first);
	}

	internal unsafe static Point2D* Point2DVector_Back(std.ed* vector)
	{
		uint last = (uint)(*(int*)((nint)vector + 8));
		// An empty vector, where first equals last, calls _invoke_watson; otherwise the last
		// 16-byte Point2D begins 16 bytes before last.
		if (*(int*)((nint)vector + 4) == (int)last)
		{
			_invoke_watson(null, null, null, 0u, 0u);
		}
		return (Point2D*)(last - 16u);
	}

	internal unsafe static Point2D* Point2DVector_At(std.ed* vector, uint _Pos)
	{
		int first = *(int*)((nint)vector + 4);
		if (_Pos >= (uint)(*(int*)((nint)vector + 8) - first >> 4))
		{
			_invoke_watson(null, null, null, 0u, 0u);
		}
		return (Point2D*)((int)(_Pos * 16u) + first);
	}

	internal unsafe static std.ed* Point2DVector_Assign(std.ed* vector, std.ed* _Right)
	{
		// Self-assignment returns without copying; otherwise all (last - first) / 16 values of
		// _Right are copied.
		if (vector == _Right)
		{
			return vector;
		}
		int first = *(int*)((nint)_Right + 4);
		Point2DVector_AssignRange(vector, (Point2D*)first, (uint)(*(int*)((nint)_Right + 8) - first >> 4));
		return vector;
	}

	internal unsafe static void ContourVector_Resize(std.eb* vector, uint _Newsize, std._Value_init_tag* _Val)
	{
		int last = *(int*)((nint)vector + 8);
		int first = *(int*)((nint)vector + 4);
		uint size = (uint)((last - first) / 48);
		// Shrinking runs ebb on each contour from the new end to the old last, then moves last
		// back. Growing past capacity goes to eaq, growing within it lets ear build the new
		// elements after last and return the new last, and an equal size changes nothing. With 5
		// contours and _Newsize 3, elements 3 and 4 are released and last becomes first + 144.
		if (_Newsize < size)
		{
			CCurvesView.Contour* newLast = (CCurvesView.Contour*)((int)(_Newsize * 48u) + first);
			CCurvesView.Contour* end = (CCurvesView.Contour*)last;
			CCurvesView.Contour* contour;
			if ((contour = newLast) != end)
			{
				do
				{
					ebb(contour, 0u);
					contour = (CCurvesView.Contour*)((nint)contour + 48);
				}
				while (contour != end);
			}
			*(int*)((nint)vector + 8) = (int)newLast;
		}
		else if (_Newsize > size)
		{
			if (_Newsize > (uint)((*(int*)((nint)vector + 12) - first) / 48))
			{
				eaq(vector, _Newsize, _Val);
			}
			else
			{
				*(int*)((nint)vector + 8) = (int)ear((CCurvesView.Contour*)last, _Newsize - size, (std.ee*)vector);
			}
		}
	}

	internal unsafe static void ContainerBase_AllocProxy(std._Container_base12* container, std.dp* _Al)
	{
		// The proxy and the container are linked both ways, and the proxy's second word starts
		// null.
		std._Container_proxy* proxy = ContainerProxy_Allocate(_Al, 1u);
		*(int*)proxy = (int)container;
		*(int*)((nint)proxy + 4) = 0;
		*(int*)container = (int)proxy;
		*(int*)proxy = (int)container;
	}

	internal unsafe static void DoubleVector_Resize(std.ec* vector, uint _Newsize, std._Value_init_tag* _Val)
	{
		int last = *(int*)((nint)vector + 8);
		int first = *(int*)((nint)vector + 4);
		uint size = (uint)(last - first >> 3);
		// Doubles need no per-element release, so shrinking only moves last: _Newsize 2 puts it at
		// first + 16. Growing within capacity lets eat fill from last, and past capacity goes to
		// eas.
		if (_Newsize < size)
		{
			*(int*)((nint)vector + 8) = (int)_Newsize * 8 + first;
		}
		else if (_Newsize > size)
		{
			if (_Newsize > (uint)(*(int*)((nint)vector + 12) - first >> 3))
			{
				eas(vector, _Newsize, _Val);
			}
			else
			{
				*(int*)((nint)vector + 8) = (int)eat((double*)last, _Newsize - size, (std.ei*)vector);
			}
		}
	}

	internal unsafe static void Point2DVector_Resize(std.ed* vector, uint _Newsize, std._Value_init_tag* _Val)
	{
		int last = *(int*)((nint)vector + 8);
		int first = *(int*)((nint)vector + 4);
		uint size = (uint)(last - first >> 4);
		// Same scheme for 16-byte Point2D values; shrinking to 3 puts last at first + 48.
		if (_Newsize < size)
		{
			*(int*)((nint)vector + 8) = (int)_Newsize * 16 + first;
		}
		else if (_Newsize > size)
		{
			if (_Newsize > (uint)(*(int*)((nint)vector + 12) - first >> 4))
			{
				eau(vector, _Newsize, _Val);
			}
			else
			{
				*(int*)((nint)vector + 8) = (int)eav((Point2D*)last, _Newsize - size, (std.ef*)vector);
			}
		}
	}

	internal unsafe static void Point2DVector_AssignRange(std.ed* vector, Point2D* _First, uint _Newsize)
	{
		int first = *(int*)((nint)vector + 4);
		// Past capacity, eba takes the vector and all values are copied to the first pointer it
		// leaves. Above the current size, the existing slots are overwritten and the rest is
		// appended at last. Otherwise the first _Newsize slots are overwritten and last moves
		// back. With size 3, capacity 8 and _Newsize 5, three values overwrite the old ones, two
		// follow, and last ends at first + 80.
		if (_Newsize > (uint)(*(int*)((nint)vector + 12) - first >> 4))
		{
			eba(vector, _Newsize);
			int newFirst = *(int*)((nint)vector + 4);
			*(int*)((nint)vector + 8) = (int)Point2D_UninitializedCopyN(_First, _Newsize, (Point2D*)newFirst, (std.ef*)vector);
		}
		else
		{
			uint size = (uint)(*(int*)((nint)vector + 8) - first >> 4);
			if (_Newsize > size)
			{
				Point2D_CopyN(_First, size, (Point2D*)first);
				_First = (Point2D*)((int)(size * 16u) + (nint)_First);
				int last = *(int*)((nint)vector + 8);
				*(int*)((nint)vector + 8) = (int)Point2D_UninitializedCopyN(_First, _Newsize - size, (Point2D*)last, (std.ef*)vector);
			}
			else
			{
				Point2D* newLast = (Point2D*)((int)(_Newsize * 16u) + first);
				Point2D_CopyN(_First, _Newsize, (Point2D*)first);
				*(int*)((nint)vector + 8) = (int)newLast;
			}
		}
	}

	internal unsafe static Point2D* Point2D_UninitializedCopyN(Point2D* _First, uint _Count, Point2D* _Dest, std.ef* _Al)
	{
		// Point2D values are copied as raw bytes, so the destination slots need no constructor;
		// the return is one past the last written element.
		Point2D_CopyN(_First, _Count, _Dest);
		return (Point2D*)((int)(_Count * 16u) + (nint)_Dest);
	}

	internal unsafe static Point2D* Point2D_CopyN(Point2D* _First, uint _Object_count, Point2D* _Dest)
	{
		uint byteCount = _Object_count * 16u;
		// memmove allows source and destination to overlap, so copying within one buffer is
		// allowed.
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (Point2D*)((int)byteCount + (nint)_Dest);
	}

	internal unsafe static void PointVectorGuard_Destroy(std.ej* guard)
	{
		uint vector = (uint)(*(int*)guard);
		// The vector is tidied only when the guard's word is non-zero, so clearing that word first
		// leaves the vector's buffer alone.
		if (vector != 0)
		{
			PointVector_Tidy((std.dx*)vector);
		}
	}

	internal unsafe static void IntVectorGuard_Destroy(std.ek* guard)
	{
		uint vector = (uint)(*(int*)guard);
		if (vector != 0)
		{
			IntVector_Tidy((std.ca*)vector);
		}
	}

	internal unsafe static void ContourRange_EmplaceDefault(std.en* range)
	{
		// The element is built before word 4 advances by 48, so a throwing construction leaves it
		// outside the range and ContourRange_Destroy releases only finished contours.
		eck(*(int*)((nint)range + 8), *(int*)((nint)range + 4));
		*(int*)((nint)range + 4) = *(int*)((nint)range + 4) + 48;
	}

	internal unsafe static double* Double_UninitializedCopy(double* _First, double* _Last, double* _Dest, std.ei* _Al)
	{
		Double_Copy(_First, _Last, _Dest);
		// The end is rebuilt from the element count: (last - first) / 8 doubles, each 8 bytes past
		// _Dest.
		return (double*)((((nint)_Last - (nint)_First) >> 3) * 8 + (nint)_Dest);
	}

	internal unsafe static Point2D* Point2D_UninitializedCopy(Point2D* _First, Point2D* _Last, Point2D* _Dest, std.ef* _Al)
	{
		Point2D_Copy(_First, _Last, _Dest);
		return (Point2D*)((((nint)_Last - (nint)_First) >> 4) * 16 + (nint)_Dest);
	}

	internal unsafe static void TrivialRangeGuard_Release(std.eo* guard)
	{
	}

	internal unsafe static void ContourRange_Destroy(std.en* range)
	{
		CCurvesView.Contour* end = (CCurvesView.Contour*)(*(int*)((nint)range + 4));
		// Releases each contour from word 0 up to word 4, the span the Emplace methods have
		// completed; no memory is freed here.
		CCurvesView.Contour* contour = (CCurvesView.Contour*)(*(int*)range);
		if (contour != end)
		{
			do
			{
				ebb(contour, 0u);
				contour = (CCurvesView.Contour*)((nint)contour + 48);
			}
			while (contour != end);
		}
	}

	internal unsafe static void TrivialGuard_Release(std.em* guard)
	{
	}

	internal unsafe static void PointVector_Buy(std.dx* vector, uint _Newcapacity)
	{
		// A new buffer leaves the vector empty: first and last both point at the block, and the
		// capacity end lies 8 bytes per element past it.
		tagPOINT* block = Point_Allocate((std.dy*)vector, _Newcapacity);
		*(int*)((nint)vector + 4) = (int)block;
		*(int*)((nint)vector + 8) = (int)block;
		*(int*)((nint)vector + 12) = (int)((int)_Newcapacity * 8 + (nint)block);
	}

	internal unsafe static uint PointVector_MaxSize(std.dx* vector)
	{
		return 536870911u;
	}

	internal unsafe static void IntVector_Buy(std.ca* vector, uint _Newcapacity)
	{
		int* block = Int_Allocate((std.ea*)vector, _Newcapacity);
		*(int*)((nint)vector + 4) = (int)block;
		*(int*)((nint)vector + 8) = (int)block;
		*(int*)((nint)vector + 12) = (int)((int)_Newcapacity * 4 + (nint)block);
	}

	internal unsafe static uint IntVector_MaxSize(std.ca* vector)
	{
		// 1073741823 × 4 = 4294967292, the largest int count whose byte size stays below 2^32.
		return 1073741823u;
	}

	internal unsafe static uint ContourVector_CalculateGrowth(std.eb* vector, uint _Newsize)
	{
		// Capacity grows by half, so 10 becomes 15; a larger request is used as is, so 10 asked to
		// hold 20 becomes 20. When capacity plus half would pass the maximum, the maximum is
		// returned, which also keeps the sum from overflowing.
		uint capacity = (uint)((*(int*)((nint)vector + 12) - *(int*)((nint)vector + 4)) / 48);
		uint maxSize = ContourVector_MaxSize(vector);
		uint half = capacity >> 1;
		if (capacity > maxSize - half)
		{
			return maxSize;
		}
		uint geometric = half + capacity;
		uint newCapacity;
		if (geometric < _Newsize)
		{
			newCapacity = _Newsize;
		}
		else
		{
			newCapacity = geometric;
		}
		return newCapacity;
	}

	internal unsafe static uint ContourVector_MaxSize(std.eb* vector)
	{
		// 89478485 × 48 = 4294967280, the largest contour count whose byte size fits in 32 bits;
		// Contour_Allocate uses the same limit.
		return 89478485u;
	}

	internal unsafe static uint DoubleVector_CalculateGrowth(std.ec* vector, uint _Newsize)
	{
		// Same growth rule for doubles, capped at 536870911.
		uint capacity = (uint)(*(int*)((nint)vector + 12) - *(int*)((nint)vector + 4) >> 3);
		uint maxSize = DoubleVector_MaxSize(vector);
		uint half = capacity >> 1;
		if (capacity > maxSize - half)
		{
			return maxSize;
		}
		uint geometric = half + capacity;
		uint newCapacity;
		if (geometric < _Newsize)
		{
			newCapacity = _Newsize;
		}
		else
		{
			newCapacity = geometric;
		}
		return newCapacity;
	}

	internal unsafe static uint DoubleVector_MaxSize(std.ec* vector)
	{
		return 536870911u;
	}

	internal unsafe static void DoubleVector_Destroy(std.ec* vector)
	{
		eco(vector);
		std._Container_proxy* proxy = (std._Container_proxy*)(*(int*)vector);
		*(int*)vector = 0;
		delete((void*)proxy, 8u);
	}

	internal unsafe static void Point2DVector_Buy(std.ed* vector, uint _Newcapacity)
	{
		Point2D* block = Point2D_Allocate((std.ef*)vector, _Newcapacity);
		*(int*)((nint)vector + 4) = (int)block;
		*(int*)((nint)vector + 8) = (int)block;
		*(int*)((nint)vector + 12) = (int)((int)_Newcapacity * 16 + (nint)block);
	}

	internal unsafe static uint Point2DVector_CalculateGrowth(std.ed* vector, uint _Newsize)
	{
		// Same growth rule for Point2D values, capped at 268435455.
		uint capacity = (uint)(*(int*)((nint)vector + 12) - *(int*)((nint)vector + 4) >> 4);
		uint maxSize = Point2DVector_MaxSize(vector);
		uint half = capacity >> 1;
		if (capacity > maxSize - half)
		{
			return maxSize;
		}
		uint geometric = half + capacity;
		uint newCapacity;
		if (geometric < _Newsize)
		{
			newCapacity = _Newsize;
		}
		else
		{
			newCapacity = geometric;
		}
		return newCapacity;
	}

	internal unsafe static uint Point2DVector_MaxSize(std.ed* vector)
	{
		return 268435455u;
	}

	internal unsafe static void Point2DVector_Destroy(std.ed* vector)
	{
		ecq(vector);
		std._Container_proxy* proxy = (std._Container_proxy*)(*(int*)vector);
		*(int*)vector = 0;
		delete((void*)proxy, 8u);
	}

	internal unsafe static void ContourRange_EmplaceCopy(std.en* range, CCurvesView.Contour* _Obj)
	{
		// The copy is placed at word 4 before it advances, so a throwing copy leaves the range end
		// unchanged.
		ecw(*(int*)((nint)range + 4), _Obj);
		*(int*)((nint)range + 4) = *(int*)((nint)range + 4) + 48;
	}

	internal unsafe static double* Double_Copy(double* _First, double* _Last, double* _Dest)
	{
		// The byte span is the pointer difference itself and memmove copies it with overlap
		// allowed; the return is _Dest plus that span.
		uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (double*)((int)byteCount + (nint)_Dest);
	}

	internal unsafe static Point2D* Point2D_Copy(Point2D* _First, Point2D* _Last, Point2D* _Dest)
	{
		uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
		memmove((void*)_Dest, (void*)_First, byteCount);
		return (Point2D*)((int)byteCount + (nint)_Dest);
	}

	internal unsafe static CCurvesView.Contour* Contour_Allocate(std.ee* allocator, uint _Count)
	{
		// Counts above this limit are refused before the multiply by 48 could wrap past 2^32.
		if (_Count > 89478485)
		{
			ThrowBadArrayNewLength();
		}
		uint byteCount;
		void* block;
		if ((byteCount = _Count * 48) == 0)
		{
			block = null;
		}
		else if (byteCount >= 4096)
		{
			block = AllocateAligned(byteCount);
		}
		else
		{
			block = @new(byteCount);
		}
		return (CCurvesView.Contour*)block;
	}

	internal unsafe static double* Double_Allocate(std.ei* allocator, uint _Count)
	{
		if (_Count > 536870911)
		{
			ThrowBadArrayNewLength();
		}
		uint byteCount;
		void* block;
		if ((byteCount = _Count << 3) == 0)
		{
			block = null;
		}
		else if (byteCount >= 4096)
		{
			block = AllocateAligned(byteCount);
		}
		else
		{
			block = @new(byteCount);
		}
		return (double*)block;
	}

	internal unsafe static Point2D* Point2D_Allocate(std.ef* allocator, uint _Count)
	{
		// 268435455 × 16 = 4294967280 still fits in 32 bits, so this check keeps the multiply from
		// wrapping.
		if (_Count > 268435455)
		{
			ThrowBadArrayNewLength();
		}
		uint byteCount;
		void* block;
		if ((byteCount = _Count * 16) == 0)
		{
			block = null;
		}
		else if (byteCount >= 4096)
		{
			block = AllocateAligned(byteCount);
		}
		else
		{
			block = @new(byteCount);
		}
		return (Point2D*)block;
	}
}

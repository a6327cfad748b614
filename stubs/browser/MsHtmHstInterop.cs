// Stand-in for the Internet Explorer control's host interop (MsHtmHstInterop): the UI handler and
// data object interfaces that the program implements, their structures, and ICustomDoc, through
// which a document takes the handler. The opaque interfaces are only passed along.
using System;
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    public interface ICustomDoc
    {
        void SetUIHandler(IDocHostUIHandler pUIHandler);
    }

    public interface IDocHostUIHandler
    {
        void ShowContextMenu(uint dwID, ref tagPOINT ppt, [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved,
            [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);
        void GetHostInfo(ref _DOCHOSTUIINFO pInfo);
        void ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget,
            IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc);
        void HideUI();
        void UpdateUI();
        void EnableModeless(int fEnable);
        void OnDocWindowActivate(int fActivate);
        void OnFrameWindowActivate(int fActivate);
        void ResizeBorder(ref tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow);
        void TranslateAccelerator(ref tagMSG lpMsg, ref Guid pguidCmdGroup, uint nCmdID);
        void GetOptionKeyPath(out string pchKey, uint dw);
        void GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);
        void GetExternal(out object ppDispatch);
        void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut);
        void FilterDataObject(IDataObject pDO, out IDataObject ppDORet);
    }

    public interface IDataObject
    {
        void RemoteGetData(ref tagFORMATETC pformatetcIn, IntPtr pRemoteMedium);
        void RemoteGetDataHere(ref tagFORMATETC pformatetc, IntPtr pRemoteMedium);
        void QueryGetData(ref tagFORMATETC pformatetc);
        void GetCanonicalFormatEtc(ref tagFORMATETC pformatectIn, out tagFORMATETC pformatetcOut);
        void RemoteSetData(ref tagFORMATETC pformatetc, IntPtr pmedium, int fRelease);
        void EnumFormatEtc(uint dwDirection, out IEnumFORMATETC ppenumFormatEtc);
        void DAdvise(ref tagFORMATETC pformatetc, uint advf, IAdviseSink pAdvSink, out uint pdwConnection);
        void DUnadvise(uint dwConnection);
        void EnumDAdvise(out IEnumSTATDATA ppenumAdvise);
    }

    public interface IDropTarget { }
    public interface IOleInPlaceUIWindow { }
    public interface IOleInPlaceActiveObject { }
    public interface IOleCommandTarget { }
    public interface IOleInPlaceFrame { }
    public interface IAdviseSink { }
    public interface IEnumSTATDATA { }
    public interface IEnumFORMATETC { }

    public struct tagFORMATETC
    {
        public IntPtr cfFormat;
        public IntPtr ptd;
        public uint dwAspect;
        public int lindex;
        public uint tymed;
    }

    public struct tagPOINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Empty here, where the Windows structure holds left, top, right and bottom.
    /// </summary>
    public struct tagRECT { }

    public struct tagMSG
    {
        public IntPtr hwnd;
        public uint message;
        public uint wParam;
        public int lParam;
    }

    /// <summary>
    /// Only dwFlags is kept; the Windows structure also has cbSize, dwDoubleClick and the host's
    /// CSS and namespace strings, so the layout differs from the native one.
    /// </summary>
    public struct _DOCHOSTUIINFO
    {
        public uint dwFlags;
    }
}

/*
 * Exposes a Windows Forms DataObject through the MsHtmHstInterop IDataObject interface by
 * forwarding each call to the object's System.Runtime.InteropServices.ComTypes IDataObject
 * implementation. Each method converts the incoming tagFORMATETC with convert, calls the wrapped
 * object, and casts or converts the outputs back. It then ends with a WinAPI call: ComResultValue
 * where the wrapped call returns a code, ComResultSuccess where it does not. The Remote methods
 * move STGMEDIUM structures through raw pointers with Marshal.
 */
using System;
using MsHtmHstInterop;
using c=System.Runtime.InteropServices.ComTypes;
using w=System.Windows.Forms;
using DORDANOR.data;

namespace DORDANOR.visualize.helpers
{
    public class DataObjectHelper : MsHtmHstInterop.IDataObject
    {

        private System.Runtime.InteropServices.ComTypes.IDataObject obj;

        public DataObjectHelper(w.DataObject obj)
        {
            this.obj = obj;
        }

        /// <summary>
        /// The interop struct carries the clipboard format in an IntPtr, which is narrowed to
        /// short. In the default unchecked context, 0xC123 (49443) becomes -16093, the same 16
        /// bits.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.FORMATETC convert(tagFORMATETC tfe)
        {
            return new c.FORMATETC() {
            cfFormat = (short)(tfe.cfFormat.ToInt32()),
            dwAspect = (c.DVASPECT)tfe.dwAspect,
            lindex = tfe.lindex,
            ptd = tfe.ptd,
            tymed = (c.TYMED) tfe.tymed
            };
        }

        /// <summary>
        /// The enum fields are cast to uint bit for bit.
        /// </summary>
        private MsHtmHstInterop.tagFORMATETC convert(System.Runtime.InteropServices.ComTypes.FORMATETC tfe)
        {
            return new MsHtmHstInterop.tagFORMATETC() {
                cfFormat = new IntPtr(tfe.cfFormat),
                dwAspect = (uint)tfe.dwAspect,
                lindex =  tfe.lindex,
                ptd = tfe.ptd,
                tymed = (uint)tfe.tymed
            };
        }

        void IDataObject.DAdvise(ref tagFORMATETC pformatetc, uint advf, IAdviseSink pAdvSink, out uint pdwConnection)
        {
            c.FORMATETC fe = convert(pformatetc);
            c.ADVF flags = (c.ADVF)advf;
            c.IAdviseSink sink = (c.IAdviseSink)pAdvSink;
            int id;
            int rv = obj.DAdvise(ref fe, flags, sink, out id);
            pdwConnection = (uint) id;
            // The connection id is stored in the out parameter before the result code is reported.
            WinAPI.ComResultValue(rv);            
        }

        void IDataObject.DUnadvise(uint dwConnection)
        {
            // The ComTypes DUnadvise returns no code, so success is reported unless it throws.
            obj.DUnadvise((int)dwConnection);
            WinAPI.ComResultSuccess();
        }

        void IDataObject.EnumDAdvise(out IEnumSTATDATA ppenumAdvise)
        {
            c.IEnumSTATDATA ienum;
            int rv = obj.EnumDAdvise(out ienum);
            ppenumAdvise = (IEnumSTATDATA)ienum;
            WinAPI.ComResultValue(rv);
        }

        void IDataObject.EnumFormatEtc(uint dwDirection, out IEnumFORMATETC ppenumFormatEtc)
        {
            // EnumFormatEtc also returns no code; its enumerator is cast to the interop interface
            // type.
            c.IEnumFORMATETC ienum =  obj.EnumFormatEtc((c.DATADIR)dwDirection);
            ppenumFormatEtc = (IEnumFORMATETC)ienum;
            WinAPI.ComResultSuccess();
        }

        void IDataObject.GetCanonicalFormatEtc(ref tagFORMATETC pformatectIn, out tagFORMATETC pformatetcOut)
        {            
            c.FORMATETC fe = convert(pformatectIn);
            c.FORMATETC res;
            int rv = obj.GetCanonicalFormatEtc(ref fe, out res);
            pformatetcOut = convert(res);
            WinAPI.ComResultValue(rv);
        }

        void IDataObject.QueryGetData(ref tagFORMATETC pformatetc)
        {
            c.FORMATETC fe = convert(pformatetc);
            int rv = obj.QueryGetData(ref fe);
            WinAPI.ComResultValue(rv);
        }

        void IDataObject.RemoteGetData(ref tagFORMATETC pformatetcIn, IntPtr pRemoteMedium)
        {
            c.FORMATETC fe = convert(pformatetcIn);
            c.STGMEDIUM med = new c.STGMEDIUM();
            // The medium fetched from the wrapped object is copied into the caller's buffer at
            // pRemoteMedium.
            obj.GetData(ref fe, out med);
            // The last argument leaves whatever was already at the target pointer untouched before
            // the copy.
            System.Runtime.InteropServices.Marshal.StructureToPtr(med, pRemoteMedium, false);
            WinAPI.ComResultSuccess();
        }

        void IDataObject.RemoteGetDataHere(ref tagFORMATETC pformatetc, IntPtr pRemoteMedium)
        {
            c.FORMATETC fe = convert(pformatetc);
            c.STGMEDIUM med = new c.STGMEDIUM();
            // The caller's medium is read from the pointer so GetDataHere can write into the
            // storage it names; the struct itself is not copied back.
            med = (c.STGMEDIUM)System.Runtime.InteropServices.Marshal.PtrToStructure(pRemoteMedium, typeof(c.STGMEDIUM));
            obj.GetDataHere(ref fe, ref med);            
            WinAPI.ComResultSuccess();
        }

        void IDataObject.RemoteSetData(ref tagFORMATETC pformatetc, IntPtr pmedium, int fRelease)
        {
            c.FORMATETC fe = convert(pformatetc);
            c.STGMEDIUM med = new c.STGMEDIUM();
            med = (c.STGMEDIUM)System.Runtime.InteropServices.Marshal.PtrToStructure(pmedium, typeof(c.STGMEDIUM));
            // Only a positive fRelease becomes true: 1 maps to true, while 0 or any negative value
            // maps to false.
            obj.SetData(ref fe, ref med, fRelease > 0);
            WinAPI.ComResultSuccess();
        }
    }
}

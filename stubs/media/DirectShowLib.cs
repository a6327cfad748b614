// Stand-in for DirectShowLib (the managed DirectShow interfaces): a filter graph that renders no
// file; its clock runs over the file's real length. Methods answer with HRESULTs as DirectShow does.
using System.IO;
using System.Runtime.InteropServices;
using MediaStandIns;

namespace DirectShowLib
{
    public enum AMSeekingSeekingFlags { NoPositioning = 0, AbsolutePositioning = 1 }

    public class DsLong
    {
        private readonly long value;
        public DsLong(long value) { this.value = value; }
        public long ToInt64() { return value; }
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) throw new COMException("DirectShow error " + hr.ToString("X8"), hr);
        }
    }

    public interface IGraphBuilder { int RenderFile(string lpcwstrFile, string lpcwstrPlayList); }
    public interface IMediaControl { int Run(); int Pause(); int Stop(); }
    public interface IMediaEventEx { }
    public interface IBasicAudio { }
    public interface IMediaSeeking
    {
        int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
    }
    public interface IMediaPosition
    {
        int get_Duration(out double plength);
        int get_CurrentPosition(out double pllTime);
        int put_CurrentPosition(double llTime);
        int put_Rate(double dRate);
    }

    public class FilterGraph : IGraphBuilder, IMediaControl, IMediaEventEx, IBasicAudio, IMediaSeeking, IMediaPosition
    {
        private const int VFW_E_NOT_FOUND = unchecked((int)0x80040216);
        private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
        private readonly Playback playback = new Playback();

        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
        {
            if (!File.Exists(lpcwstrFile)) return VFW_E_NOT_FOUND;
            playback.Open(lpcwstrFile);
            return 0;
        }

        public int Run()
        {
            if (playback.File == null) return E_UNEXPECTED;
            playback.Play();
            return 0;
        }

        public int Pause() { playback.Pause(); return 0; }
        public int Stop() { playback.Stop(); return 0; }

        /// <summary>
        /// The stop position and any flag other than absolute positioning are ignored, whereas
        /// DirectShow also seeks relative to the current position and sets a stop time.
        /// </summary>
        public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
        {
            // Positions are in 100 ns units.
            if (dwCurrentFlags == AMSeekingSeekingFlags.AbsolutePositioning) playback.Position = pCurrent.ToInt64() / 1e7;
            return 0;
        }

        public int get_Duration(out double plength) { plength = playback.Duration; return 0; }
        public int get_CurrentPosition(out double pllTime) { pllTime = playback.Position; return 0; }
        public int put_CurrentPosition(double llTime) { playback.Position = llTime; return 0; }
        public int put_Rate(double dRate) { playback.Rate = dRate; return 0; }
    }
}

// Stand-in for Interop.WMPLib (Windows Media Player cannot be had): the interfaces that
// AxWMPLib.AxWindowsMediaPlayer hands out as settings, Ctlcontrols and currentMedia.
namespace WMPLib
{
    public interface IWMPSettings
    {
        bool autoStart { get; set; }
        bool enableErrorDialogs { get; set; }
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
    }

    public interface IWMPMedia
    {
        double duration { get; }
    }

    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsMediaEnded = 8,
        wmppsTransitioning = 9,
        wmppsReady = 10
    }
}

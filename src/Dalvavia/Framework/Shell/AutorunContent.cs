namespace Dalvavia.Framework.Shell
{
    using System;

    /// <summary>
    /// Autorun content enumeration.
    /// </summary>
    [Flags()]
    public enum AutorunContent
    {
        /// <summary>
        /// Autorun inf found.
        /// </summary>
        AutorunInf = 2,
        /// <summary>
        /// Audio Cd Autorun.
        /// </summary>
        AutoRunAudioCd = 4,
        /// <summary>
        /// Autorun dvd movie.
        /// </summary>
        AutoRunDvdMovie = 8,
        /// <summary>
        /// Autoplay blank cd.
        /// </summary>
        AutoPlayBlankCd = 0x10,
        /// <summary>
        /// Autoplay blank dvd.
        /// </summary>
        AutoPlayBlankDvd = 0x20,
        /// <summary>
        /// Autorun unknown content.
        /// </summary>
        AutoRunUnknownContent = 0x40,
        /// <summary>
        /// Autoplay pictures.
        /// </summary>
        AutoPlayPictures = 0x80,
        /// <summary>
        /// Autoplay music.
        /// </summary>
        AutoPlayMusics = 0x100,
        /// <summary>
        /// Autoplay movies.
        /// </summary>
        AutoPlayMovies = 0x200,
        /// <summary>
        /// Autoplay vcd.
        /// </summary>
        AutoPlayVcd = 0x400,
        /// <summary>
        /// Autoplay super vcd.
        /// </summary>
        AutoPlaySuperVcd = 0x800,
        /// <summary>
        /// Autoplay Dvd Audio.
        /// </summary>
        AutoPlayDvdAudio = 0x1000,
        /// <summary>
        /// Autoplay blank bluray.
        /// </summary>
        AutoPlayBlankBluray = 0x2000,
        /// <summary>
        /// Autoplay bluray.
        /// </summary>
        AutoPlayBluray = 0x4000,
        /// <summary>
        /// Empty content.
        /// </summary>
        AutoPlayEmpty = 0,
        /// <summary>
        /// Content mask.
        /// </summary>
        ContentMask = 0x7ffe,
        /// <summary>
        /// Phase unknown.
        /// </summary>
        PhaseUnknown = 0,
        /// <summary>
        /// Phase presniff.
        /// </summary>
        PhasePresniff = 0x20000000,
        /// <summary>
        /// Phase final.
        /// </summary>
        PhaseFinal = 0x40000000,
        /// <summary>
        /// Phase mask.
        /// </summary>
        PhaseMask = 0x70000000
    }
}

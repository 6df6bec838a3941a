namespace Registration
{

    using System;
    using Microsoft.Win32;

    /// <summary>
    /// Holds two non-empty identifiers and writes them to the registry again when disposed
    /// explicitly.
    /// </summary>
    internal class GuidPairRegistration : IDisposable
    {
        private readonly Guid _windowsMediaCenter;

        private readonly Guid _windowsMediaCenterSlideShow;

        private bool _disposed;

        public GuidPairRegistration(Guid windowsMediaCenter, Guid windowsMediaCenterSlideShow)
        {
            // Empty identifiers are rejected up front so that no empty pair can ever reach the
            // registry.
            if (Guid.Empty == windowsMediaCenter || Guid.Empty == windowsMediaCenterSlideShow)
            {
                throw new ArgumentOutOfRangeException();
            }

            _windowsMediaCenter = windowsMediaCenter;
            _windowsMediaCenterSlideShow = windowsMediaCenterSlideShow;
        }

        ~GuidPairRegistration()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                // The registry is written only on explicit Dispose; the finalizer path skips it
                // and just marks the object disposed.
                if (disposing)
                {
                    SetMediaCenterProtocolHandlers(_windowsMediaCenter, _windowsMediaCenterSlideShow);
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Despite the name, this writes the value every time and always returns true.
        /// </summary>
        public bool IsRegistered()
        {
            return SetMediaCenterProtocolHandlers(_windowsMediaCenter, _windowsMediaCenterSlideShow);
        }

        public static bool EnsureRegistered(Guid windowsMediaCenter, Guid windowsMediaCenterSlideShow)
        {
            return SetMediaCenterProtocolHandlers(windowsMediaCenter, windowsMediaCenterSlideShow);
        }

        public static bool SetMediaCenterProtocolHandlers(Guid windowsMediaCenter, Guid windowsMediaCenterSlideShow)
        {
            if (Guid.Empty == windowsMediaCenter || Guid.Empty == windowsMediaCenterSlideShow)
            {
                throw new ArgumentOutOfRangeException();
            }


            // The "B" format gives braced text, for example
            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            return SetMediaCenterProtocolHandlers(
                windowsMediaCenter.ToString("B"),
                windowsMediaCenterSlideShow.ToString("B"));
        }

        private static bool SetMediaCenterProtocolHandlers(string windowsMediaCenter, string windowsMediaCenterSlideShow)
        {
            if (null == windowsMediaCenter || null == windowsMediaCenterSlideShow)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Creates the key under the current user when it is missing, so no elevation is
            // needed, and overwrites any earlier value.
            using (RegistryKey ks = Registry.CurrentUser.CreateSubKey(@"Software\Classes"))
            {
                ks.SetValue(@"ms-media-stream-id", string.Format("MCEWMDRMNDBoost;{0};{1}", windowsMediaCenter, windowsMediaCenterSlideShow));
            }

            return true;
        }
    }
}

/*
 * Writes one string value, ms-media-stream-id, under the current user's Software\Classes key. The
 * value is a fixed prefix followed by two non-empty GUIDs in braced "B" format, separated by
 * semicolons. An instance holds the GUID pair and writes it on Register and again on an explicit
 * Dispose, while the static EnsureRegistered and SetMediaCenterProtocolHandlers write it directly.
 * Every public entry rejects Guid.Empty with ArgumentOutOfRangeException.
 */
namespace Registration
{

    using System;
    using Microsoft.Win32;

    internal class GuidPairRegistration : IDisposable
    {
        private readonly Guid _applicationId;

        private readonly Guid _entryPointId;

        private bool _disposed;

        public GuidPairRegistration(Guid applicationId, Guid entryPointId)
        {
            // Rejects an empty GUID at construction, so Register and Dispose never pass one on.
            if (Guid.Empty == applicationId || Guid.Empty == entryPointId)
            {
                throw new ArgumentOutOfRangeException();
            }

            _applicationId = applicationId;
            _entryPointId = entryPointId;
        }

        /// <summary>
        /// The finalizer passes false, so garbage collection never writes to the registry.
        /// </summary>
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
            // _disposed makes repeated Dispose calls write at most once.
            if (!_disposed)
            {
                if (disposing)
                {
                    // An explicit Dispose rewrites the registry value, exactly as Register does.
                    SetMediaCenterProtocolHandlers(_applicationId, _entryPointId);
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Writes the value every time and always returns true.
        /// </summary>
        public bool Register()
        {
            return SetMediaCenterProtocolHandlers(_applicationId, _entryPointId);
        }

        /// <summary>
        /// No check for an existing value is made; the value is written every time.
        /// </summary>
        public static bool EnsureRegistered(Guid applicationId, Guid entryPointId)
        {
            return SetMediaCenterProtocolHandlers(applicationId, entryPointId);
        }

        public static bool SetMediaCenterProtocolHandlers(Guid applicationId, Guid entryPointId)
        {
            if (Guid.Empty == applicationId || Guid.Empty == entryPointId)
            {
                throw new ArgumentOutOfRangeException();
            }


            // The "B" format yields {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, so the stored value
            // reads prefix;{app};{entry}.
            return SetMediaCenterProtocolHandlers(
                applicationId.ToString("B"),
                entryPointId.ToString("B"));
        }

        private static bool SetMediaCenterProtocolHandlers(string applicationId, string entryPointId)
        {
            if (null == applicationId || null == entryPointId)
            {
                throw new ArgumentOutOfRangeException();
            }

            // CreateSubKey opens the key or creates it if absent, and the using block closes it
            // after the single write.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes"))
            {
                key.SetValue(@"ms-media-stream-id", string.Format("MCEWMDRMNDBoost;{0};{1}", applicationId, entryPointId));
            }

            // True comes back on every path that does not throw; a failed registry write surfaces
            // as an exception instead.
            return true;
        }
    }
}

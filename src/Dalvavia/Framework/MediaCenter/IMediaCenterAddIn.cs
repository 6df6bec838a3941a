using System;

namespace Dalvavia.Framework.MediaCenter
{
    /// <summary>
    /// Defines contracts that media center addin need to implements.
    /// </summary>
    public interface IMediaCenterAddIn
    {
        /// <summary>
        /// Gets the app id.
        /// </summary>
        Guid AppId { get; }
        /// <summary>
        /// Gets the entry point id.
        /// </summary>
        Guid EntryPointId { get; }
    }
}

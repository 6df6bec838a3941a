namespace Dalvavia.Framework.Shell
{
    /// <summary>
    /// Method that handle autoplay event.
    /// </summary>
    public delegate void AutoPlayEventHandler(object sender, AutoPlayEventArgs args);
}

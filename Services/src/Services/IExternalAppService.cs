namespace Services
{
    public interface IExternalAppService
    {
        /// <summary>
        /// Opens the URL outside the app; market:// URLs open the store.
        /// </summary>
        void OpenBrowser(string url);
    }
}

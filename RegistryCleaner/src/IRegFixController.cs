namespace RegistryCleaner
{
    /// <summary>
    /// Lets the library's caller decide, error by error, whether fixing goes on.
    /// </summary>
    public interface IRegFixController
    {
        /// <summary>
        /// Returns false to stop fixing before the next error.
        /// </summary>
        bool ReportWantFixError();
    }
}

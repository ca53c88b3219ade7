namespace RegistryCleaner
{
    /// <summary>
    /// The state of a registry error in the caller's list.
    /// </summary>
    public class RegInfo
    {
        #region Properties (1)

        /// <summary>
        /// The check box of the error: only errors marked true are deleted.
        /// </summary>
        public bool? Delete { get; set; }

        #endregion Properties
    }
}

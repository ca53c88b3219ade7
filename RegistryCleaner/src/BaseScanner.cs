/*
 * Abstract base for registry scanners: a subclass names itself through ScannerName, runs its scan
 * in StartScaning, and reports each path it visits through the PathChanged overloads. Those
 * overloads forward to the RegScannerMasterClass given at construction, and a null key reports
 * nothing.
 */
using Microsoft.Win32;

namespace RegistryCleaner
{
    internal abstract class BaseScanner
    {
        #region Fields (2)


        protected readonly RegScannerMasterClass RegScannerMasterClass;

        public bool MediaDriveForFix;

        #endregion Fields 

        #region Properties (1)


        public abstract string ScannerName { get; }

        #endregion Properties 

        #region Constructors (1)

        protected BaseScanner(RegScannerMasterClass master)
        {
            RegScannerMasterClass = master;
        }

        #endregion Constructors 

        #region Methods (5)

        // Public Methods (1) 

        public abstract bool StartScaning();

        // Protected Methods (4) 

        protected void PathChanged(RegistryKey key)
        {
            if (key == null) return;
            RegScannerMasterClass.InvokeScaningPathChanged(key.ToString());
        }

        protected void PathChanged(string key)
        {
            if (key == null) return;
            RegScannerMasterClass.InvokeScaningPathChanged(key);
        }

        protected void PathChanged(RegistryKey startup, string name)
        {
            if (startup == null) return;
            // Reports the path of a named entry under the key, for example Name
            // "HKEY_CURRENT_USER\Software" and name "X" give "HKEY_CURRENT_USER\Software\X"; only
            // startup is null-checked.
            RegScannerMasterClass.InvokeScaningPathChanged(startup.Name + @"\" + name);
        }
        #endregion Methods 
    }
}

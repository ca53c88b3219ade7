/*
 * Holds the reminder texts for one language, deserialized from an XML file embedded in the
 * assembly. The language comes from the lang value of a registry key under HKEY_LOCAL_MACHINE,
 * mapped to a two-letter code. Current lazily loads the texts for that code. ReloadCurrentIfNeeded
 * rereads the registry and, when the code differs from the cached one, loads the new texts and
 * pushes them into the main window on its dispatcher. Non-English texts get each null property
 * filled from the English file.
 */
using System;
using Common;
using System.IO;
using System.Reflection;

namespace ReminderSystem.Localization
{
    public class ReminderSystemLocalizedResources
    {
        #region Properties

        private static readonly Type thisType = typeof(ReminderSystemLocalizedResources);
        public static Type ThisType
        {
            get
            {
                return ReminderSystemLocalizedResources.thisType;
            }
        }

        #endregion // Properties

        #region Current localized resouces

        /// <summary>
        /// Two-letter code of the loaded texts; null until CurrentCulture or ReloadCurrentIfNeeded
        /// sets it, so a reload before any access always loads.
        /// </summary>
        private static string currentCulture = null;
        private static ReminderSystemLocalizedResources current;
        public static ReminderSystemLocalizedResources Current
        {
            get
            {
                // Loaded on first use; if loading returns null, the next access tries again.
                if (current == null)
                    current = LoadLocalizedResource(CurrentCulture);
                return current;
            }
        }

        #endregion // Current localized resouces

        #region CurrentCulture

        /// <summary>
        /// Возвращает двухбуквенное название текущего языка.
        /// <para> Возможные варианты: en, ru, de, fr, it, es.</para>
        /// </summary>
		public static string CurrentCulture
		{
			get
			{
				// Read from the registry once and cached; later registry changes are picked up
				// only by ReloadCurrentIfNeeded.
				return currentCulture ?? (currentCulture = GetLanguageFromInstall());
			}
		}


        /// <summary>Возвращает двухбуквенное название текущего языка. 
		/// <para> Возможные варианты: en, ru, de, fr, it, es.</para>
		/// </summary>
		public static string GetLanguageFromInstall()
		{
			// A missing key, a missing lang value or an unrecognized name all give en; for example
			// lang = german gives de. The key is opened read-only and closed in finally even when
			// a case returns early.
			Microsoft.Win32.RegistryKey rk = null;
			try
			{
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\CleanMyPC", false);
                if (rk != null)
				{
					object lang = rk.GetValue("lang");
					if (lang == null)
						return "en";
					string str = lang.ToString();
					switch (str)
					{
						case "english":
							return "en";
						case "russian":
							return "ru";
						case "german":
							return "de";
						case "french":
							return "fr";
						case "italian":
							return "it";
						case "spanish":
							return "es";
					}
				}
			}
			finally 
			{
				if (rk != null) rk.Close();
			}
			return "en";
		}

        #endregion // CurrentCulture

        #region ReloadCurrentIfNeeded

        public static void ReloadCurrentIfNeeded()
        {
            string newCulture = GetLanguageFromInstall();
            // Comparing with the cached code avoids reloading and redispatching when the installed
            // language is unchanged.
            if (newCulture != currentCulture)
            {
                try
                {
                    ReminderSystemLocalizedResources newLocRes = LoadLocalizedResource(newCulture);
                    // If loading gives null or throws, the exception is ignored and the previous
                    // culture and texts stay.
                    if (newLocRes != null)
                    {
                        Common.Action applyResourcesAction = null;
                        {
                            currentCulture = newCulture;
                            current = newLocRes;
                            MainWindow currentMainWindow = MainWindow.Current;
                            // Without a main window only the static fields change; with one, the
                            // resources are applied synchronously on its dispatcher thread so
                            // bound UI switches to the new language.
                            if (currentMainWindow != null)
                                currentMainWindow.Dispatcher.Invoke(
                                    System.Windows.Threading.DispatcherPriority.Send, applyResourcesAction
                                    ?? (applyResourcesAction = delegate
                                        {
                                            Common.Globalization.UILocalizer.SetLocalizedResourcesContainer(
                                                currentMainWindow, newLocRes);
                                        }));
                        }
                    }
                }
                catch (Exception) { } // just catch
            }
        }

        #endregion // ReloadCurrentIfNeeded

        #region LoadLocalizedResource

        /// <summary>
        /// Looks up culture.xml under the assembly's Localization resource prefix, deserializes it,
        /// and returns null when no stream is found. If opening the stream throws, it retries with
        /// en. For a non-English culture with replaceNullsFromEn set, the English texts are loaded
        /// once more, without further filling. They are copied into every property left null, so a
        /// Gb string missing from the de file is taken from en.
        /// </summary>
        public static ReminderSystemLocalizedResources LoadLocalizedResource(string culture,
            bool replaceNullsFromEn = true)
        {
            Stream manifestResourceStream;
            try
            {
                manifestResourceStream = thisType.Assembly.GetManifestResourceStream(GetResourceNameFromCulture(culture));
            }
            catch // fallback
            {
                culture = "en";
                try
                {
                    manifestResourceStream = thisType.Assembly.GetManifestResourceStream(GetResourceNameFromCulture(culture));
                }
                catch (Exception)
                {
                    manifestResourceStream = null;
                }
            }
            
            ReminderSystemLocalizedResources localizedResources;
            if (manifestResourceStream != null)
            {
                CleanMyPCXmlSerializer xmlDeserializer = new CleanMyPCXmlSerializer(thisType);
                using (manifestResourceStream)
                    localizedResources = xmlDeserializer.Deserialize(manifestResourceStream) as ReminderSystemLocalizedResources;
                
                if (culture != "en")
                {
                    if (replaceNullsFromEn)
                    {
                        ReminderSystemLocalizedResources enLocalizedResources = LoadLocalizedResource("en", replaceNullsFromEn: false);
                        if (enLocalizedResources != null)
                        {
                            // Clearing only the Static bit leaves Instance, Public and NonPublic
                            // set, so ThisType, Current and CurrentCulture are skipped and just
                            // the instance string properties are checked.
                            const BindingFlags bindingFlags = ~BindingFlags.Static;
                            PropertyInfo[] properties = thisType.GetProperties(bindingFlags);
                            foreach (PropertyInfo info in properties)
                            {
                                object value = info.GetValue(localizedResources, null);
                                if (value == null)
                                {
                                    info.SetValue(localizedResources, info.GetValue(enLocalizedResources, null), null);
                                }
                            }
                        }
                    }
                }
            }
            else localizedResources = null;
            return localizedResources;
        }

        private static string GetResourceNameFromCulture(string culture)
        {
            // For an assembly named ReminderSystem and culture ru this yields
            // ReminderSystem.Localization.ru.xml.
            return thisType.Assembly.GetName().Name + ".Localization." + culture + ".xml";
        }

        #endregion // LoadLocalizedResource



        /// <summary>
        /// One string per UI text; the XML file sets them by name, and any left null are filled
        /// from English for non-English cultures.
        /// </summary>
        public string ActionButtonScanFilesWithoutSize { get; set; }
public string ActionButtonScanFilesWithSize { get; set; }
public string ActionButtonScanRegistry { get; set; }
public string ActionButtonScanAutorun { get; set; }
public string ActionButtonScanPrivacyData { get; set; }
public string ActionButtonEmptyRecycleBin { get; set; }
public string ActionButtonUninstall { get; set; }
public string ReminderHeaderTimeToClean { get; set; }
public string ReminderHeaderRegistryMonitor { get; set; }
public string ReminderHeaderAutorunItem { get; set; }
public string ReminderHeaderPrivacyGuard { get; set; }
public string ReminderHeaderEmptyRecycleBin { get; set; }
public string ReminderHeaderUninstall { get; set; }
public string ReminderContentScanFilesWithoutSize { get; set; }
public string ReminderContentScanFilesWithSize { get; set; }
public string ReminderContentScanRegistry { get; set; }
public string ReminderContentScanAutorun { get; set; }
public string ReminderContentScanPrivacyData { get; set; }
public string ReminderContentEmptyRecycleBin { get; set; }
public string ReminderContentUninstall { get; set; }
public string ReminderDontShowScanFiles { get; set; }
public string ReminderDontShowScanRegistry { get; set; }
public string ReminderDontShowScanAutorun { get; set; }
public string ReminderDontShowScanPrivacyData { get; set; }
public string ReminderDontShowEmptyRecycleBin { get; set; }
public string ReminderDontShowUninstall { get; set; }
/// <summary>
/// Size unit labels in short and full form, plus texts for a zero byte count.
/// </summary>
public string Gb { get; set; }
public string GbFull { get; set; }
public string Mb { get; set; }
public string MbFull { get; set; }
public string Kb { get; set; }
public string KbFull { get; set; }
public string B { get; set; }
public string BFull { get; set; }
public string ZeroBytesCount { get; set; }
public string ZeroBytesCountFull { get; set; }
    }
}

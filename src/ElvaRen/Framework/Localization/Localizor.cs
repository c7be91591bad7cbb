/*
 * Static entry point for localized text. On first use of Instance or Initialize, it loads
 * GameLocalizationSettings and maps each language name to a LanguageID by index. It then turns the
 * device's system language into a locale code, resolves that through the settings' LanguageMap,
 * and loads the matching ILocalizor asset from Resources. Each SyncAllDone message applies text
 * overrides for the device language from a LocalizationUpdates asset.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;

namespace ElvaRen.Framework.Localization
{
	public class Localizor {
		private static GameLocalizationSettings localizationSettings;
		private static LanguageID _loadedLanguage;
		
		public static LanguageID LoadedLanguage { get { return _loadedLanguage; } }

		/// <summary>
		/// Initialize returns early once it has run, so if the Resources load produced null,
		/// Instance stays null.
		/// </summary>
		private static ILocalizor _instance;
		public static ILocalizor Instance
		{
			get
			{
				if (_instance == null)
				{
					Initialize();
				}
				return _instance;
			}
		}


		private static bool initialized = false;
		public static string PreferredLanguage;

		private static readonly Dictionary<string, LanguageID> languageMap = new Dictionary<string, LanguageID>();
		private static object lockObj = new object();

		public static void Initialize()
		{
			// The lock and flag make the first load happen once. The flag is set last, so an
			// exception, such as a duplicate name in languageMap.Add, leaves it false.
			lock (lockObj)
			{
		        if (initialized) 
		        {
		            return;
		        }
				localizationSettings = GameLocalizationSettings.Load();
		        // A language's index in Languages becomes its LanguageID, and GetLang reverses
		        // this mapping.
		        for (int i = 0; i < localizationSettings.Languages.Length; i++) {
                    languageMap.Add(localizationSettings.Languages[i], new LanguageID(i));
                }

                // Unlisted system languages fall back to en-US, and all three Chinese variants map
                // to zh-CN.
                switch (Application.systemLanguage) {
                    case SystemLanguage.German:
                        PreferredLanguage = "de-DE";
                        break;
                    case SystemLanguage.English:
                        PreferredLanguage = "en-US";
                        break;
                    case SystemLanguage.Spanish:
                        PreferredLanguage = "es-ES";
                        break;
                    case SystemLanguage.French:
                        PreferredLanguage = "fr-FR";
                        break;
                    case SystemLanguage.Italian:
                        PreferredLanguage = "it-IT";
                        break;
                    case SystemLanguage.Japanese:
                        PreferredLanguage = "ja-JP";
                        break;
                    case SystemLanguage.Korean:
                        PreferredLanguage = "ko-KR";
                        break;
                    case SystemLanguage.Portuguese:
                        PreferredLanguage = "pt-BR";
                        break;
                    case SystemLanguage.Russian:
                        PreferredLanguage = "ru-RU";
                        break;
                    case SystemLanguage.Chinese:
                        PreferredLanguage = "zh-CN";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        PreferredLanguage = "zh-CN";
                        break;
                    case SystemLanguage.ChineseTraditional:
                        PreferredLanguage = "zh-CN";
                        break;
                    default:
                        PreferredLanguage = "en-US";
                        break;
                    
                }

                // For example, a German device gives "de-DE", and the LanguageMap entry whose
                // deviceLanguage is "de-DE" supplies the gameLanguage.
                LanguageID id = GetLanguageFromDevice();


                LoadLanguage(id);
                // Registration comes after the first load, so updates always find an _instance to
                // patch.
                MessageSystem.Register<Messages.DataSyncMessages.SyncAllDone>(LanguageUpdatesLoaded);

		        initialized = true;
			}
		}

        /// <summary>
        /// The device language is resolved again here, so overrides follow the device rather than a
        /// language chosen through LoadNewLanguage.
        /// </summary>
        private static void LanguageUpdatesLoaded(Messages.DataSyncMessages.SyncAllDone obj) {
            LoadUpdates(GetLanguageFromDevice());
        }

        private static LanguageID GetLanguageFromDevice() {

            // A null PreferredLanguage falls back to LanguageID 0.
            if (PreferredLanguage != null) {
                return IDToLanguage(PreferredLanguage);
            }
            return new LanguageID(0);
        }


        private static void LoadLanguage(LanguageID lang) {
            Debug.Log("Loading language from resources: " + lang.Lang);
            // The as cast yields null when the asset is missing or of another type.
            _instance = Resources.Load("Localization/" + "GameLocalizor - " + lang.Lang) as ILocalizor;
            _loadedLanguage = lang;
        }

        private static void LoadUpdates(LanguageID lang) {
            LocalizationUpdates updates = Resources.Load("Localization/" + "LocalizationUpdates") as LocalizationUpdates;

            string langString = lang.Lang;

            // Only the first LanguageUpdate whose Language matches is applied.
            for (int i = 0; i < updates.Updates.Length; i++) {
                LanguageUpdate languageUpdate = updates.Updates[i];


                if (languageUpdate.Language == langString) {
                    for (int t = 0; t < languageUpdate.Updates.Length; t++) {
                        _instance.UpdateText(languageUpdate.Updates[t].ElementID, languageUpdate.Updates[t].Text);
                    }
                    break;
                }
            }

        }

	    /// <summary>
	    /// NewLanguageLoaded listeners run after _instance has been replaced.
	    /// </summary>
	    public static void LoadNewLanguage(LanguageID id) {
	        LoadLanguage(id);
            MessageSystem.Send(new LocalizationMessages.NewLanguageLoaded());
	    }

        /// <summary>
        /// Both lookups need Initialize to have run. An unknown index or name throws.
        /// </summary>
        public static string GetLang(LanguageID id) {
			return localizationSettings.Languages[(int)id];
		}

		public static LanguageID GetID(string lang) {
			return languageMap[lang];
		}

        /// <summary>
        /// Matching is ordinal and case-sensitive. No match logs an error and returns a default
        /// LanguageID, and any exception is rethrown as FormatException.
        /// </summary>
        public static LanguageID IDToLanguage(string id) {

            try
            {
                for (int i = 0; i < localizationSettings.LanguageMap.Length; i++)
                {
                    Debug.Log("Comparing ID: " + localizationSettings.LanguageMap[i].deviceLanguage + " to " + id);
                    if (string.CompareOrdinal(localizationSettings.LanguageMap[i].deviceLanguage, id) == 0)
                    {
                        return new LanguageID(localizationSettings.LanguageMap[i].gameLanguage);
                    }
                }

                Debug.LogError("Could not find correct language, defaulting...");
                return new LanguageID();
            }
            catch (System.Exception)
            {
                throw new System.FormatException(string.Format("Could not convert language id {0} to language enum.", id));
            }
        }
	}
}

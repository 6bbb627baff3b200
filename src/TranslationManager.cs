using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TranslationManager : MonoBehaviour {

    private WWW www;

    private float language_version;
    private float server_language_version;
    private string current_language;
	private JSONObject translation_strings;

    // consts ~ could be settings per platform (PC, Mobile)
    private static string EXT_JSON;
    private static string NODE_DETAILS;
    private static string NODE_LANGUAGES;
    private static string NODE_PHRASES;
    private static string NODE_TRANSLATIONS;
    private static string PATH_LANGUAGES; // path to json files written to disk

    private static string PREF_LANGUAGE;
    private static string PREF_VERSION;

    private static string URL_API;
    private static string URL_RELEASES;
    private static string URL_VERSION;

    private static bool TMP_FORCE_DOWNLOAD; // debug only!

    public static TranslationManager instance;
    public Image black;
    public bool first_load = true;
    public Animator animator;


    // Use this for initialization
    void Start() {
    }

	/// <summary>
	/// Fetches the server's language version and compares it with the one stored in PlayerPrefs;
	/// only a mismatch (or the debug flag) triggers a full download, otherwise the cached files on
	/// disk are used as they are.
	/// </summary>
	private IEnumerator CheckVersion() {
        www = new WWW(URL_VERSION);
		yield return www;
		debug ("CheckVersion wwwText: " + www.text);
		//sample www.url file.com/api/version
		//sample www.text { "version": 0.1 }
		JSONObject json = new JSONObject(www.text);
		// The version is read from the object's "version" field, or from the whole response when
		// it holds nothing but a single number.
		JSONObject version = json.GetField("version");
		server_language_version = float.Parse(Clean((version != null ? version : json).ToString()));

		language_version = PlayerPrefs.GetFloat(PREF_VERSION, 0.0f);

        debug("language version: " + language_version);

        if (server_language_version != language_version || TMP_FORCE_DOWNLOAD) {
			StartCoroutine(GetVersion(server_language_version));
        } else {
            GetCurrentLanguage();
            LoadMainMenu();
        }
    }

    // wait for data and languages
    private IEnumerator GetVersion(float version) {
		debug ("getting version " + version.ToString());
        www = new WWW(URL_RELEASES + version);
        yield return www;
		JSONObject json = new JSONObject (www.text);
		JSONObject details = json.GetField (NODE_DETAILS);
		JSONObject languages = details.GetField(NODE_LANGUAGES);

        debug("languages: " + languages);

        // remove old translations
        if (languages.Count > 0) {
            PurgeLanguageData();
        }

        // save the languages
        SaveLanguageData(NODE_LANGUAGES, languages);

        // save the translations
        for (int i = 0; i < languages.Count; i++) {
            string language = Clean(languages.list[i].ToString());
            Debug.Log("Writing New Data");
            debug("Writing New Data");
            // Each language name from the list is used both as a file name and as the key into the
            // translations node.
            SaveLanguageData(language, json.GetField(NODE_TRANSLATIONS).GetField(language));
        }

        // The version is stored only once its release is saved, so a download that fails partway
        // is fetched again on the next start.
        PlayerPrefs.SetFloat(PREF_VERSION, version);

        // Update UI if language files already exist or use default language - otherwise don't change Language
        GetCurrentLanguage();
        LoadMainMenu();
    }

    private void PurgeLanguageData() {
        Debug.Log("Purging Languages Directory");
        // Recursive delete of the whole folder, images included; SaveLanguageData recreates the
        // folder before writing.
        Directory.Delete(PATH_LANGUAGES, true);
    }

    // save language data for offline usage
    private void SaveLanguageData(string language, JSONObject json) {
        if (!Directory.Exists(PATH_LANGUAGES)) {
            Directory.CreateDirectory(PATH_LANGUAGES);
        }

        string lang_path = PATH_LANGUAGES + language + EXT_JSON;
        // Names taken from the server are joined into a path, so the result is checked against the
        // languages folder before anything is written.
        if (!IsInLanguagesFolder(lang_path)) {
            debug("skipping language outside languages folder: " + language);
            return;
        }

        // Save any external images from the translation service
        JSONObject phrases = json.GetField("phrases");
        if (phrases != null) {
            for (int i = 0; i < phrases.list.Count; i++) {
                JSONObject type = phrases.list[i].GetField("type");
                if (type != null) {
                    string type_str = type.ToString();
                    if (Clean(type_str) == "image") {
                        // Image downloads run as separate coroutines and may finish after the JSON
                        // file is written and after the scene change; they survive the change
                        // because this object is kept by DontDestroyOnLoad.
                        StartCoroutine(SaveImage(phrases.keys[0], URL_API + "/" + Clean(Regex.Unescape(phrases.list[i].GetField("translation").ToString())), language));
                    }
                }
            }
        }

        File.WriteAllText(lang_path, json.ToString());
    }

    /// <summary>
    /// Only the file name part of the URL is kept, so two images with the same file name in one
    /// language overwrite each other.
    /// </summary>
    IEnumerator SaveImage(string key, string url, string language) {
        WWW www = new WWW (url);
		yield return www;

        string image_path = PATH_LANGUAGES + language + "/images";

        Debug.Log("url: " + url);

        if (!IsInLanguagesFolder(image_path + "/")) {
            yield break;
        }

        if (!Directory.Exists(image_path)) {
            Directory.CreateDirectory(image_path);
        }

        string file_name = Path.GetFileName(url);

        File.WriteAllBytes(image_path + "/" + file_name, www.bytes);
    }

    /// <summary>
    /// Reads the saved language, falls back to "EN" when it is not in the cached language list (or
    /// no list exists), saves the result, then loads and applies its phrases.
    /// </summary>
    private void GetCurrentLanguage() {
        current_language = PlayerPrefs.GetString(PREF_LANGUAGE, "EN"); // DEFAULT TO ENGLISH

        debug("current language: " + current_language);

        // is the current language part of the default languages? an invalid language crashes the game!
        string lang_path = PATH_LANGUAGES + NODE_LANGUAGES + EXT_JSON;
        bool valid_language = false;
        debug("path: " + lang_path);
        if (File.Exists(lang_path)) {
            debug("file exists!");
            JSONObject json = new JSONObject(File.ReadAllText(lang_path));
            for (int i = 0; i < json.Count; i++) {
                string language = Clean(json.list[i].ToString());
                debug("lang: " + language);
                if (!valid_language) {
                    // Once a match is found the flag stays true; the rest of the list is still
                    // walked only for logging.
                    valid_language = language == current_language;
                }
            }
        }

        if (!valid_language) {
            current_language = "EN";
        }

        PlayerPrefs.SetString(PREF_LANGUAGE, current_language);

        LoadLanguageData();

        UpdateStrings();
    }

    /// <summary>
    /// An unknown language is ignored here, and GetCurrentLanguage then reapplies whichever saved
    /// language is valid.
    /// </summary>
    public void SetCurrentLanguage(string lang) {
        // before saving check that the users can actually change to this language
        string lang_path = PATH_LANGUAGES + NODE_LANGUAGES + EXT_JSON;
        if (File.Exists(lang_path)) {
            JSONObject json = new JSONObject(File.ReadAllText(lang_path));
            for (int i = 0; i < json.Count; i++) {
                string language = Clean(json.list[i].ToString());
                if (lang == language) {
                    current_language = lang;
                    PlayerPrefs.SetString(PREF_LANGUAGE, lang);
                }
            }
        }
        // set language changed the translation data...
        GetCurrentLanguage();
    }

    // convert json to string so we can get value
    private void LoadLanguageData() {
        // If the file for the current language is missing, translation_strings keeps its previous
        // value, which can be null on a first run.
        string lang_path = PATH_LANGUAGES + current_language + EXT_JSON;
        if (File.Exists(lang_path)) {
            JSONObject json = new JSONObject(File.ReadAllText(lang_path));
			JSONObject phrases = json.GetField(NODE_PHRASES);
            translation_strings = phrases;
        }
    }

    private string Clean(string input) {
        return input.Replace("\"", string.Empty);
    }

    /// <summary>
    /// Both paths are made absolute so that ".." segments are resolved before the prefix test; the
    /// comparison is ordinal and case-sensitive.
    /// </summary>
    private bool IsInLanguagesFolder(string path) {
        string base_path = Path.GetFullPath(PATH_LANGUAGES);
        string full_path = Path.GetFullPath(path);
        return full_path.StartsWith(base_path, System.StringComparison.Ordinal);
    }

    public string[] GetLanguages() {
        var results = new List<string>();

        string lang_path = PATH_LANGUAGES + NODE_LANGUAGES + EXT_JSON;

        if (File.Exists(lang_path)) {
            JSONObject json = new JSONObject(File.ReadAllText(lang_path));
            for (int i = 0; i < json.Count; i++) {
                results.Add( Clean(json.list[i].ToString()) );
            }
        }

        return results.ToArray();
    }

	public string Translate(string key) {
        // Without a loaded language file every key gets the placeholder.
        if (translation_strings == null) {
            return "[translation not found]";
        }

        // Throws if the key or its "type" field is missing from the loaded phrases; only an empty
        // translation among the loaded phrases gets the placeholder.
        string type = translation_strings.GetField(key).GetField("type").ToString();
        string return_str = translation_strings.GetField(key).GetField("translation").ToString();
        // Only the enclosing quotes are stripped; escaped quotes inside the text are kept.
        if (return_str.StartsWith("\"")) {
            return_str = return_str.Substring(1, return_str.Length - 2);
        }

        if (return_str == string.Empty)
        {
            return_str = "[translation not found]";
        }

        // The enclosing quotes are stripped first and escapes resolved after, so escaped sequences
        // such as \n or \" in the stored text become real characters.
        return Regex.Unescape(return_str);
    }

    /// <summary>
    /// Maps a translated image value to the local copy saved by SaveImage, using only its file
    /// name, e.g. "a/b/logo.png" becomes PATH_LANGUAGES + "EN/images/logo.png".
    /// </summary>
    public string TranslateImagePath(string key) {
        string return_str = Translate(key);
        if (return_str != "[translation not found]") {
		    return_str = PATH_LANGUAGES + current_language + "/images/" + Path.GetFileName(return_str);
        }
        return return_str;
    }


	private void Awake() {

        // init const str
        EXT_JSON = ".json";

		NODE_DETAILS = "details";
		NODE_LANGUAGES = "languages";
		NODE_PHRASES = "phrases";
        NODE_TRANSLATIONS = "translations";

        // Keeps the trailing slash; every path here is built by plain string concatenation onto
        // it.
        PATH_LANGUAGES = UnityEngine.Application.persistentDataPath + "/languages/";

        PREF_LANGUAGE = "language";
        PREF_VERSION = "language_version";

		URL_API = "http://translations.example";
        URL_RELEASES = URL_API + "/releases/";
        URL_VERSION = URL_API + "/version";

        TMP_FORCE_DOWNLOAD = false;

        // validate paths for write/read
        if (!Directory.Exists(PATH_LANGUAGES)) {
            debug("creating directory");
            Directory.CreateDirectory(PATH_LANGUAGES);
        }

        // The paths above are set before this check, so a duplicate loader still overwrites the
        // static fields and starts its own version check even though its GameObject is destroyed.
        MakeSingleton();
        black.gameObject.SetActive(false);
        StartCoroutine(CheckVersion());
    }

    void MakeSingleton()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void UpdateStrings() {
        // Only scene objects named "translate:" followed by a phrase key are updated, and each
        // must have a Text in its children. Without a loaded language file nothing is updated.
        if (translation_strings == null) {
            return;
        }
        for (int i = 0; i < translation_strings.keys.Count; i++) {
            string key = translation_strings.keys[i];
            GameObject gameObject = GameObject.Find("translate:" + key);
            if (gameObject != null) {
                gameObject.GetComponentInChildren<Text>().text = Translate(key);
            }
        }
    }

    public void debug(string str) {
    }

    private void LoadMainMenu()
    {
        StartCoroutine(LoadingDelay());
    }

    private IEnumerator LoadingDelay()
    {
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(Fading());
    }

    private IEnumerator Fading()
    {
        black.gameObject.SetActive(true);
        // Waits for the fade image's alpha to reach exactly 1, which is expected to be driven by
        // the animator; an alpha that never reaches 1 exactly would stall here forever.
        yield return new WaitUntil(() => black.color.a == 1);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }
}

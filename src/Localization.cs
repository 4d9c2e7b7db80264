/*
 * Translates UI text from English keys into the selected language. Awake keeps one persistent
 * instance and loads every JSON file under Resources/Languages into a map from language name to
 * LanguageData, each with a lookup built from its sentence list. SetAndCacheText picks a font,
 * writes the translated text and records each text component with its English key in textMap.
 * ChangeLanguage walks textMap to retranslate the texts on screen, then saves the choice through
 * the settings.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable]
public class LanguageData
{
    public string name;
    public string displayName;
    public List<Sentence> sentences;

    /// <summary>
    /// JsonUtility does not fill dictionaries, so LoadAllLanguages builds this map after parsing.
    /// </summary>
    public Dictionary<string, string> translationMap;

}

[System.Serializable]
public class Sentence
{
    public string original;
    public string translation;
}

public class Localization : MonoBehaviour
{
    public static string currentLanguage = "english";

    public static Localization instance;
    public Dictionary<string, LanguageData> localizationMap;
    public Dictionary<TMP_Text, string> textMap = new Dictionary<TMP_Text, string>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        LoadAllLanguages();
    }

    public void SetAndCacheText (TMP_Text textComponent, string text)
    {
        if(textComponent == null)
        {
            return;
        }

        // Removing the entry first lets the Add at the end replace the key for a component that is
        // set twice, instead of throwing.
        if (textMap.ContainsKey(textComponent))
        {
            textMap.Remove(textComponent);
        }

        TMP_FontAsset font = null;


        //this if else is for the special font required by several of our languages
        if (currentLanguage == "russian")
        {
            font = Resources.Load<TMP_FontAsset>("Fonts/SourceSansPro-Regular SDF");
        }
        else if(text == "Thank you for playing!")
        {
            font = Resources.Load<TMP_FontAsset>("Fonts/BadScript-Regular SDF");
        }
        else
        {
            font = Resources.Load<TMP_FontAsset>("Fonts/Gudea-Regular SDF");
        }

        textComponent.font = font;
        textComponent.text = GetLocalSentence(text);

        // The English text, not the translation, is stored so that later language changes can
        // translate from the original.
        textMap.Add(textComponent, text);
    }

    //this method receives the sentence in English and returns the sentence in the current language
    public string GetLocalSentence(string sentence)
    {
        // English needs no lookup. "Level" gets the one-based level number appended, e.g.
        // currentLevel 0 gives "Level 1".
        if (currentLanguage == "english")
        {
            if (sentence == "Level")
            {
                return string.Format("{0} {1}", sentence, PlayerData.currentLevel + 1);
            }
            return sentence;
        }

        // A missing sentence logs an error and falls back to the English text.
        if (!localizationMap[currentLanguage].translationMap.ContainsKey(sentence))
        {
            Debug.LogError(string.Format("GetLocalSentence :: The sentence: - {0} - does not exist in {1}", sentence, currentLanguage));
            return sentence;
        }
        
        if(sentence == "Level")
        {
            return string.Format("{0} {1}", localizationMap[currentLanguage].translationMap[sentence], PlayerData.currentLevel + 1);
        }

        return localizationMap[currentLanguage].translationMap[sentence];
    }

    public void LoadAllLanguages()
    {
        TextAsset[] languages = Resources.LoadAll<TextAsset>("Languages/");

        localizationMap = new Dictionary<string, LanguageData>();
        foreach (TextAsset language in languages)
        {
            LanguageData ld = JsonUtility.FromJson<LanguageData>(language.text);

            ld.translationMap = new Dictionary<string, string>();

            foreach (Sentence sentence in ld.sentences)
            {
                // When two entries share an original, the first translation is kept and later ones
                // are skipped with a warning.
                if (ld.translationMap.ContainsKey(sentence.original))
                {
                    Debug.LogWarning("Localization :: LoadLanguage ---  localizationMap already contains the same sentence: " + sentence.original);
                    continue;
                }

                ld.translationMap.Add(sentence.original, sentence.translation);
            }

            localizationMap.Add(ld.name, ld);
        }
    }

    public void ChangeLanguage(string languageName)
    {
        // english passes this check even without a language file, because GetLocalSentence never
        // looks it up.
        if (!localizationMap.ContainsKey(languageName) && languageName != "english")
        {
            Debug.LogError("ChangeLanguage :: this language does not exist in the localization map --- " + languageName);
            return;
        }

        TMP_FontAsset font = null;

        if (languageName == "russian")
        {
            font = Resources.Load<TMP_FontAsset>("Fonts/SourceSansPro-Regular SDF");
        }
        else
        {
            font = Resources.Load<TMP_FontAsset>("Fonts/Gudea-Regular SDF");
        }

        // This updates both the static current language and the value stored in the settings.
        SettingsMenu.settingsConfig.language = currentLanguage = languageName;

        //change language of all local sentences in the scene
        List<TMP_Text> deletedTextComponents = new List<TMP_Text>();
        foreach (TMP_Text text in textMap.Keys)
        {
            // Unity's null check is true for destroyed components. Those are collected and removed
            // after the loop, because removing from the dictionary while enumerating Keys would
            // throw.
            if (text != null)
            {
                text.text = GetLocalSentence(textMap[text]);
                // The thank-you text keeps the special font that SetAndCacheText gives it.
                text.font = languageName != "russian" && textMap[text] == "Thank you for playing!" ? Resources.Load<TMP_FontAsset>("Fonts/BadScript-Regular SDF") : font;
            }
            else
            {
                deletedTextComponents.Add(text);
            }
        }

        //remove the texts which were destroyed
        foreach (TMP_Text text in deletedTextComponents)
        {
            textMap.Remove(text);
        }

        SettingsMenu.SaveSettingsConfig();
    }
}

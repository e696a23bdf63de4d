/*
 * At start, reads the system language to pick a Localization language and a replacement font name,
 * then points each loaded UIFont whose name contains "RefFont24" at the first loaded font named
 * exactly that. Korean gives "Korean" with "NanumGothic24B", Japanese gives "Japanese" with
 * "DPlay24", and every other language gives "English" with "DPlay24".
 */
using UnityEngine;

/// <summary>
/// Font selector.
/// </summary>
[AddComponentMenu("IXTADOR Scripts/Logic/Font Selector")]
public class FontSelector : MonoBehaviour
{
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // Debug line.
        Debug.Log("Current language is " + Application.systemLanguage.ToString());

        // Required compare language. default is "English".
        string cmpText = "DPlay24";
        string language = "English";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                cmpText = "NanumGothic24B";
                language = Application.systemLanguage.ToString();
                break;
            case SystemLanguage.Japanese:
                language = Application.systemLanguage.ToString();
                break;
            default:
                // don't care.
                break;
        }
        Localization.instance.currentLanguage = language;

        // Search all fonts.
        Resources.LoadAll("GUI/Fonts", typeof(UIFont));
        // LoadAll brings the GUI/Fonts assets into memory so that FindObjectsOfTypeAll, which only
        // returns loaded objects, includes them.
        var fonts = Resources.FindObjectsOfTypeAll(typeof (UIFont)) as UIFont[];

        // Set fonts.
        foreach (var font in fonts) {
            if (font.name.Contains("RefFont24")) {
                // If no font is named cmpText, the reference font keeps whatever replacement it
                // already had.
                foreach (var repFont in fonts) {
                    if (repFont.name == cmpText) {
                        font.replacement = repFont;
                        string debugText = "FontSelector setting replacementFont: " + repFont;
                        Debug.Log(debugText);
                        break;
                    }
                }
            }
        }
    }
}

/*
 * On Russian systems, Awake replaces the sibling Text's content with text_ru, turning "[enter]"
 * into newlines; otherwise the editor text stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    public string text_ru;

    void Awake() {
        if(Application.systemLanguage == SystemLanguage.Russian) {
            this.GetComponent<Text>().text = text_ru.Replace("[enter]","\n");
        }
    }
}

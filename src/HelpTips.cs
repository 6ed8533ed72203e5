/*
 * At start, fills the Text on its own object with one random entry of texts, translated through
 * the language manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
public class HelpTips : MonoBehaviour {

    public string[] texts;

	// Use this for initialization
	void Start ()
    {
        int index = Random.Range(0, texts.Length);
        GetComponent<Text>().text = PersistentSingleton<LanguageManager>.Instance.getLanguage(texts[index]);
    }

    // Update is called once per frame
    void Update () {
		
	}


}

}

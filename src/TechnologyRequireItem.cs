/*
 * One requirement row of the technology panel: setData shows the text and the remaining amount,
 * and counts the row as complete when that amount is 0 or less.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
public class TechnologyRequireItem : MonoBehaviour
{
    private TechnologyRequireData _data;

    public Text content;
    public Text state;
    public GameObject isComplete;
    public GameObject unComplete;

	// Use this for initialization
	void Start ()
    {
		
	}

    public void setData(TechnologyRequireData data)
    {
        _data = data;
        content.text = _data.content;
        state.text = _data.state + string.Empty;
        bool showIsComplete = _data.state <= 0;
        isComplete.SetActive(showIsComplete);
        unComplete.SetActive(!showIsComplete);
    }
	// Update is called once per frame
	void Update () {
		
	}
}
}

using UnityEngine;

public class MixPanel : MonoBehaviour 
{
    public UIButton mixButton;

    public UILabel expLabel;

	// Use this for initialization
	void Start () 
	{
        expLabel.text = Localization.Localize("LOBBY40");
	}
	
	// Update is called once per frame
	void Update () 
	{
        // The experience text is shown exactly while the mix button is hidden, rechecked every
        // frame.
        expLabel.gameObject.SetActive(!mixButton.gameObject.activeSelf);
	}
}

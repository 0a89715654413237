/*
 * Shows tutorial pages parsed from a text asset in a confirm panel with an owl guide. Start parses
 * the text, resets Tutorial.index and hides the panel. LoadTutorial fills in a page and shows it,
 * and EndTutorial restores the main camera and, after the last page, the menu.
 */
using UnityEngine;

[System.Serializable]
public class TutorialText
{
	public string title;
	public string bodyText;
}

public class MenuTutorial : MenuConfirm
{
	int numTutorials;
	
	public TextAsset tutorialText;
	public TutorialText[] tutorials;
	
	public TextMesh title;
	public TextMesh bodyText;
	public OwlTraining owl;
	public Transform owlParent;

	int currentTut;

	void Start ()
	{
		ManualStart();
		ParseTutorialText();		
		Tutorial.index = 0;
		
		Hide();
	}
	
	public void ParseTutorialText()
	{				
		// Text before the first '/' is dropped, and each later chunk splits on '#' into title and
		// body, so "/A#x/B#y" gives two pages: A with x and B with y.
		string[] tutorialsIn = tutorialText.text.Split('/');		
		
		numTutorials = tutorialsIn.Length - 1;
		
		tutorials = new TutorialText[numTutorials];
		
		for(int i = 0; i < numTutorials; i++)
		{		
			string[] text = tutorialsIn[i+1].Split('#');
			
			tutorials[i] = new TutorialText();
			tutorials[i].title = text[0];
			tutorials[i].bodyText = text[1];
		}
	}
	
	public void LoadTutorial(int idx)
	{	
		currentTut = idx;

		// An index past the list keeps the previous text but still shows the panel.
		if(idx < tutorials.Length)
		{
			title.text = tutorials[idx].title;
			bodyText.text = tutorials[idx].bodyText;
		}
	
		owl.MenuTutorial(owlParent);
		Show();
	}

	public void EndTutorial()
	{
		owl.MenuTutorialEnd();
		SharedInfo.mainCamera.enabled = true;

		if(currentTut == tutorials.Length-1)
		{
			SharedInfo.sharedSettings.SetMenuVisisbilty(true);
		}

	}

	void Update()
	{		
		UpdateVisibility();

		// The main camera rests while the panel stands shown, and draws again once it slides.
		if( SharedInfo.mainCamera.enabled == (!transition.isRunning && showMe) )
		{
			SharedInfo.mainCamera.enabled = !(!transition.isRunning && showMe );
		}
	}

}

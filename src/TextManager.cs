/*
 * Waits until the movie stops playing, then rewrites chestScore's text with cur appended, one
 * character per second. The test flag makes the reveal start only once.
 */
using System.Collections;
using UnityEngine;

public class TextInfo
{
    public int _textID;
    public Color _textColor;
    public string _textContent;
}

public class TextManager : MonoBehaviour 
{
  public int cur;
   string _sText;
   public SpriteText chestScore;
   bool test = true;

   void Update ()
   {
		if(MovieManager.MovieMag.IsPlaying()==false && test==true)
		{
			_sText = chestScore.Text + cur;
			chestScore.Text = " ";
			StartCoroutine(TypeText());	
			
			test=false;
       	}
   }

   void OnGUI()
   {
	   GUI.Label(new Rect(10, 10, 100, 20), "cur: " + chestScore.Text);
   }

   IEnumerator TypeText () 
   {
       int i = 0;
       // The text restarts from a single space, and each character is appended after it.
       chestScore.Text = " ";
       while (i < _sText.Length) 
       {
           chestScore.Text += _sText[i];
           yield return new WaitForSeconds (1);
           i++;
       }
    }
}

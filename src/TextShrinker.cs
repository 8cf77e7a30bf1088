/*
 * Resizes the TextMesh characters by text length each time the text property is set.
 */
using UnityEngine;

public class TextShrinker : MonoBehaviour {
	
	public TextMesh t
			;
	public string text
	{
		get { return t.text; }
		set { t.text = value; Validate (value.Length); }
	}
	
	[SerializeField]
	private int[] limits;
	[SerializeField]
	private float[] sizes;

	public void Validate(int length)
	{
		// With limits {0,8,12}, a length of 10 picks sizes[1].
		if(length >= limits[2])
		{
			t.characterSize = sizes[2];
		}
		else if (length >= limits[1])
		{
			t.characterSize = sizes[1];
		}
		else
		{
			t.characterSize = sizes[0];	
		}
	}
}

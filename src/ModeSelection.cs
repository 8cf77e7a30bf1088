/*
 * On mouse release, casts a ray from Cam up to 40 units. For the three mode buttons it sets
 * Cells.TargetValue and loads the GamePlay scene asynchronously.
 */
using UnityEngine;

public class ModeSelection : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		// Any hit plays the button sound, even on objects that are not mode buttons.
		if (Input.GetMouseButtonUp(0) && Physics.Raycast(this.Cam.ScreenPointToRay(Input.mousePosition), out this.buttonHit, 40f))
		{
			SoundManager.INST.PlayButtonSound();
			this.btnName = this.buttonHit.transform.name;
			switch (this.btnName)
			{
			case "Mode20Btn":
				Cells.TargetValue = 20;
				this.LoadGamePlay();
				break;
			case "Mode30Btn":
				Cells.TargetValue = 30;
				this.LoadGamePlay();
				break;
			case "Mode40Btn":
				Cells.TargetValue = 40;
				this.LoadGamePlay();
				break;
			}
		}
	}

	private void LoadGamePlay()
	{
		// Example: 30 / 10 - 2 = 1, which is GD.GameMode.Mode30.
		GD.Mode = (GD.GameMode)(Cells.TargetValue / 10 - 2);
		Application.LoadLevelAsync("GamePlay");
	}

	public Camera Cam;

	private RaycastHit buttonHit;

	private string btnName;
}

/*
 * Builds and runs the 7-by-3 board of Cells for one game. PlaceCells creates the cells once and
 * links each to its four neighbours and the bank cell; later rounds reuse them through Restart,
 * ShootIn and ShootOut. ShootOut fills the board from the tutorial preset, from the
 * comma-separated save in PlayerPrefs, or with values from GetNewValue(), then unlocks input and
 * checks for moves. CheckIfMoveAvailable saves the board while a move exists; otherwise it leads
 * to the game-over screen, waiting first if the bank animation is still running. In tutorial mode,
 * TutStep walks through GlowPairs, enabling only the listed cells and animating a hand pointer,
 * and the last step restarts into a normal game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayGround : MonoBehaviour {

	/// <summary>
	/// Vertical distance between row centres. Rows run downward from topStartYPos, so row 6 sits at
	/// 3.35 - 6 * 1.55 = -5.95.
	/// </summary>
	public const float InterSpaceY = 1.55f;
	/// <summary>
	/// Horizontal distance between column centres. With topStartXPos at -2.25, the three columns
	/// sit at x = -2.25, 0 and 2.25.
	/// </summary>
	public const float InterSpaceX = 2.25f;

	/// <summary>
	/// Count of non-bank cells at or above the target, rebuilt by each CountBankableTiles call.
	/// </summary>
	private int bankabletile;

	/// <summary>
	/// Set to the last PlayGround that ran Awake; other scripts reach the board through it.
	/// </summary>
	public static PlayGround INST;

	/// <summary>
	/// Preset start values for all 21 cells in tutorial mode, indexed like allCells.
	/// </summary>
	private int[] TUTORIAL;

	/// <summary>
	/// One entry per tutorial step, listing allCells indices in the order they should be linked;
	/// TutStep indexes it.
	/// </summary>
	private List<List<int>> GlowPairs;
	private List<string> TutorialMsg;
	
	/// <summary>
	/// Index 10 is row 3, column 1 (3 * 3 + 1), the middle of the grid. PlaceCells also gives this
	/// cell to every cell as BCell.
	/// </summary>
	public Cells BankCell
	{
		get { return allCells[10]; }
	}

	/// <summary>
	/// Current tutorial step. It is -1 before the first ShowNextTutStep in tutorial mode, -2
	/// otherwise, and equals GlowPairs.Count once the tutorial ends.
	/// </summary>
	private int TutStep;

	/// <summary>
	/// Filled in row-major order, so index = row * 3 + column for the 21 cells.
	/// </summary>
	[HideInInspector]
	public List<Cells> allCells = new List<Cells>();
	private float topStartYPos = 3.35f;
	private float topStartXPos = -2.25f;
	
	public Camera mainCam;
	public Color[] BGColor;
	
	[SerializeField]
	public TextMesh TutorialMsgTxt;

	public GameObject Mode20;
    public GameObject Mode30;
    public GameObject Mode40;
	public TextMesh CurrentMode;
	
	[SerializeField]
	public GameObject CellPrefab;
	
	[SerializeField]
	public GameObject BankCellBg;
	
	[SerializeField]
	public GameObject HandPointer;

	[SerializeField]
	public GameObject HandImg;

	[SerializeField]
	public GameObject HeaderRef;

	[SerializeField]
	public GameObject TutorialRef;

	[SerializeField]
	public GameObject ScoreRef;

	[SerializeField]
	public GameObject ChalangeModeHelp;
	
	public Material[] BankCellMat;

	[SerializeField]
	public TextMesh Label;

	/// <summary>
	/// Scratch transform for the cell being created in PlaceCells.
	/// </summary>
	private Transform cellT;
	/// <summary>
	/// Set by CheckIfMoveAvailable and read by HelpTimer after its wait.
	/// </summary>
	private bool isAnyMoveAvailable;
	/// <summary>
	/// First cell found with a move, used by HelpTimer to show a hint; null when no move exists.
	/// </summary>
	private Cells cellWithAvailableMoves;
	

	void Awake()
	{
		INST = this;
		TutStep = GD.tutorialMode ? -1 : -2;
		// Works out to (0, 3.35 - 4.65) = (0, -1.3), the centre of row 3, column 1, which is where
		// the bank cell is placed.
		Cells.HidePos = new Vector3(topStartXPos + InterSpaceX , topStartYPos - InterSpaceY * 3, 0);
		if(GD.tutorialMode)
		{
			if(Cells.TargetValue == 20)
			{
				// The three target modes use the same 21 values; only the glow chains of the last
				// two steps differ.
				TUTORIAL = new int[21];
				TUTORIAL[0] = 2;
				TUTORIAL[1] = 2;
				TUTORIAL[2] = 8;
				TUTORIAL[3] = 2;
				TUTORIAL[4] = 4;
				TUTORIAL[5] = 8;
				TUTORIAL[6] = 2;
				TUTORIAL[7] = 4;
				TUTORIAL[8] = 4;
				TUTORIAL[9] = 4;
				TUTORIAL[10] = 2;
				TUTORIAL[11] = 4;
				TUTORIAL[12] = 8;
				TUTORIAL[13] = 2;
				TUTORIAL[14] = 8;
				TUTORIAL[15] = 4;
				TUTORIAL[16] = 2;
				TUTORIAL[17] = 4;
				TUTORIAL[18] = 4;
				TUTORIAL[19] = 8;
				TUTORIAL[20] = 2;

				// Each list is one step. For example, step 0 links indices 1, 0, 3 and 6, which
				// all hold 2 in the preset.
				GlowPairs = new List<List<int>>
				{
					new List<int>{ 1,0,3,6 },
					new List<int>{ 4, 7 },
					new List<int>{ 11, 8 },
					new List<int>{ 6,7,8 },
					new List<int>{ 8, 10 }
				};
			}
			else if(Cells.TargetValue == 30)
			{
				TUTORIAL = new int[21];
				
				TUTORIAL[0] = 2;
				TUTORIAL[1] = 2;
				TUTORIAL[2] = 8;
				TUTORIAL[3] = 2; 
				TUTORIAL[4] = 4;
				TUTORIAL[5] = 8; 
				TUTORIAL[6] = 2; 
				TUTORIAL[7] = 4; 
				TUTORIAL[8] = 4; 
				TUTORIAL[9] = 4; 
				TUTORIAL[10] = 2; 
				TUTORIAL[11] = 4; 
				TUTORIAL[12] = 8; 
				TUTORIAL[13] = 2; 
				TUTORIAL[14] = 8; 
				TUTORIAL[15] = 4; 
				TUTORIAL[16] = 2; 
				TUTORIAL[17] = 4; 
				TUTORIAL[18] = 4;
				TUTORIAL[19] = 8; 
				TUTORIAL[20] = 2; 

				GlowPairs = new List<List<int>>
				{
					new List<int>{ 1,0,3,6 },
					new List<int>{ 4, 7 },
					new List<int>{ 11, 8 },
					new List<int>{ 6,7,8,5 },
					new List<int>{ 5, 10 }
				};
			}
			else if(Cells.TargetValue == 40)
			{
				TUTORIAL = new int[21];

				TUTORIAL[0] = 2;
				TUTORIAL[1] = 2;
				TUTORIAL[2] = 8;
				TUTORIAL[3] = 2; 
				TUTORIAL[4] = 4;
				TUTORIAL[5] = 8; 
				TUTORIAL[6] = 2; 
				TUTORIAL[7] = 4; 
				TUTORIAL[8] = 4; 
				TUTORIAL[9] = 4; 
				TUTORIAL[10] = 2; 
				TUTORIAL[11] = 4; 
				TUTORIAL[12] = 8; 
				TUTORIAL[13] = 2; 
				TUTORIAL[14] = 8; 
				TUTORIAL[15] = 4; 
				TUTORIAL[16] = 2; 
				TUTORIAL[17] = 4; 
				TUTORIAL[18] = 4;
				TUTORIAL[19] = 8; 
				TUTORIAL[20] = 2; 

				GlowPairs = new List<List<int>>
				{
					new List<int>{ 1,0,3,6 },
					new List<int>{ 4, 7 },
					new List<int>{ 11, 8 },
					new List<int>{ 6,7,8,5,2 },
					new List<int>{ 2, 10 }
				};
			}

			// Messages are built from the preset values at each step's listed indices. For
			// example, step 1 reads TUTORIAL[4] and TUTORIAL[7], both 4, giving "Now connect 4 and
			// 4".
			TutorialMsg = new List<string>{ 
				"You can merge same numbers\nTry connecting series of "	+ TUTORIAL[GlowPairs[0][0]],
				"Now connect " + TUTORIAL[GlowPairs[1][0]] + " and " + TUTORIAL[GlowPairs[1][1]],
				"Try connecting " + TUTORIAL[GlowPairs[2][0]] + " and " + TUTORIAL[GlowPairs[2][1]],
				"Try connecting all the cell\nin series of 8",
				"Double Tap to bank when the\ncount is more than " + Cells.TargetValue + " along."
				};

			// Slides the tutorial panel in and the header out; the other branch does the reverse.
			ShowTutorial();
		}
		else
		{
			ShowHeader();
		}
	}
	

	
	void Start()
	{		
		// Counts every launch of the scene. ShowNextTutStep adds one more when the tutorial hands
		// over to a real game.
		PlayerPrefs.SetInt("PlayCount", PlayerPrefs.GetInt("PlayCount", 0) + 1);
		// With a delay of 0 and no cells yet, Restart moves the camera to gameplay and takes the
		// PlaceCells branch.
		Restart(0);
	}
	
	/// <summary>
	/// Stores every cell value, bank cell included, as one comma-separated string under a key per
	/// target (for example Mode30 = "2,4,8,..."). It also stores the moves-for-game-over counter,
	/// and ShootOut reads both back.
	/// </summary>
	public void SaveBankData()
	{
		string dataStr = string.Empty;
		string dataKey = "Mode" + Cells.TargetValue;
		for(int i = 0; i < allCells.Count; i++)
		{
			dataStr += allCells[i].CellVal + ",";
		}
		// Drops the trailing comma left by the loop.
		dataStr = dataStr.TrimEnd(","[0]);
		PlayerPrefs.SetString(dataKey, dataStr);
		PlayerPrefs.SetInt(dataKey+"-GOMove",Cells.movesForGameOver);
	}
	/// <summary>
	/// A mode of 0 clears the current target's save; any other value names the target directly, so
	/// 40 clears Mode40.
	/// </summary>
	public void ClearBankData(int mode = 0)
	{
		string dataKey = string.Empty;
		if(mode == 0)
		{
			dataKey = "Mode" + Cells.TargetValue;
		}
		else
		{
			dataKey = "Mode" +mode ;
		}
		PlayerPrefs.SetString(dataKey,string.Empty);
	}
	
	/// <summary>
	/// Creates the 21 cells, links them, then starts ShootOut. Restart only calls it while allCells
	/// is empty.
	/// </summary>
	private void PlaceCells()
	{
		// Blocks input until ShootOut finishes and clears the flag.
		InputManager.IsResetting = true;
		foreach(Cells child in allCells)
		{
			Destroy(child.gameObject);
		}
		
		const int ROW = 7;
		const int COL = 3;
		int g, n;
		for(g = 0; g < ROW; g ++ )
		{
			for(n = 0; n < COL; n ++)
			{
				cellT = (Instantiate(CellPrefab) as GameObject).transform;

				//Reparenting
				cellT.parent = this.transform;
				
				// Cell (g, n) goes to (-2.25 + 2.25n, 3.35 - 1.55g); for example, cell (2, 2)
				// lands at (2.25, 0.25).
				cellT.position = new Vector3(topStartXPos + InterSpaceX * n, topStartYPos - InterSpaceY * g, 0);
				cellT.GetComponent<Cells>().UpdateRowCol(g, n);
				allCells.Add(cellT.GetComponent<Cells>());	
			}
		}
		
		// Neighbour links need every cell to exist, so this second pass runs only after the whole
		// grid is created.
		int index = 0;
		for(g = 0; g < ROW; g ++ )
		{
			for(n = 0; n < COL; n ++)
			{
			 	// Names off the grid, such as C_0_-1 to the left of the first column, find no
			 	// child, so edge cells get null neighbours.
			 	allCells[index].L = FindCell("C_" + g + "_" + (n - 1) );
				allCells[index].R = FindCell("C_" + g + "_" + (n + 1) );
				
				allCells[index].T = FindCell("C_" + (g - 1) + "_" + n );
				allCells[index].B = FindCell("C_" + (g + 1) + "_" + n );
				
				allCells[index].BCell = allCells[10];
				index ++;
			}
		}
		InputManager.INST.AnimateScore(0);
		
		
		StartCoroutine(ShootOut());
	}
	
	/// <summary>
	/// Looks up a direct child by name and returns its Cells component, or null when no child has
	/// that name.
	/// </summary>
	private Cells FindCell(string cellName)
	{
		Transform findCell = transform.FindChild(cellName);
		if(findCell == null)
			return null;
		return findCell.GetComponent<Cells>();
	}
	
	/// <summary>
	/// Hides all three mode buttons; ShootOut later shows the two that are not the current mode.
	/// </summary>
	public void  OffButton()
    {
        Mode20.SetActive(false);
	 	Mode30.SetActive(false);
       Mode40.SetActive(false);
	}

	/// <summary>
	/// Fills and reveals the board, then applies the mode's colours and checks for moves. It ends
	/// both the first placement and every restart.
	/// </summary>
	private IEnumerator ShootOut()
	{
		InputManager.IsResetting = true;
		
		SoundManager.INST.PlayStartSound();
        
		string dataKey = "Mode" + Cells.TargetValue;
		string data = PlayerPrefs.GetString(dataKey, string.Empty);
		// Restores the counter SaveBankData stored, or 0 if nothing was saved.
		Cells.movesForGameOver = PlayerPrefs.GetInt(dataKey+"-GOMove",0);
		string[] dataArr = data.Split(","[0]);
		int[] dataValue = new int[21];
		// Saved data is used only when a non-empty string exists for this target; ClearBankData
		// empties it at game over.
		isModeData = !string.IsNullOrEmpty(data);
		if(isModeData)
		{
			// Parses in the same outer-to-inner pairs the fill loop uses: 0 with 20, 1 with 19,
			// down to 9 with 11. Index 10, the bank cell, is parsed alone below, and an entry that
			// fails to parse leaves 0.
			for(int countData = 0; countData < 10; countData ++)
			{
				int.TryParse(dataArr[countData], out dataValue[countData]);
				int.TryParse(dataArr[allCells.Count - countData - 1], out dataValue[allCells.Count - countData - 1]);
			}
			int.TryParse(dataArr[10], out dataValue[10]);
		}
		
		// Each pass reveals two cells, one from each end, 0.05 seconds apart, so the ten passes
		// take about half a second. Tutorial presets win over saved data, and saved data wins over
		// new values.
		for(int i = 0; i < 10; i ++)
		{
			if(GD.tutorialMode)
			{
				allCells[i].GetNewValue(TUTORIAL[i]);
				allCells[allCells.Count - i - 1].GetNewValue(TUTORIAL[allCells.Count - i - 1]);
			}
			else if(!isModeData)
			{
				allCells[i].GetNewValue();
				allCells[allCells.Count - i - 1].GetNewValue();
			}
			else
			{
				allCells[i].GetNewValue(dataValue[i]);
				allCells[allCells.Count - i - 1].GetNewValue(dataValue[allCells.Count - i - 1]);
			}
			allCells[i].ScaleUp(false);
			allCells[allCells.Count - i - 1].ScaleUp(false);
			allCells[i].ResetPos(true);
			allCells[allCells.Count - i - 1].ResetPos(true);
			
			yield return new WaitForSeconds(0.05f);
		}

		//---ADD NEW MODE BUTTONS---//
		switch (Cells.TargetValue) {
		case 20:
			Mode20.SetActive (false);
			Mode30.transform.localPosition = new Vector3(-2.6f,5.5f,-4);
			Mode40.transform.localPosition = new Vector3(2.6f,5.5f,-4);
			Mode30.SetActive(true);
			Mode40.SetActive(true);
			CurrentMode.text = "Easy";
			break;
		case 30:
			Mode30.SetActive (false);
			Mode20.transform.localPosition = new Vector3(-2.6f,5.5f,-4);
			Mode40.transform.localPosition = new Vector3(2.6f,5.5f,-4);
			Mode20.SetActive(true);
			Mode40.SetActive(true);
			CurrentMode.text = "Moderate";
			break;
		case 40:
			Mode40.SetActive (false);
			Mode20.transform.localPosition = new Vector3(-2.6f,5.5f,-4);
			Mode30.transform.localPosition = new Vector3(2.6f,5.5f,-4);
			Mode20.SetActive(true);
			Mode30.SetActive(true);
			CurrentMode.text = "Difficult";
			break;
		}
		
		// A saved bank value counts only if it reaches the target; otherwise the bank and score
		// start at 0. Tutorials always start with an empty bank.
		if(!GD.tutorialMode && isModeData &&  dataValue[10] >=  Cells.TargetValue)
		{	
			BankCell.GetNewValue(dataValue[10]);
			InputManager.INST.AnimateScore(BankCell.CellVal);
			InputManager.INST.Score = BankCell.CellVal;
		}
		else
		{
			BankCell.CellVal = 0;
			InputManager.INST.Score = BankCell.CellVal;
		}
		// GD.Mode cast to int indexes each mode's material and colours, so these arrays need an
		// entry per mode. The bank text colour is taken from index 3 onward of
		// eightandabovecellcolor.
		BankCellBg.renderer.material = BankCellMat[(int)GD.Mode];
		InputManager.INST.ScoreText.color = allCells[0].lineColor[(int)GD.Mode].color;
		InputManager.INST.BankText.color = allCells[0].eightandabovecellcolor[3+(int)GD.Mode].color;
		mainCam.backgroundColor = BGColor[(int)GD.Mode];
		yield return new WaitForSeconds(0.2f);
		
		
		// Runs after the 0.2 second pause but before input is unlocked, so a board with no moves
		// goes straight toward game over.
		CheckIfMoveAvailable();
		
		ResetHelpTimer();
		InputManager.IsResetting = false;

		if(GD.tutorialMode)
		{
			CurrentMode.text = string.Empty;
			ShowNextTutStep();
		}
		// Cleared so the flag only describes the load that just finished.
		isModeData = false;
		InputManager.INST.SetButtonBgColor ();
        Cells.movesCount = 0;
	}
	
	/// <summary>
	/// True while ShootOut is loading a saved board.
	/// </summary>
	[HideInInspector]
	public bool isModeData;
	/// <summary>
	/// Set when no moves remain but the bank animation is still running;
	/// ProcessAfterBankAniFinishes then shows the game-over screen.
	/// </summary>
	public bool isWaitingForBankAniToFinish;
	/// <summary>
	/// Clears glow, tutorial fields and disabled colliders. It then sends cells to Cells.HidePos
	/// from the inner pair (9 and 11) outwards, before refilling through ShootOut.
	/// </summary>
	private IEnumerator ShootIn(float delay = 0)
	{
		InputManager.IsResetting = true;
		CurrentMode.text = string.Empty;
		yield return new WaitForSeconds(delay);
		ShowHeader();
		SoundManager.INST.PlayRestartSound();
		
		InputManager.INST.AnimateScore(0);
		
		
		for(int i = 10 - 1; i > -1 ; i --)
		{
			allCells[i].HideInstantGlow();
			allCells[allCells.Count -  i - 1].HideInstantGlow();
			allCells[i].IsForTutorial = false;
			allCells[allCells.Count -  i - 1].IsForTutorial = false;
			allCells[i].TutorialNeighbour = null;
			allCells[allCells.Count -  i - 1].TutorialNeighbour = null;
			allCells[i].collider.enabled = true;
			allCells[allCells.Count -  i - 1].collider.enabled = true;
		}
		for(int i = 10 - 1; i > -1 ; i --)
		{
			allCells[i].MoveToHidePos(true);
			allCells[allCells.Count -  i - 1].MoveToHidePos(true);
			yield return new WaitForSeconds(0.05f);
		}

		yield return new WaitForSeconds(0.2f);
		
		StartCoroutine(ShootOut());
	}
	
	/// <summary>
	/// Uses a delay of 2 seconds, which is above 0.55, so Restart leaves the camera where it is.
	/// </summary>
	public void RestartWithDelay()
	{
		Restart(2);
	}
	
	/// <summary>
	/// Stops any hand animation, resets the bank label and hides the mode buttons before reusing or
	/// creating the board.
	/// </summary>
	public void Restart (float delay = 0)
	{
		StopCoroutine("AnimateHand");
		StopCoroutine("AnimateDoubleClickHand");
		ResetHandPointer();
		SetStartLabel();
		OffButton();

		// Short or zero delays move the camera at once; longer ones, such as 2 from
		// RestartWithDelay, skip this call.
		if(delay <= 0.55f)
		{
			InputManager.INST.BringCameraToGamePlay();
		}
		if(allCells.Count > 0)
			StartCoroutine(ShootIn(delay));//already made
		else
			PlaceCells(); // start new game
	}
	
	/// <summary>
	/// Returns early in tutorial mode, so no save, hint or game over happens there.
	/// </summary>
	public void CheckIfMoveAvailable()
	{
		if(GD.tutorialMode)
			return;
		
		isAnyMoveAvailable = false;
		cellWithAvailableMoves = null;
		// Checks cells in the same outer-to-inner pairs and stops at the first one that CanMove.
		// The bank cell at index 10 is not checked.
		for(int i = 0; i < 10; i ++)
		{
			isAnyMoveAvailable = allCells[i].CanMove();
			if(isAnyMoveAvailable)
			{
				cellWithAvailableMoves = allCells[i];
				break;
			}
			isAnyMoveAvailable = allCells[allCells.Count -  i - 1].CanMove();
			if(isAnyMoveAvailable)
			{
				cellWithAvailableMoves = allCells[allCells.Count - i - 1];
				break;
			}
		}
		
		if(isAnyMoveAvailable)
		{
			// The board is saved only while play can continue.
			SaveBankData();
		}
		else
		{
			// Input is locked before the game-over screen. If the bank animation is still playing,
			// the screen waits for ProcessAfterBankAniFinishes.
			InputManager.PleaseWait = true;
            InputManager.INST.noMovesLeft = true;
			InputManager.INST.DeactivateButtons();
			if(InputManager.IsAnimatingBank)
			{
				isWaitingForBankAniToFinish = true;
				return;
			}
			StartCoroutine(ShowGameOverScreen());
		}
	}
	
	/// <summary>
	/// Called when the bank animation ends; shows the game-over screen only if CheckIfMoveAvailable
	/// deferred it.
	/// </summary>
	public void ProcessAfterBankAniFinishes()
	{
		if(isWaitingForBankAniToFinish)
		{
			isWaitingForBankAniToFinish = false;
			StartCoroutine(ShowGameOverScreen());
		}
	}
	
	/// <summary>
	/// Restores the bank label and the background size that SetNoMovesLabel widened to 3.
	/// </summary>
	private void SetStartLabel()
	{
		Label.text = "BANK " +Cells.TargetValue;
		Label.characterSize = 0.04f;
		BankCellBg.transform.localScale = new Vector3(2.3f, 1.4f, 1);
	}
	private void SetNoMovesLabel()
	{
		Label.text = "No Moves Left";
		Label.characterSize = 0.035f;
		BankCellBg.transform.localScale = new Vector3(3, 1.4f, 1);
	}
	/// <summary>
	/// Clears this target's save so the next ShootOut makes a fresh board. It then shows the
	/// no-moves label and sound for two seconds before the game-over screen.
	/// </summary>
	private IEnumerator ShowGameOverScreen()
	{
		ClearBankData();
        InputManager.INST.noMovesLeft = true;
        //---ACHIEVEMENT---//
        if(Cells.movesForGameOver==5)
        {
            AchievementsManager.INST.CheckAchievement(Cells.movesForGameOver, Cells.TargetValue,AchievementsManager.AchievementsType.GameOver);
        }
		InputManager.INST.GOTitle.color = InputManager.INST.GOverWindowTxtColor[(int)GD.Mode];
		SetNoMovesLabel();
		
		SoundManager.INST.PlayNoMovesSound();
		yield return new WaitForSeconds(2);
		InputManager.INST.ShowGameOverScreen();

	}
	
	/// <summary>
	/// After 5 seconds without a reset, hints the first movable cell found by the last
	/// CheckIfMoveAvailable.
	/// </summary>
	private IEnumerator HelpTimer()
	{
		yield return new WaitForSeconds(5);
		if(isAnyMoveAvailable)
		{
			cellWithAvailableMoves.AnimateAlongPair(true);
		}
	}
	
	/// <summary>
	/// Started by name so that StopCoroutine with the same name can cancel a pending hint; each
	/// call restarts the 5 second wait.
	/// </summary>
	public void ResetHelpTimer()
	{
		if(GD.tutorialMode)
			return;
		
		StopCoroutine("HelpTimer");
		StartCoroutine("HelpTimer");
	}
	
	public void HideAllBubble()
	{
		for(int i = 0; i < allCells.Count ; i++)
		{
			allCells[i].HideBubble();
		}
		
	}
	
	/// <summary>
	/// Clears glow and disables colliders on every cell except index 10, then advances TutStep
	/// unless incr is false. When TutStep reaches GlowPairs.Count (5 here), the tutorial ends and a
	/// normal game starts after 2 seconds.
	/// </summary>
	public void ShowNextTutStep(bool incr = true)
	{
		for(int i = 10 - 1; i > -1 ; i --)
		{
			allCells[i].HideInstantGlow();
			allCells[allCells.Count -  i - 1].HideInstantGlow();
			allCells[i].collider.enabled = false;
			allCells[allCells.Count -  i - 1].collider.enabled = false;
			allCells[i].IsForTutorial = false;
			allCells[allCells.Count -  i - 1].TutorialNeighbour = null;
			allCells[i].IsForTutorial = false;
			allCells[allCells.Count -  i - 1].TutorialNeighbour = null;
		}
		if(incr)
			TutStep ++;
		
		if(TutStep == GlowPairs.Count)
		{
			// Turning GD.tutorialMode off before RestartWithDelay makes the following ShootOut
			// load saved or new values instead of the preset.
			GD.tutorialMode = false;
			PlayerPrefs.SetInt("TutCount", 1);
			PlayerPrefs.SetInt("DoubleClickHelper", 0);
			PlayerPrefs.SetInt("TutStep", TutStep);
			ResetHandPointer();
			PlayerPrefs.SetInt("PlayCount", PlayerPrefs.GetInt("PlayCount", 0) + 1);
			RestartWithDelay();
			TutorialMsgTxt.text = "Lets play Bank " + Cells.TargetValue;
			
		}
		else
		{
			TutorialMsgTxt.text = TutorialMsg[TutStep];
			GlowTutPairs();
		}
	}
	
	/// <summary>
	/// Glows and enables only the current step's cells and chains them through TutorialNeighbour in
	/// list order (1 to 0 to 3 to 6 for step 0). It then starts the matching hand animation.
	/// </summary>
	public void GlowTutPairs()
	{
		foreach(int indexPair in GlowPairs[TutStep])
		{
			allCells[indexPair].AnimateAlongPair(true);
			if(allCells[indexPair].collider != null)
			{
				allCells[indexPair].collider.enabled = true;
			}
		}
		
		// A single-cell step gets no chain, and the last cell of a longer list gets no neighbour.
		if(GlowPairs[TutStep].Count > 1)
		{
			int count = 0;
			foreach(int indexPair in GlowPairs[TutStep])
			{
				allCells[indexPair].IsForTutorial = true;
				if(count < GlowPairs[TutStep].Count - 1)
					allCells[indexPair].TutorialNeighbour = allCells[GlowPairs[TutStep][count + 1]];
				count ++;
			}
		}

		// Every step but the last shows a drag along the chain; the last shows a double tap on its
		// first cell.
		if(TutStep < GlowPairs.Count - 1)
		{
			StopCoroutine("AnimateHand");
			StartCoroutine("AnimateHand");
		}
		else
		{
			StopCoroutine("AnimateHand");
			StopCoroutine("AnimateDoubleClickHand");
			StartCoroutine("AnimateDoubleClickHand");
		}
	}

	/// <summary>
	/// Sets the target before restarting the loop, since DoubleClickHelpForExt reads ext when it
	/// begins.
	/// </summary>
	public void ShowDoubleClickHelp(Transform t)
	{		
		ext = t;
		StopCoroutine("DoubleClickHelpForExt");
		StartCoroutine ("DoubleClickHelpForExt");
	}
	
	/// <summary>
	/// Records in PlayerPrefs that the double-tap help was dismissed, then hides the hand.
	/// </summary>
	public void HideDoubleClickHelp()
	{
		PlayerPrefs.SetInt("DoubleClickHelper", 1);
		ext = null;
		StopCoroutine("DoubleClickHelpForExt");
		ResetHandPointer();

	}

	private Transform ext;
	/// <summary>
	/// Fades the hand in over the target and pulses it to 1.2 scale twice to mimic a double tap,
	/// then fades out. It restarts itself by name so StopCoroutine("DoubleClickHelpForExt") can end
	/// the loop; one cycle takes about 0.7 + 0.31 + 0.1 + 0.1 + 0.1 + 0.7 = 2.01 seconds.
	/// </summary>
	private IEnumerator DoubleClickHelpForExt()
	{
		iTween.ColorTo(HandImg, iTween.Hash("time", 0,  "a", 0));
		
		var t = ext;
		iTween.MoveTo(HandPointer, iTween.Hash("time", 0, "x", t.position.x, "y", t.position.y));
		iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 1f));
		yield return new WaitForSeconds(0.7f);
		
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.3f, "scale", Vector3.one * 1.2f));
		yield return new WaitForSeconds(0.31f);
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.1f, "scale", Vector3.one));
		yield return new WaitForSeconds(0.1f);
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.1f, "scale", Vector3.one * 1.2f));
		yield return new WaitForSeconds(0.1f);
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.1f, "scale", Vector3.one));
		
		yield return new WaitForSeconds(0.1f);
		iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 0f));
		yield return new WaitForSeconds(0.7f);
		StartCoroutine ("DoubleClickHelpForExt");
		yield break;
	}

	/// <summary>
	/// Runs the same double-tap loop as DoubleClickHelpForExt, aimed at the first cell of the
	/// current step. It ends by itself once TutStep reaches GlowPairs.Count.
	/// </summary>
	private IEnumerator AnimateDoubleClickHand()
	{
		if(TutStep >= GlowPairs.Count)
		{
			StopCoroutine("AnimateDoubleClickHand");
			yield break;
		}
		iTween.ColorTo(HandImg, iTween.Hash("time", 0,  "a", 0));
		
		var t = allCells[GlowPairs[TutStep][0]].transform;
		iTween.MoveTo(HandPointer, iTween.Hash("time", 0, "x", t.position.x, "y", t.position.y));
		iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 1f));
		yield return new WaitForSeconds(0.7f);
		
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.3f, "scale", Vector3.one * 1.2f));
		yield return new WaitForSeconds(0.31f);
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.1f, "scale", Vector3.one));
		yield return new WaitForSeconds(0.1f);
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.1f, "scale", Vector3.one * 1.2f));
		yield return new WaitForSeconds(0.1f);
		iTween.ScaleTo(HandPointer, iTween.Hash("time", 0.1f, "scale", Vector3.one));
		
		yield return new WaitForSeconds(0.1f);
		iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 0f));
		yield return new WaitForSeconds(0.7f);
		StartCoroutine("AnimateDoubleClickHand");
		yield break;
	}

	/// <summary>
	/// Fades in on the step's first cell, then moves the hand to each following cell in 0.5
	/// seconds, with 0.7 seconds per stop, fades out and repeats by name. For step 0's four cells,
	/// one loop takes 0.7 + 3 * 0.7 + 0.7 = 3.5 seconds.
	/// </summary>
	private IEnumerator AnimateHand()
	{
		iTween.ColorTo(HandImg, iTween.Hash("time", 0,  "a", 0));
		int i = 0;
		var t = transform;
		while( i < GlowPairs[TutStep].Count - 1)
		{
			if( i == 0)
			{
				t = allCells[GlowPairs[TutStep][i]].transform;
				iTween.MoveTo(HandPointer, iTween.Hash("time", 0, "x", t.position.x, "y", t.position.y));
				iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 1f));
				yield return new WaitForSeconds(0.7f);
			}
			
			i++;
			t = allCells[GlowPairs[TutStep][i]].transform;
			iTween.ColorTo(HandImg, iTween.Hash("time", 0.1f,  "a", 1f));
			iTween.MoveTo(HandPointer, iTween.Hash("time", 0.5f, "x", t.position.x, "y", t.position.y));
			yield return new WaitForSeconds(0.7f);
		}
		if(i > 0)
		{
			iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 0f));
			yield return new WaitForSeconds(0.7f);
		}
		
		StartCoroutine("AnimateHand");
		yield break;
	}
	
	/// <summary>
	/// Stops the drag animation, hides the hand and parks it off screen at (-10, -10); callers stop
	/// the double-tap loops separately.
	/// </summary>
	private void ResetHandPointer()
	{
		StopCoroutine("AnimateHand");
		iTween.ColorTo(HandImg, iTween.Hash("time", 0,  "a", 0));
		iTween.MoveTo(HandPointer, iTween.Hash("time", 0, "x", -10f, "y", -10f));
	}
	
	/// <summary>
	/// Returns the number of cells the current step expects. The last step counts one fewer, so the
	/// list {8, 10} gives 1.
	/// </summary>
	public int GetGlowPairCount()
	{
		if(TutStep == GlowPairs.Count - 1)
			return GlowPairs[TutStep].Count - 1;
		return GlowPairs[TutStep].Count;
	}
	
	/// <summary>
	/// Moves the header to y 0, the score to 5 and the tutorial panel to 5; ShowTutorial swaps
	/// these positions.
	/// </summary>
	private void ShowHeader()
	{
		iTween.MoveTo(HeaderRef, iTween.Hash("time", 0.5f, "y", 0 , "easetype", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(ScoreRef, iTween.Hash("time", 0.5f, "y", 5.0f , "easetype", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(TutorialRef, iTween.Hash("time", 0.5f, "y", 5 , "easetype", iTween.EaseType.easeInOutQuad));
	}

	/// <summary>
	/// Also records in PlayerPrefs that the tutorial has been shown.
	/// </summary>
	private void ShowTutorial()
	{
		PlayerPrefs.SetInt("TutCount", 1);
		iTween.MoveTo(HeaderRef, iTween.Hash("time", 0.5f, "y", 10 , "easetype", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(ScoreRef, iTween.Hash("time", 0.5f, "y", 6.05f , "easetype", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(TutorialRef, iTween.Hash("time", 0.5f, "y", 0 , "easetype", iTween.EaseType.easeInOutQuad));
	}
	
	/// <summary>
	/// Slides the challenge help up to local y 11, then clears changeModeHelp just after the 0.5
	/// second move.
	/// </summary>
	public IEnumerator CloseChalangeHelp()
	{
		iTween.MoveTo(ChalangeModeHelp, iTween.Hash("time", 0.5, "y", 11, "isLocal", true));
		yield return new WaitForSeconds(0.54f);
		InputManager.INST.changeModeHelp = false;
	}
	/// <summary>
	/// Slides the help panel into view and points the hand at x = -2.6, then 2.6, for two seconds
	/// each. These are the x offsets ShootOut gives the two mode buttons.
	/// </summary>
	public IEnumerator WaitForChallengeHelp()
	{
		ResetHandPointer();
		iTween.MoveTo(ChalangeModeHelp, iTween.Hash("time", 0.5, "y", -1f, "isLocal", true));
		iTween.MoveTo(HandPointer, iTween.Hash("time", 0, "x", -2.6f, "y", 5f));
		iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 1f));
		yield return new WaitForSeconds(2);

		iTween.MoveTo(HandPointer, iTween.Hash("time", 0, "x", 2.6f, "y", 5f));
		iTween.ColorTo(HandImg, iTween.Hash("time", 0.5f,  "a", 1f));
		yield return new WaitForSeconds(2);
		ResetHandPointer();
	}

	public GameObject ChallengeHelpObj;
    /// <summary>
    /// Counts cells at or above the target over every index but 10, so the count runs from 0 to 20.
    /// Only counts from 5 to 10 reach the achievement check, with the count passed as its value.
    /// </summary>
    public void CountBankableTiles()
    {
        bankabletile = 0;
        for(int i = 10 - 1; i > -1 ; i --)
        {
            if(allCells[i].CellVal >= Cells.TargetValue) {
                    bankabletile++;
            }
            if(allCells[allCells.Count-i-1].CellVal >= Cells.TargetValue) {
                bankabletile++;
            }
        }
        //////---ACHIEVEMENT---///

        if (bankabletile == 5)
        {
            AchievementsManager.INST.CheckAchievement(5, Cells.TargetValue,AchievementsManager.AchievementsType.Bankable);
        }
        else if (bankabletile == 6)
        {
            AchievementsManager.INST.CheckAchievement(6, Cells.TargetValue, AchievementsManager.AchievementsType.Bankable);
        }
        else if (bankabletile == 7)
        {
            AchievementsManager.INST.CheckAchievement(7, Cells.TargetValue, AchievementsManager.AchievementsType.Bankable);
        }
        else if (bankabletile == 8)
        {
            AchievementsManager.INST.CheckAchievement(8, Cells.TargetValue, AchievementsManager.AchievementsType.Bankable);
        }
        else if (bankabletile == 9)
        {
            AchievementsManager.INST.CheckAchievement(9, Cells.TargetValue,AchievementsManager.AchievementsType.Bankable);
        }
        else if (bankabletile == 10)
        {
            AchievementsManager.INST.CheckAchievement(10, Cells.TargetValue, AchievementsManager.AchievementsType.Bankable);
        }
    }

}

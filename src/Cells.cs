using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/******************************

Cell-x_y -> the names of the cells and naming convention

06----07----08
|           |
|           |
|           |
03----04----05
|           |
|           |
|           |
00----01----02
            09
            |
            |
            10

*******************************/

public class Cells : MonoBehaviour {

/*********

@public
Description 	: this holds all the objects in the scene that are stacked for cell for coloring purposes

@public : static variables
movesCount holds the total count of player moves

*********/
	public Material[] twocellcolor, fourcellcolor, eightandabovecellcolor, bubleColor, borderColor, multiplierColor, lineColor, glowColor;
	[SerializeField]
	public TextShrinker Label, Forecast;
	[SerializeField]
	public GameObject Glow, Bubble, MultiplierBg;
	[SerializeField]
	public Renderer whiteBg, Border;
	[SerializeField]
	public AudioClip selection, bankDrop;
	[SerializeField]
	public TextMesh MultiplierTxt;
	public static int movesCount, movesForGameOver;
	public static Vector3 HidePos;
	public static float xpen, ypen;

	public bool IsForTutorial;// a variable to help determine if we are in tutorial mode, and thus only allow a limited amount of cells to merge.
	public Cells TutorialNeighbour;

/*********

@public
Description 	: purely holds cell references

*********/	
	public Cells	L, 
					R, 
					T, 
					B,
					BCell,
					Target,
					Target2;

/*********

@private
Description 	: this is the plane where the cell is allowed to move. Dumb concept, but it works fine.

@private : Getters Setters

Use 		: 	use this when moving the cell
ScrollPlane = Any Vector4

*********/
	private Vector4 _scrollPlane;	public Vector4 ScrollPlane {get { return _scrollPlane;} set { _scrollPlane = value;} }

/*********

@private
_type is the type of cell - Grid, Entrance, Bank Cell.

CellVal is actually the cell value and also triggers other functions like change of color, border, icons.

*********/
	private CellTypes _type;			public CellTypes Type { get { return _type; } set { _type = value; } }
	static public int TargetValue = 20;
	private int _cellVal, tempVal, intensity;	public int CellVal {
													get { return _cellVal; } 
													set { 
														// tempVal is the increase being applied, so a bank
														// write of "+= n" yields n here; for any other cell
														// it is only scratch.
														tempVal = value - _cellVal;
														// A bank write with value 0 (or below) takes the
														// plain assignment below, so the bank can be reset
														// without scoring.
														if(Type == CellTypes.BankCell && value > 0) //logic to determine the score when banking tiles
														{
															PlayGround.INST.HideDoubleClickHelp();
															// Multiplier tiers on the banked amount. With
															// TargetValue 20: 20..39 gives x1, 40..79 x2,
															// 80..159 x4, 160..319 x8, 320 and up x16; banking
															// 40 adds 80.
															if(tempVal < (TargetValue * 2))
															{
																intensity = 1;
															}
															else if(tempVal < (TargetValue * 4))
															{
																intensity = 2;
															}
															else if(tempVal < (TargetValue * 8))
															{
																intensity = 4;
															}
															else if(tempVal < (TargetValue * 16))
															{
																intensity = 8;
															}
															else
															{
																intensity = 16;
															}
															// The achievement sees the raw banked amount, before
															// the multiplier is applied.
															AchievementsManager.INST.CheckAchievement(tempVal, TargetValue, AchievementsManager.AchievementsType.Bank);
															tempVal *= intensity;
															if(tempVal > 0)
															{
																InputManager.INST.RegisterAndAnimateScore(_cellVal, tempVal, intensity);
															}
															// The bank keeps a running total: it grows by the
															// multiplied amount, not by the value that was
															// assigned.
															_cellVal = _cellVal + tempVal;
															AchievementsManager.INST.CheckAchievement(_cellVal, TargetValue, AchievementsManager.AchievementsType.Score);
														}
														else
														{
															_cellVal = value;
														}
														// Every write goes through here, so the label,
														// texture, border and multiplier badge always track
														// _cellVal.
														Label.text = _cellVal.ToString();
														ChangeTexture();
														// Reaching the target starts the repeating bounce;
														// Bounce stops itself once the value drops back
														// below TargetValue.
														if(_cellVal >= TargetValue && Type != CellTypes.BankCell)
														{
															if(PlayerPrefs.GetInt("DoubleClickHelper") == 0)
															{
																PlayGround.INST.ShowDoubleClickHelp(transform);
															}
															StartBouncing();//the logic to make the cells bounce outward when reaching the target value
															SoundManager.INST.PlayCellMergerSound();
														}
														Border.material = borderColor[(int)GD.Mode];
														Border.gameObject.SetActive(_cellVal >= TargetValue);
														MultiplierBg.renderer.material = multiplierColor[(int)GD.Mode];
														MultiplierBg.SetActive(_cellVal >= (TargetValue * 2));
														MultiplierTxt.characterSize = 0.03f;
														// The badge uses the same thresholds as the bank
														// multiplier, so a tile shows the factor it would
														// earn if banked now.
														if(_cellVal < (TargetValue * 2))
														{
															MultiplierTxt.text = string.Empty;
														}
														else if(_cellVal < (TargetValue * 4))
														{
															MultiplierTxt.text = "x2";
														}
														else if(_cellVal < (TargetValue * 8))
														{
															MultiplierTxt.text = "x4";
														}
														else if(_cellVal < (TargetValue * 16))
														{
															MultiplierTxt.text = "x8";
														}
														else
														{
															MultiplierTxt.text = "x16";
															// "x16" is one character longer than the other
															// badges, so its text is drawn smaller to fit the
															// badge.
															MultiplierTxt.characterSize = 0.024f;
														}


													}
												}

/*********

@public
TargetCell return the neighbouring cell by respecting the swipe direction.

*********/
	public Cells TargetCell 
	{
		get 
		{
			Target = null;
			// Only the dominant axis counts, and the drag has to pass that axis's threshold (xpen
			// or ypen); below it there is no target.
			if(diffx > diffy)
			{
				if(diffx > xpen)
				{
					Target = (dirx > 0) ? 	R : L;
				}
				
			}
			else
			{
				if(diffy > ypen)
				{
					Target = (diry > 0) ? 	T : B;
				}
			}
			return Target;
		}
	}	
/*********

@private
this is a fool proof way to update the row and column of the cell object. Makes referencing the cells as a grid easy

*********/
	public int row, col; // where 0,0 is placed at the lower left corner of playground.

/*********

@private
variables used in determining the direction the cell will travel

*********/
	private Vector3 mpos, pos, opos, oscale, rscale, ctpos, sscale, lpos;
	private float diffx, diffy, dirx, diry;
	private int oldValue, chainTotal, multiplier;
	private bool _canMove, checkingForNormalCell, checkingForEntryCell, isGlowing, drawn;
	/// <summary>
	/// Pool of spawn values. GetNewValue draws with Random.Range(0,3), whose upper bound is
	/// exclusive, so 16 comes only from the moves rule.
	/// </summary>
	private int[] cellVals = new int[]{2,4,8,16};
	public List<Cells> chain;
	private Cells chainTarget;
	public string _dir, _oldDir;
	private LineRenderer liner;
	private int total, joinFinalValue;
	private string joinStatus = string.Empty;

/*********

@public
This constructors handles all the setting up of the cell by setting some members and initializing variables. This also hides the object from view so as to not create a visual glitch. This is why you must call UpdateRowCol later so that the objects will be "shown" to the player.

*********/
	void Awake()
	{
		HideBubble();
		chain = new List<Cells>();
		oldValue = 0;
		oscale = transform.localScale;
		rscale = transform.localScale * 0.01f;
		sscale = transform.localScale * 1.1f;

		// values that determine how much the cell will scroll
		// if you play around with the xpen and ypen
		//you will notice a that cells do not move unless
		//their final x is out of bounds compared to it's original x position and so is for the final y position.
		xpen = 0.90000004f; ////////////////PENALTY X = 0.9
		ypen = 0.465f; ////////////////PENALTY Y = 0.465

		HandleStopPairAnimationEvent();
		liner = GetComponent<LineRenderer>();
		liner.enabled = false;
		HandleToggleGameSound();
	}

	public static void UpdateTargetValue(int mode)
	{
		TargetValue = mode;
		// The mode is derived from the target value: 20 gives mode 0, 30 gives 1, 40 gives 2. The
		// material arrays are indexed by this mode, so they need an entry for every mode that can
		// occur.
		GD.Mode = (GD.GameMode)((mode / 10) - 2);
	}

	void ChangeTexture()
	{
		if(CellVal == 2)
		{
			whiteBg.material = twocellcolor[(int)GD.Mode];
		}
		else if(CellVal == 4)
		{
			whiteBg.material = fourcellcolor[(int)GD.Mode];
		}
		else
		{
			whiteBg.material = eightandabovecellcolor[(int)GD.Mode];
		}

		if(Type == CellTypes.BankCell)
		{
			// Removing the collider keeps the bank from being picked up or dragged; z 50 moves it
			// back behind the grid tiles.
			Destroy(GetComponent<MeshCollider>());
			opos.z = 50f;
			ResetPos(false);
		}

	}

	public void UpdateRowCol(int row, int col)
	{
		// opos must be captured before the move to HidePos below, because ResetPos and the scroll
		// limits both return to it.
		opos = transform.position;
		this.row = row;
		this.col = col;
		name = "C_" + row + "_" + col;

		CalculateScrollPlane();

		// Cells that are not bank or entry cells keep their existing Type; only (3,1) becomes the
		// bank and its four neighbours become entry cells.
		if(row == 3 && col == 1)
		{
			Type = CellTypes.BankCell;
		}
		else if(((row == 2 || row == 4) && col == 1) || (row == 3 && (col == 0 || col == 2)))
		{
			Type = CellTypes.EntryCell;
		}

		// UpdateRowCol must run after the cell has been placed at its grid position, since that
		// position is what gets recorded.
		transform.position = HidePos;//hide it to fix it up later during game play so as to not have visual glitch during load of the game.
	}

	void RecalculateScrollPlaneForEntryCells()
	{
		// Entry cells may only slide along the axis that leads to the bank; the far bound on that
		// axis is fixed at their own position.
		if(col == 1)
		{
			_scrollPlane.x = opos.x;
			_scrollPlane.z = opos.x;

			if(row == 2)
			{
				_scrollPlane.y = opos.y;
			}
			else if(row == 4)
			{
				_scrollPlane.w = opos.y;
			}
		}
		else if(row == 3)
		{
			_scrollPlane.y = opos.y;
			_scrollPlane.w = opos.y;

			if(col == 0)
			{
				_scrollPlane.x = opos.x;
			}
			else if(col == 2)
			{
				_scrollPlane.z = opos.x;
			}
		}
	}

	public void CalculateScrollPlane()
	{
		pos = transform.position;
		// Vector4 layout: x = min X, y = max Y, z = max X, w = min Y. ScrollAndRestrict clamps
		// with exactly this order.
		ScrollPlane = new Vector4(pos.x, pos.y, pos.x, pos.y);
		_scrollPlane.z = pos.x + PlayGround.InterSpaceX;
		if(row == 0)
		{
			_scrollPlane.w = pos.y - PlayGround.InterSpaceY;
		}
		else if(row == 6)
		{
			_scrollPlane.y = pos.y + PlayGround.InterSpaceY;
			_scrollPlane.w = pos.y;
		}
		else
		{
			_scrollPlane.y = pos.y + PlayGround.InterSpaceY;
			_scrollPlane.w = pos.y - PlayGround.InterSpaceY;
		}

		if(col == 0)
		{
			_scrollPlane.z = pos.x + PlayGround.InterSpaceX;
		}
		else if(col == 2)
		{
			_scrollPlane.x = pos.x - PlayGround.InterSpaceX;
			_scrollPlane.z = pos.x;
		}
		else
		{
			_scrollPlane.x = pos.x - PlayGround.InterSpaceX;
			_scrollPlane.z = pos.x + PlayGround.InterSpaceX;
		}
	}

	public void HideForecast()
	{
		Forecast.text = string.Empty;
		HideBubble();
	}
	
	public void SetForecast(int fval)
	{
		Forecast.text = fval.ToString();
		ShowBubble();
	}
	
	public bool IsNeighbour(Cells sampleCell)
	{
		// In tutorial mode only the one designated neighbour counts, and L/R/T/B are ignored.
		if(IsForTutorial)
		{
			return sampleCell == TutorialNeighbour;// the next neighbour which we are using
		}
		else
		{	if(sampleCell != null)
			{
				return sampleCell == L || sampleCell == R || sampleCell == T || sampleCell == B;
			}

			return false;
		}
	}
	public bool IsNeighbourAndCanMerge(Cells sampleCell)
	{
		return IsNeighbour(sampleCell) && CanMerge(this, sampleCell);
	}

	public void HideBubble()
	{
		Bubble.SetActive(false);
	}
	public void ShowBubble()
	{
		Bubble.SetActive(true);
	}

	//this is the proper way to access the neighbour refernce in respect to the swipe direction.
	public Cells TargetCellInDirection(string dir)
	{
		if(dir == "T")
		{
			return T;
		}
		else if(dir == "B")
		{
			return B;
		}
		else if(dir == "L")
		{
			return L;
		}
		
		
		return R; // which is right
	}

	// scrolling the cell the one that follows the mouse.
	// direction determination
	public void ScrollAndRestrict()
	{
		//first get the mouse position
		mpos = InputManager.GetMousePos();
		//get the cell positon
		pos = transform.position;
		//clamp the positions in accordance with the scroll plane
		pos.x = Mathf.Clamp(mpos.x, ScrollPlane.x, ScrollPlane.z);
		pos.y = Mathf.Clamp(mpos.y, ScrollPlane.w, ScrollPlane.y);

		//find the direction in x and y using original positon and final positon.
		dirx = (opos.x > pos.x) ? -1 : 1;
		diry = (opos.y > pos.y) ? -1 : 1;

		//find the difference
		diffx = Mathf.Abs(opos.x - pos.x);
		diffy = Mathf.Abs(opos.y - pos.y);

		//find the leader - then based on the leader allow it to move.
		//only one cell will move in any given moment.
		//dirx and diry will determine which cell rule should apply to move cell in the correct position.
		//the target is fixed using this directional knowledge.
		if(diffx > diffy)
		{
			pos.y = opos.y;
			_dir = (dirx > 0) ? 	"R" : "L";
		}
		else
		{
			pos.x = opos.x;
			_dir = (diry > 0) ? 	"T" : "B";
		}
		 
		// set z as 1 to avoid unwanted overlap
		pos.z = 1;
		transform.position = pos;
	}

	public void ProcessTarget(bool isDoubleClick = false)
	{
		// Chains of three or more go down the multi-merge path; a single tile or a pair uses
		// _processTarget.
		if(chain.Count > 2)
		{
			StartCoroutine(_processChainTargets());
		}
		else
		{
			StartCoroutine(_processTarget(isDoubleClick));
			foreach(var cl in chain)
			{
				if(cl != null)
				{
					cl.HideInstantGlow();
				}
				
			}
		}
		
	}

	public void RevertScale()
	{
		transform.localScale = rscale;
	}

	IEnumerator _processChainTargets()
	{
		InputManager.INST.buttonsAreActive = false;
		bool incr = true;
		// In the tutorial, a chain that does not match the highlighted pair count is rejected:
		// every tile snaps back and the step does not advance.
		if(GD.tutorialMode && PlayGround.INST.GetGlowPairCount() != chain.Count)
		{
			incr = false;

			foreach(var cl in chain)
			{
				cl.HideInstantGlow();
				cl.RevertScale();
				cl.ResetPos(false);
				cl.ScaleUp(false);
			}
		}
		else
		{
			// The last tile in the chain is the merge destination; all the others slide onto it,
			// and their values are summed.
			ctpos = chain[chain.Count-1].transform.position;
			total = 0;
			for (int i = 0; i < chain.Count; i++)
			{
				chain[i].HideInstantGlow();
				if(chain[i] != chain[chain.Count-1])
				{
					InputManager.PleaseWait = true;
					iTween.MoveTo(chain[i].gameObject, iTween.Hash("x", ctpos.x, "y", ctpos.y, "time", 0.2f, "z", 5f, "easeType", iTween.EaseType.easeInOutQuad));
					total += chain[i].CellVal;
				}
			}
			// The waits run slightly longer than the 0.2s tweens, so that values change only after
			// the tiles have arrived.
			yield return new WaitForSeconds(0.21f);
			if(total > 0)
			{
				chain[chain.Count-1].CellVal += total;
			}
			yield return new WaitForSeconds(0.1f);
			// The join key is the chain length followed by the first tile's value, both as text: 3
			// tiles of 4 give "34", which parses to 34. chain[0] has already been refreshed at
			// this point only if it was the destination.
			joinStatus = chain.Count + string.Empty + chain[0].CellVal;
			joinFinalValue = 0;
			int.TryParse(joinStatus, out joinFinalValue);
			AchievementsManager.INST.CheckAchievement(joinFinalValue, TargetValue, AchievementsManager.AchievementsType.Join);
			for (int i = 0; i < chain.Count; i++)
			{
				if(chain[i] != chain[chain.Count-1])
				{
					chain[i].HideInstantGlow();
					// The absorbed tiles get fresh random values and snap back home instead of
					// being destroyed.
					chain[i].GetNewValue(0);
					chain[i].RevertScale();
					chain[i].ResetPos(false);
					chain[i].ScaleUp(false);
				}
				else
				{
					if(chain[i].CellVal < TargetValue)
					{
						chain[i].HideInstantGlow();
						chain[i].ScaleUp();
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
			PlayGround.INST.CheckIfMoveAvailable();
		}
		// The chain is cleared in both the rejected and the merged case, so a rejected tutorial
		// chain still counts as a move here.
		chain.Clear();
		movesCount++;
		movesForGameOver++;
		PlayGround.INST.CountBankableTiles();
		yield return new WaitForSeconds(0.21f);

		InputManager.INST.buttonsAreActive = true;
		if(!InputManager.INST.noMovesLeft)
		{
			InputManager.PleaseWait = false;
		}

		if(GD.tutorialMode)
		{
			PlayGround.INST.ShowNextTutStep(incr);
		}
		else if(movesCount == 3 && PlayerPrefs.GetInt("TutStep", 0) < 6)
		{
			if(PlayerPrefs.GetInt("PlayCount") == GD.NumofGamesPlayed || PlayerPrefs.GetInt("TutStep", 0) == 5)
			{
				PlayerPrefs.SetInt("TutStep", 6);
				InputManager.INST.changeModeHelp = true;
				StartCoroutine(PlayGround.INST.WaitForChallengeHelp());
			}
		}
	}

	//move cell from src to target, either onto a neighbour with the same value or into the bank.
	IEnumerator _processTarget(bool isDoubleClick = false)
	{
		InputManager.INST.buttonsAreActive = false;
		bool incr = true;
		if(GD.tutorialMode && PlayGround.INST.GetGlowPairCount() != chain.Count)
		{
			incr = false;

			foreach(var cl in chain)
			{
				cl.HideInstantGlow();
				cl.RevertScale();
				cl.ResetPos(false);
				cl.ScaleUp(false);
			}
		}
		else
		{

			// chain[0] is expected to be this cell and chain[1] the drop target; a pair can only
			// merge when both tiles hold equal values.
			checkingForNormalCell = (chain.Count > 1) && (chain[1] != null) && CanMerge(this, chain[1]);
			// Banking happens only on a double-click of a lone tile at or above the target; the
			// bank is then appended as the drop target.
			checkingForEntryCell = (chain.Count == 1) && isDoubleClick && CanSubmitToBank();
			if(checkingForEntryCell)
			{
				chain.Add(BCell);
			}
			if(checkingForNormalCell || (checkingForEntryCell && chain[1].Type == CellTypes.BankCell))
			{//if valid cell movement
				InputManager.PleaseWait = true;
				// The collider stays off while the tile is in flight; GetNewValue turns it back
				// on.
				collider.enabled = false;
				iTween.MoveTo(gameObject, iTween.Hash("x", chain[1].transform.position.x, "y", chain[1].transform.position.y, "z", 5f, "time", 0.2f, "easeType", iTween.EaseType.easeInOutQuad));
				yield return new WaitForSeconds(0.21f);
				StopBouncing();
				// A merge onto the bank goes through the CellVal setter, so it is scored with the
				// multiplier.
				chain[1].CellVal += CellVal; // when the merge has happened update new value of cell with reference to chain[1]
				yield return new WaitForSeconds(0.1f);
				movesCount++;
				movesForGameOver++;
				PlayGround.INST.CountBankableTiles();
				GetNewValue(0);
				RevertScale();
				foreach(var cl in chain)
				{
					cl.HideInstantGlow();
					cl.ResetPos(false);
					cl.ScaleUp(false);
				}
				yield return new WaitForSeconds(0.1f);
				PlayGround.INST.CheckIfMoveAvailable();
			}
			else
			{
				foreach(var cl in chain)
				{
					cl.HideInstantGlow();
					cl.ScaleUp();
				}
			}
		}

		if(GD.tutorialMode)
		{
			// The tutorial step advances only when a real target was involved and the tutorial
			// check passed.
			PlayGround.INST.ShowNextTutStep(chain.Count > 1 && incr);
		}
		else if(movesCount == 3 && PlayerPrefs.GetInt("TutStep", 0) < 6)
		{
			if(PlayerPrefs.GetInt("PlayCount") == GD.NumofGamesPlayed || PlayerPrefs.GetInt("TutStep", 0) == 5)
			{
				PlayerPrefs.SetInt("TutStep", 6);
				InputManager.INST.changeModeHelp = true;
				StartCoroutine(PlayGround.INST.WaitForChallengeHelp());
			}
		}

		chain.Clear();
		yield return new WaitForSeconds(0.1f);
		InputManager.INST.buttonsAreActive = true;
		if(!InputManager.INST.noMovesLeft)
		{
			InputManager.PleaseWait = false;
		}
	}

	bool CanSubmitToBank()
	{
		return CellVal >= TargetValue;
	}

	//returns 1 for right and -1 for left - reversed to work properly
	float getSwipeDirX()
	{
		return InputManager.spos.x > InputManager.epos.x ? -1 : (InputManager.spos.x < InputManager.epos.x ? 1 : 0);
	}

	//returns 1 for up and -1 for down - reversed to work properly
	float getSwipeDirY()
	{
		return InputManager.spos.y > InputManager.epos.y ? -1 : (InputManager.spos.y < InputManager.epos.y ? 1 : 0);
	}

	/*********
	
	@public
	GetNewValue allows us to run the logic behind generating new cell values once the cell movement has been made.
	
	*********/
	public void GetNewValue(int val = 0)
	{
		if(val == 0)
		{
			// A new value never repeats this cell's previous value; with only 2, 4 and 8 drawable,
			// the loop always ends.
			_cellVal = cellVals[Random.Range(0,3)];
			while(_cellVal == oldValue)
			{
				_cellVal = cellVals[Random.Range(0,3)];
			}

			// Between moves 7 and 8 a 16 spawns half of the time; after move 9 it always does.
			// Move 9 itself falls in neither range.
			if((movesCount > 6 && movesCount < 9 && Random.Range(0,2) == 1) || (movesCount > 9))
			{
				_cellVal = 16;
			}

			if (_cellVal == 16) {
				// Spawning a 16 resets the move counter, which restarts the ramp toward forced
				// 16s.
				movesCount = 0;
			}

		}
		else
		{
			_cellVal = val;
		}

		oldValue = _cellVal;
		// oldValue is written first so the next roll avoids it; the setter then updates the
		// visuals, and for the bank it would also add score.
		CellVal = oldValue;
		if(collider != null) collider.enabled = true;
	}

	/*********
	
	@public
	When dusplaying the cell grid, the player must know if there are any moves left so that the game does not end prematurely.
	CanMove checks all the neighbours anc see's if any pair of cells can be merged, additionally the bank cell is checked to see 
	if the value of the cell can be submitted to the bank.
	
	*********/
	public bool CanMove()
	{
		_canMove = false;
		Target2 = null;
		// Neighbours are checked in L, R, T, B order and the first match is kept as the hint pair;
		// a tile at or above the target with no match hints at itself for banking.
		if(Type == CellTypes.Grid)
		{
			if(L != null && CanMerge(this, L))
			{
				Target2 = L;
				_canMove = true;
			}
			else if(R != null && CanMerge(this, R))
			{
				Target2 = R;
				_canMove = true;
			}
			else if(T != null && CanMerge(this, T))
			{
				Target2 = T;
				_canMove = true;
			}
			else if(B != null && CanMerge(this, B))
			{
				Target2 = B;
				_canMove = true;
			}
			if(!_canMove && _cellVal >= TargetValue)
			{	
				Target2 = this;
				_canMove = true;
			}
		}
		else if(Type == CellTypes.EntryCell && CellVal >= TargetValue)// only specialized entry cells will pass this test
		{
			Target2 = this;
			_canMove = true;
		}

		return _canMove;
	}

	public void AnimateAlongPair(bool affectPair = true)
	{
		StartAnimateForMoves();
		if(affectPair && Target2 != null)
		{
			Target2.AnimateAlongPair(false);
		}
	}

	void StopAnimateForMoves()
	{
		// The names must match the method names exactly, because Invoke and the string-based
		// coroutine are looked up by name.
		CancelInvoke("InitialteAnimateForMoves");
		StopCoroutine("_animateForMoves");
	}

	void StartAnimateForMoves()
	{
		StopAnimateForMoves();
		InvokeRepeating("InitialteAnimateForMoves", 0.00f, 0.41f);//increment is the speed of blink.
	}

	void InitialteAnimateForMoves()
	{
		StartCoroutine("_animateForMoves");
	}

	IEnumerator _animateForMoves()
	{
		// Tiles above the target stop blinking; they bounce instead.
		if(_cellVal > TargetValue)
		{
			StopAnimateForMoves();
			yield break;
		}
		isGlowing = true;
		Glow.renderer.material = glowColor[(int)GD.Mode];
		Glow.renderer.enabled = true;
		yield return new WaitForSeconds(0.2f);
		Glow.renderer.enabled = false;
		yield return new WaitForSeconds(0.2f);
	}

	public void ShowInstantGlow()
	{
		Glow.renderer.material = glowColor[(int)GD.Mode];
		Glow.renderer.enabled = true;
		SwellUp(true);
	}
	public void HideInstantGlow()
	{
		Glow.renderer.enabled = false;
		Forecast.text = string.Empty;
		HideBubble();
		RemoveLine();
	}

	void StopBouncing()
	{
		CancelInvoke("InitiateBouncing");
		StopCoroutine("Bounce");
	}

	void StartBouncing()
	{
		StopBouncing();
		InvokeRepeating("InitiateBouncing", 0.00f, 0.41f);//the actual cell bouncing increment
	}

	void InitiateBouncing()
	{
		StartCoroutine("Bounce");
	}

	IEnumerator Bounce()
	{
		// A tile that has dropped below the target (after a merge or a fresh value) ends its own
		// bounce loop and clears its hint glow.
		if(_cellVal < TargetValue)
		{
			StopBouncing();
			StopAnimateForMoves();
			StopAnimation();
			HideInstantGlow();
			yield break;
		}
		SwellUp();
		Glow.renderer.enabled = true;
		yield return new WaitForSeconds(0.2f);
		SwellDown();
		yield return new WaitForSeconds(0.2f);
		
	}

	public void SwellUp(bool animate = true)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", sscale, "time", animate ? 0.2f : 0, "easeType", iTween.EaseType.easeInOutQuad));
			
	}

	public void SwellDown(bool animate = true)
	{
		ScaleUp(animate);
	}

	public void ScaleUp(bool animate = true)
	{
		if(animate)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", oscale, "time", 0.2f, "easeType", iTween.EaseType.easeInOutQuad));
		}
		else
		{
			// Any running scale tween is stopped first; otherwise it would overwrite the snapped
			// scale on its next frames.
			iTween.Stop(gameObject, "ScaleTo");
			transform.localScale = oscale;
		}
			
	}

	public void ResetPos(bool animate = true)
	{
		if(animate)
		{
			iTween.MoveTo(gameObject, iTween.Hash("position", opos, "time", 0.2f, "easeType", iTween.EaseType.easeInOutQuad));
		}
		else
		{
			iTween.Stop(gameObject, "MoveTo");
			transform.position = opos;
		}
	}

	public void MoveToHidePos(bool animate = true)
	{
		StopBouncing();
		StopAnimateForMoves();
		iTween.MoveTo(gameObject, iTween.Hash("position", HidePos, "time", animate ? 0.2f : 0, "easeType", iTween.EaseType.easeInOutQuad));
	}

	/*********
	
	@public
	CanMerge returns true when both cells exist and hold the same value.
	
	*********/
	public static bool CanMerge(Cells a, Cells b)
	{
		if(a == null || b == null)
		{
			return false;
		}
		
		if(a.CellVal == b.CellVal)
		{
			return true;		
		}
		return false;
	}

	void OnEnable()
	{
		// The handlers are attached only while the cell is enabled, and detached in OnDisable.
		InputManager.StopPairAnimationEvent += HandleStopPairAnimationEvent;
		InputManager.ToggleGameSoundEvent += HandleToggleGameSound;
	}
	void OnDisable()
	{
		InputManager.StopPairAnimationEvent -= HandleStopPairAnimationEvent;
		InputManager.ToggleGameSoundEvent -= HandleToggleGameSound;
	}

	void HandleToggleGameSound()
	{
		audio.mute = GD.IsMute;
	}

	void HandleStopPairAnimationEvent()
	{
		StopAnimateForMoves();
		if(isGlowing)
		{
			Glow.renderer.enabled = false;
		}
		isGlowing = false;
		Target2 = null;
	}

	public void StopAnimation()
	{
		HandleStopPairAnimationEvent();
	}

	public void DrawLine(Cells tocell)
	{
		if(!drawn)
		{
			liner.material = lineColor[(int)GD.Mode];
			liner.enabled = true;
			drawn = true;
			lpos = transform.position;
			lpos.z = 1f;
			liner.SetPosition(0, lpos);
			lpos = tocell.transform.position;
			lpos.z = 1f;
			liner.SetPosition(1, lpos);
		}
	}

	public void RemoveLine()
	{
		drawn = false;
		lpos = transform.position;
		// Both ends sit on one point just behind the tile, so a stale line is zero-length even if
		// the renderer is re-enabled.
		lpos.z += 0.1f;
		liner.SetPosition(0, lpos);
		liner.SetPosition(1, lpos);
		liner.enabled = false;
	}

	public void PlaySelectionSound(int index)
	{
		audio.Stop();
		audio.clip = selection;
		// The pitch rises by 0.1 per chain index, so index 3 plays at 1.3.
		audio.pitch = 1.0f + (0.1f * index);
		audio.Play();
	}
	public bool CanBeSubmitted {
		get{
			return CellVal >= TargetValue;
		}
	}
}

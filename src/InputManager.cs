/*
 * Turns presses on the gameplay camera into cell chains and button actions, and drives the score,
 * bank and game-over presentation. Each frame, unless a reset or wait flag is set,
 * SimpleButtonControl runs: while the button is held, raycast hits on cells grow or trim the Chain
 * list; on release the chain goes to its first cell, or, if there is no chain, the hit object's
 * name picks a menu action. Score gains are queued as QueueScore entries and animated one at a
 * time. Best scores are stored per target value (20, 30, 40) in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Static reference for other scripts, set in both Awake and OnEnable.
	/// </summary>
	public static InputManager INST;

	public delegate void UpdateType();
	/// <summary>
	/// SimpleButtonControl raises StopPairAnimationEvent on every frame the button is held, and
	/// ToggleGameSoundEvent when either sound button is released on.
	/// </summary>
	public static event UpdateType ToggleGameSoundEvent;
	public static event UpdateType StopPairAnimationEvent;
	
	#region Global Settings
	[SerializeField] public GameObject SoundOnBtn,SoundOffBtn; //Audio button status on/off.
	[SerializeField] public Texture NormalCellTex, EntryCellTex; //Normal cell texture, entry cell texture.
	[SerializeField] public TextMesh ScoreText, BankText, ScoreText2, BestScore, GOTitle,BestText; //Score & Bank text
	[SerializeField] public ParticleSystem ScoreBlaster,BestScoreBlaster; //Particle which shows the collection effect of score.
	public Material[] BestScoreBlasterColor;
	public Color[] GOverWindowTxtColor;
	#endregion

	[SerializeField] public GameObject Playground,HeaderRef;
	/// <summary>
	/// IsResetting or PleaseWait makes Update skip all input; IsAnimatingBank stays true while
	/// AnimateBank works through QueuedScore.
	/// </summary>
	public static bool IsResetting, IsAnimatingBank, PleaseWait;
	/// <summary>
	/// noMovesLeft and changeModeHelp stop chain building while held; buttonsAreActive gates all
	/// release handling.
	/// </summary>
	public bool buttonsAreActive, noMovesLeft = false, changeModeHelp = false;
	/// <summary>
	/// World-space press and release points, converted through the gameplay camera on every read
	/// from the screen positions kept in _spos and _epos.
	/// </summary>
	public static Vector3 spos {
		get {return Cam.ScreenToWorldPoint(_spos);}
	}
	public static Vector3 epos {
		get {return Cam.ScreenToWorldPoint(_epos);}
	}
	
	public static Vector3 _spos, _epos; 
	#region Global Setting
	public Material[] ButtonIcons; //Array of the menu button material.
	/// <summary>
	/// Found by name in Awake; GetMousePos, spos, epos and the raycasts all depend on it.
	/// </summary>
	private static Camera Cam;
	private static Vector3 pos;
	public GameObject Mode20,Mode30,Mode40;
	#endregion

	int _score; 
	RaycastHit buttonHit; 
	Cells cell,lineCell; 
	string btnName;
	/// <summary>
	/// goc is what WaitAndShowAds writes as GameOverCount.
	/// </summary>
	int goc,afterXGO=3;
	
	/// <summary>
	/// Cells selected in the current drag, in selection order; the first is where the drawn line
	/// starts.
	/// </summary>
	List<Cells> Chain;
	bool currentCCell;
	/// <summary>
	/// A release within 0.45 s of the previous release is reported to ProcessTarget as a double
	/// click.
	/// </summary>
	float DoubleClickThreshold=0.45f;
	/// <summary>
	/// These flags record which native prompt is open, so HandleAlertButtonClicked can tell which
	/// prompt a button answer belongs to.
	/// </summary>
	private bool IsAskForReviewCalled = false,IsFromRemoveAdsBtn=false;
	private bool ShareBtnClicked=false;
	/// <summary>
	/// Set by ModeChangeConfirmation and cleared by ModeChangeOff 2 s later; while set,
	/// AnimateScore skips the particle blast.
	/// </summary>
	bool ModeChangeClicked=false;
	int ChainTotal;
	float LastClickAt=0,DoubleClickTime=0;
	List<QueueScore> QueuedScore;
	[HideInInspector]
	public int Score {
		get {return _score;}
		set {_score = value; SubmitScore();}
	}
	
	void Awake () {
		INST = this;
		Cam = GameObject.Find("GamePlayCam").GetComponent<Camera>();
		buttonsAreActive = true;
		Chain = new List<Cells>();
		QueuedScore = new List<QueueScore>();
		// Fills both best labels for whatever Cells.TargetValue holds at load.
		UpdateGamePlayeBestScore();
	}
	

	void Start()
	{
		Prime31.FacebookAndroid.init(true);
		UpdateButtons();
	}

	/// <summary>
	/// Key BestScore serves target 20, while 30 and 40 append their number; any other target leaves
	/// sc at 0 and shows "Best : 0".
	/// </summary>
	void UpdateGamePlayeBestScore(){
		int sc =0;
		switch (Cells.TargetValue) {
			case 20:
				sc = PlayerPrefs.GetInt ("BestScore", 0);
				break;
			case 30:
				sc = PlayerPrefs.GetInt ("BestScore30", 0);
				break;
			case 40:
				sc = PlayerPrefs.GetInt ("BestScore40", 0);
				break;
		}
		BestText.text = "Best : " + sc.ToString();
		BestScore.text = "Best : " + sc.ToString();
	}
	void Update () {
		// A press or release happening in a skipped frame is not seen later, since
		// GetMouseButtonDown and GetMouseButtonUp hold only for that frame.
		if(IsResetting || PleaseWait) return;
		SimpleButtonControl();
	}
	
	#region Game Over
	/// <summary>
	/// Undoes BringCameraToGameOver over 0.5 s; the header and top score only move when not in
	/// tutorial mode, matching the game-over path.
	/// </summary>
	public void BringCameraToGamePlay()
	{
		PlayGround.INST.CurrentMode.gameObject.SetActive(true);
		UpdateGamePlayeBestScore();
		iTween.MoveTo(Cam.gameObject, iTween.Hash("y", 0.0f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(GOTitle.gameObject, iTween.Hash("y", 12.0f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo( ScoreText2.gameObject, iTween.Hash("y", -12.0f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(Playground, iTween.Hash("y", -0.0f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		iTween.ScaleTo(Playground, iTween.Hash("scale", Vector3.one , "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		if(!GD.tutorialMode){
			iTween.MoveTo(HeaderRef, iTween.Hash("time", 0.5f,"y", 0 ,"easetype", iTween.EaseType.easeInOutQuad));
			iTween.MoveTo(ScoreText.gameObject, iTween.Hash("time", 0.5f, "y", 5.0f ,"easetype", iTween.EaseType.easeInOutQuad));
			}
	}
	
	/// <summary>
	/// Moves the title and score in, and lifts the playground and shrinks it to 0.7 scale; the
	/// playground move's completion triggers OnCompleteGameOverAnim on this object.
	/// </summary>
	public void BringCameraToGameOver()
	{
		iTween.MoveTo(GOTitle.gameObject, iTween.Hash("y", 6.6f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo( ScoreText2.gameObject, iTween.Hash("y", -2.8f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(Playground, iTween.Hash("y", 2.5f, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad,"oncomplete", "OnCompleteGameOverAnim","oncompletetarget",this.gameObject));
		iTween.ScaleTo(Playground, iTween.Hash("scale", Vector3.one * 0.7f , "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad));
		if(!GD.tutorialMode){
			iTween.MoveTo(HeaderRef, iTween.Hash("time", 0.5f,"y", 12 ,"easetype", iTween.EaseType.easeInOutQuad));
			iTween.MoveTo(ScoreText.gameObject, iTween.Hash("time", 0.5f, "y", 12 ,"easetype", iTween.EaseType.easeInOutQuad));}
	}
	/// <summary>
	/// Run by iTween's oncomplete; clears PleaseWait 0.25 s after the playground tween ends, so
	/// input resumes only then.
	/// </summary>
	IEnumerator OnCompleteGameOverAnim(){
		yield return new WaitForSeconds(0.25f);
		PleaseWait = false;
	}

	/// <summary>
	/// Only a strictly higher Score outside tutorial mode counts: with BestScore30 at 120 and Score
	/// 150 in mode 30, the best-score blaster plays in the colour for GD.Mode, 150 is stored and
	/// submitted; a Score of 120 changes nothing.
	/// </summary>
	public void SubmitScore() {
		switch (Cells.TargetValue) {
			case 20:
				if(PlayerPrefs.GetInt("BestScore",0) < Score  && !GD.tutorialMode)
				{
					BestScoreBlaster.renderer.material = BestScoreBlasterColor[(int)GD.Mode];
					BestScoreBlaster.Play();
					PlayerPrefs.SetInt("BestScore",Score);
					SwarmLeaderboard.submitScore(18687,Score);
				}
			break;
			case 30:
				if(PlayerPrefs.GetInt("BestScore30",0) < Score  && !GD.tutorialMode)
				{
					BestScoreBlaster.renderer.material = BestScoreBlasterColor[(int)GD.Mode];
					BestScoreBlaster.Play();
					PlayerPrefs.SetInt("BestScore30",Score);
					SwarmLeaderboard.submitScore(18791,Score);
				} 
			break;
			case 40:
				if(PlayerPrefs.GetInt("BestScore40",0) < Score  && !GD.tutorialMode)
				{
					BestScoreBlaster.renderer.material = BestScoreBlasterColor[(int)GD.Mode];
					BestScoreBlaster.Play();
					PlayerPrefs.SetInt("BestScore40",Score);
					SwarmLeaderboard.submitScore(18793,Score);
				}
			break;
		
		}
		UpdateGamePlayeBestScore();
	}

	/// <summary>
	/// Score takes the new total at once, while the display catches up through the queue: oldval 40
	/// and val 20 set Score to 60 now and later count the bank from 0 to 60.
	/// </summary>
	public void RegisterAndAnimateScore(int oldval,int val=0,int intensity=1) {
		QueueScore qs = new QueueScore();
		qs.oldVal = oldval;
		qs.val = val;
		qs.intesity=intensity;
		QueuedScore.Add(qs);
		Score = oldval + val;
		AnimateQueuedBank();
	}

	void AnimateQueuedBank() {
		// If an animation is running, the new entry just waits; AnimateBank picks it up after the
		// current one.
		if(IsAnimatingBank) return;
		IsAnimatingBank=true;
		StartCoroutine(AnimateBank(QueuedScore[0].oldVal,QueuedScore[0].val,QueuedScore[0].intesity));
	}

	/// <summary>
	/// Counts the bank label from 0 to oldval+val over 0.5 s, waits 0.6 s, restores the "BANK n"
	/// label, shows the total as score with a blast, and 0.5 s later moves to the next entry.
	/// </summary>
	IEnumerator AnimateBank(int oldval,int val,int intensity=1) {
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", val+oldval, "time", 0.5f, "easeType", iTween.EaseType.easeInOutQuad, "onupdate", "animateBankScore"));
		yield return new WaitForSeconds(0.6f);
		SoundManager.INST.PlaySoundBlasterSound();
		BankText.text = "BANK "+Cells.TargetValue;
		AnimateScore(val+oldval,intensity);
		yield return new WaitForSeconds(0.5f);
		// The shown entry stays at index 0 until here, so entries added meanwhile line up behind
		// it.
		QueuedScore.RemoveAt(0);
		if(QueuedScore.Count>0){
			StartCoroutine(AnimateBank(QueuedScore[0].oldVal,QueuedScore[0].val,QueuedScore[0].intesity));
		}else{
			IsAnimatingBank=false;
			// Called once the queue is empty, not after each entry.
			PlayGround.INST.ProcessAfterBankAniFinishes();
		}
	}
	
	/// <summary>
	/// Particle count scales with intensity: intensity 3 gives 300 maximum particles and an
	/// emission rate of 300; the colour comes from the first cell's lineColor for GD.Mode.
	/// </summary>
	public void AnimateScore(int val=0, int intensity=1) {
		animateScore(val);
		ScoreBlaster.renderer.material = PlayGround.INST.allCells[0].lineColor[(int)GD.Mode];
		ScoreBlaster.maxParticles = 100 * intensity;
		ScoreBlaster.emissionRate = ScoreBlaster.maxParticles;
		if(!ModeChangeClicked){
			ScoreBlaster.Play();
		}
	}
	/// <summary>
	/// Receives each iTween onupdate value, so a tick sound plays on every update during the count.
	/// </summary>
	void animateBankScore(int val) {
		SoundManager.INST.PlayBankTickSound();
		BankText.text =  val.ToString();
	}

	void animateScore(int val) {
		ScoreText.text =  val.ToString();
		ScoreText2.text = "Score : " +  val.ToString();
	}
	#endregion
	
	/// <summary>
	/// Flattens z to 0 so the result lies in the board plane; the static pos is overwritten on each
	/// call.
	/// </summary>
	public static Vector3 GetMousePos()
	{
		pos = Cam.ScreenToWorldPoint(Input.mousePosition);
		pos.z = 0.0f;
		return pos;
	}
	
	#region Buttons Cotrol
	public void DeactivateButtons() {buttonsAreActive = false;}
	public void ActivateButtons() {buttonsAreActive = true;}
	/// <summary>
	/// Blocks release handling for 0.5 s.
	/// </summary>
	IEnumerator PleaseWaitForFewSeconds() {DeactivateButtons(); yield return new WaitForSeconds(0.5f); ActivateButtons();}

	/// <summary>
	/// Handles three cases: the first cell starts a chain; a new cell joins only if the last cell
	/// IsNeighbourAndCanMerge with it; a cell already in the chain cuts off everything after it.
	/// With chain A,B,C,D, moving back onto B removes C and D and their incoming lines, leaving
	/// A,B.
	/// </summary>
	void ProcessChain(Cells ChainCell) {
		
		if(Chain.Count == 0) {
			Chain.Add(ChainCell);
			ChainCell.PlaySelectionSound(Chain.Count);
			
		} else if(!Chain.Contains(ChainCell)) {
			if(Chain[Chain.Count-1].IsNeighbourAndCanMerge(ChainCell)) {
				Chain.Add(ChainCell);
				ChainCell.PlaySelectionSound(Chain.Count);
			} 
		} else {
			currentCCell = false;
			// After RemoveAt, i-- keeps the index on the element that shifted down; RemoveLine on
			// the previous cell drops the line into the removed one.
			for(int i=0; i<Chain.Count;i++) {
				if((Chain[i] == ChainCell) && !currentCCell) {
					currentCCell = true;
				} else if((currentCCell)) {
					if(i>0) Chain[i-1].RemoveLine();
					Chain[i].PlaySelectionSound(Chain.Count);
							
					Chain[i].HideInstantGlow();
					Chain.RemoveAt(i);
					i--;
				}
			}
			
		}
		
		// Rebuilds the visuals from scratch: each chain cell glows, old forecasts are cleared,
		// lines are redrawn cell to cell, and with two or more cells their value sum is forecast
		// on the last one, so values 5, 5 and 10 show 20.
		lineCell = Chain[0];
		ChainTotal=0;
		if(Chain.Count>0){
			foreach(Cells ch in Chain){
				ch.ShowInstantGlow();
				ChainTotal+=ch.CellVal;
				ch.HideForecast();
				if(ch!=lineCell){
					lineCell.DrawLine(ch);lineCell = ch;}
			}
			if(Chain.Count>1){Chain[Chain.Count-1].SetForecast(ChainTotal);}}
	}

	#endregion
	bool isDowned;
	int nxtMode;
	void SimpleButtonControl() {
		if (Input.GetMouseButtonDown(0)) {
			_spos = Input.mousePosition;
			isDowned = true;
		}
		// While held, each frame raycasts up to 40 units; any hit resets the help timer, and hits
		// on a Cells object feed ProcessChain.
		if(Input.GetMouseButton(0) && !GD.IsPurchaseInProgress && !noMovesLeft && !changeModeHelp) {
			StopPairAnimationEvent();
			if(Physics.Raycast(Cam.ScreenPointToRay(Input.mousePosition), out buttonHit, 40.0f)) {
				PlayGround.INST.ResetHelpTimer();
				btnName = buttonHit.transform.name;
				cell =buttonHit.transform.GetComponent<Cells>();
				if(cell != (null)) {ProcessChain(cell);}}}

		// Outside the mode help, a release records the time since the previous release for
		// double-click detection.
		if(Input.GetMouseButtonUp(0) && !GD.IsPurchaseInProgress && buttonsAreActive) {
			if(!changeModeHelp){
				isDowned=false;
				DoubleClickTime = Time.realtimeSinceStartup-LastClickAt;
				LastClickAt = Time.realtimeSinceStartup;
				_epos = Input.mousePosition;
				if(Chain.Count>0){
					// The first cell gets a reference to the same list object, and return skips
					// the button handling for this release.
					Chain[0].chain = Chain;
					Chain[0].ProcessTarget(DoubleClickTime <=DoubleClickThreshold);
					return;
				}else{cell=null;}
		}
			// With no chain, the object under the release is treated as a button by its name;
			// during the mode help only HelpOKbtn responds.
			if(Physics.Raycast(Cam.ScreenPointToRay(Input.mousePosition), out buttonHit, 40.0f)) {
				SoundManager.INST.PlayButtonSound();
				btnName = buttonHit.transform.name;
				if(changeModeHelp){
					if(btnName.Equals("HelpOKbtn")){
						StartCoroutine(PlayGround.INST.CloseChalangeHelp());}
				}
				else{
					switch(btnName) {
						case "RestartBtn":
						case "RestartBtn2": {
							// Only RestartBtn reports an abandon event for the current mode; both
							// restarts clear the saved board string for the mode, reset Score,
							// which runs SubmitScore, and count a play, with RestartBtn2
							// restarting after 0.55 s.
							if(btnName.Equals("RestartBtn")){
								CBManager.FuseData.Clear();
								CBManager.FuseData.Add ("abandon", "Mode "+Cells.TargetValue);
								CBManager.FuseData.Add ("Mode "+Cells.TargetValue, "abandon");
								FuseAPI.RegisterEvent("Mode Data", CBManager.FuseData);
							}
							PlayerPrefs.SetString("Mode"+Cells.TargetValue,string.Empty);
							noMovesLeft = false; Score = 0;
							PlayGround.INST.Restart(btnName=="RestartBtn2"?0.55f:0.0f);
							PlayerPrefs.SetInt("PlayCount",PlayerPrefs.GetInt("PlayCount",0) + 1);
							break;
						}
						case "HighScoreBtn":
						case "GameCenterBtn":{
							Swarm.showLeaderboards();
							break;
						}
						case "ShareBtn":{
							ShareBtnClicked = true;
							ShareOnFaceBook();
							break;
						}
						case "SoundOnBtn":
						case "SoundOffBtn":{
							ToggleGameSoundEvent();
							UpdateButtons();
							break;
						}
						case "NoAdsBtn":{
							IsFromRemoveAdsBtn = true;
							EtceteraAndroid.showAlert(GD.APPNAME,"Remove all Ads from Bank 20, improve performance and have more fun.", "Remove Ads for $0.99", "Restore Purchase");
							break;
					}
					case "Mode20Btn":{
						ModeChangeConfirmation(20);
						break;
					}
					case "Mode30Btn":{
						ModeChangeConfirmation(30);
						break;
					}
					case "Mode40Btn":{
						ModeChangeConfirmation(40);
						break;
							}
					// The _two buttons return the camera to gameplay first, count a play, then
					// switch mode.
					case "Mode20Btn_two":{
						InputManager.INST.BringCameraToGamePlay();
						PlayerPrefs.SetInt("PlayCount",PlayerPrefs.GetInt("PlayCount",0) + 1);
						ModeChangeConfirmation(20);
						noMovesLeft = false;
						break;
							}
					case "Mode30Btn_two":{
						InputManager.INST.BringCameraToGamePlay();
						PlayerPrefs.SetInt("PlayCount",PlayerPrefs.GetInt("PlayCount",0) + 1);
						ModeChangeConfirmation(30);
						
						noMovesLeft = false;
						break;
							}
					case "Mode40Btn_two":{
						InputManager.INST.BringCameraToGamePlay();
						PlayerPrefs.SetInt("PlayCount",PlayerPrefs.GetInt("PlayCount",0) + 1);
						ModeChangeConfirmation(40);
						noMovesLeft = false;
						break;
							}
					}}
			}
			else if(GD.tutorialMode){
            	PlayGround.INST.ShowNextTutStep();
			}
		}
	}

	/// <summary>
	/// Tints every button icon material to the bank text colour.
	/// </summary>
	public void SetButtonBgColor() {
		for(int i=0;i<ButtonIcons.Length;i++) {
			ButtonIcons[i].color = BankText.color;
		}
	}

	/// <summary>
	/// Shows an ad, stores the target and applies it at once through UpdateMode.
	/// </summary>
	public void ModeChangeConfirmation(int mode){
		CBManager.ShowAds();
		nxtMode = mode;
		ModeChangeClicked = true;
		UpdateMode();
	}
	
	public void UpdateMode(){
		// nxtMode 0 means no change is pending, so a second call after the change does nothing.
		if(nxtMode ==0){
			return;
		}
		float rst=0.5f; PleaseWait = true;
		PlayGround.INST.OffButton();
		// With moves left the board is saved and restarted at once; after game over the restart
		// waits 0.5 s.
		if(!noMovesLeft){PlayGround.INST.SaveBankData();rst=0.0f;}
		PlayGround.INST.HideDoubleClickHelp();
		Cells.UpdateTargetValue(nxtMode);
		PlayGround.INST.Restart(rst);
		nxtMode=0;PleaseWait = false;
		SetButtonBgColor();
		// Invoked by name, clearing ModeChangeClicked 2 s later.
		Invoke("ModeChangeOff",2.0f);
		}

	void ModeChangeOff(){
		ModeChangeClicked=false;
	}
	IEnumerator WaitAndShowAds() {
		yield return new WaitForSeconds(0.5f);
		PlayerPrefs.SetInt("GameOverCount",goc);
		CBManager.ShowAds();
	}
	
	/// <summary>
	/// Counts games played; every tenth game (10, 20, ...) asks for a review unless GameReviewed is
	/// already 1. Ads follow after 0.5 s, then the score is submitted and the screen animates in.
	/// </summary>
	public void ShowGameOverScreen() {
		PlayGround.INST.CurrentMode.gameObject.SetActive(false);
		int gp=PlayerPrefs.GetInt("GamePlayed",0);
		gp++;
		PlayerPrefs.SetInt("GamePlayed",gp);
		IsAskForReviewCalled = false;
		if(PlayerPrefs.GetInt("GameReviewed",0)==0 && (gp%10)==0){
			IsAskForReviewCalled = true;
			EtceteraAndroid.askForReviewNow(GD.APPNAME, GD.ReviewText,false);
		}
		StartCoroutine("WaitAndShowAds");
		SubmitScore();
		StartCoroutine(_ShowGameOverScreen());
	}
	
	/// <summary>
	/// Shows the two mode buttons other than the current one at fixed left and right positions.
	/// </summary>
	IEnumerator _ShowGameOverScreen() {
		switch(Cells.TargetValue){
		case 20:
			Mode20.SetActive(false);
			Mode30.transform.localPosition = new Vector3(-2.6f,-2.14f,0.0f);
			Mode40.transform.localPosition = new Vector3(2.6f,-2.14f,0.0f);
			Mode30.SetActive(true);
			Mode40.SetActive(true);
			break;
		case 30:
			Mode30.SetActive(false);
			Mode20.transform.localPosition = new Vector3(-2.6f,-2.14f,0.0f);
			Mode40.transform.localPosition = new Vector3(2.6f,-2.14f,0.0f);
			Mode20.SetActive(true);
			Mode40.SetActive(true);
			break;
		case 40:
			Mode40.SetActive(false);
			Mode20.transform.localPosition = new Vector3(-2.6f,-2.14f,0.0f);
			Mode30.transform.localPosition = new Vector3(2.6f,-2.14f,0.0f);
			Mode20.SetActive(true);
			Mode30.SetActive(true);
			break;
		}

		CBManager.FuseData.Clear();
		CBManager.FuseData.Add ("Complete", "Mode "+Cells.TargetValue);
		CBManager.FuseData.Add ("Mode "+Cells.TargetValue, "Complete");
		FuseAPI.RegisterEvent("Mode Data", CBManager.FuseData);

		BringCameraToGameOver();
		// Waits a little longer than the 0.5 s tweens before showing the final score and enabling
		// buttons.
		yield return new WaitForSeconds(0.6f);
		AnimateScore(Score);
		ActivateButtons();
	}

	
	
	void UpdateButtons() {
		// An IsMute of 0, or no stored value, shows the sound-on button; the off button always
		// takes the opposite state.
		SoundOnBtn.SetActive(PlayerPrefs.GetInt("IsMute") == 0);
		SoundOffBtn.SetActive(!SoundOnBtn.activeSelf);
	}

	#region Callback functions
	/// <summary>
	/// Subscribes to the plugin events that OnDisable unsubscribes.
	/// </summary>
	private void OnEnable() {
		INST = this;
		EtceteraAndroidManager.alertButtonClickedEvent += HandleAlertButtonClicked;

		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += AskForReviewLater;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += AskForReviewLater;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent +=AskForReviewOk;

		FacebookManager.loginFailedEvent += fbLoginFailedEvent;
		FacebookManager.sessionOpenedEvent += fbSessionOpenedEvent;
		FacebookManager.reauthorizationSucceededEvent += fbPublishPermisionsSuccessEvent;
		FacebookManager.reauthorizationFailedEvent += fbPublishPermisionsFaildEvent;

		FacebookManager.shareDialogSucceededEvent += ShareDialogSucceededEvent;
		FacebookManager.shareDialogFailedEvent += ShareDialogFailedEvent;
	}
	private void OnDisable() {
		// Clears the singleton when this object is disabled, so INST is null until OnEnable runs
		// again.
		INST = null;
		EtceteraAndroidManager.alertButtonClickedEvent -= HandleAlertButtonClicked;

		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= AskForReviewLater;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -=AskForReviewOk;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= AskForReviewLater;

		FacebookManager.loginFailedEvent -= fbLoginFailedEvent;
		FacebookManager.sessionOpenedEvent -= fbSessionOpenedEvent;
		FacebookManager.reauthorizationSucceededEvent -= fbPublishPermisionsSuccessEvent;
		FacebookManager.reauthorizationFailedEvent -= fbPublishPermisionsFaildEvent;
		
		FacebookManager.shareDialogSucceededEvent -= ShareDialogSucceededEvent;
		FacebookManager.shareDialogFailedEvent -= ShareDialogFailedEvent;
	}

	/// <summary>
	/// Both "remind me later" and "don't ask again" only clear the flag, so GameReviewed stays 0
	/// and the prompt can come back on a later tenth game.
	/// </summary>
	private void AskForReviewLater() {
		IsAskForReviewCalled = false;
	}

	private void AskForReviewOk() {
		if(IsAskForReviewCalled) {
			IsAskForReviewCalled = false;
			PlayerPrefs.SetInt("GameReviewed",1);
		}
	}
	
	/// <summary>
	/// One alert callback serves several prompts; the flags decide which one is answered, and the
	/// titles compared must match the strings passed to showAlert exactly.
	/// </summary>
	private void HandleAlertButtonClicked(string obj) {
		if(IsAskForReviewCalled) {
			IsAskForReviewCalled = false;
			if(obj == "OK") {
				PlayerPrefs.SetInt("GameReviewed",1);
			}
		}
		if(IsFromRemoveAdsBtn) {
			IsFromRemoveAdsBtn = false;
			switch(obj) {
				case "Remove Ads for $0.99" : InAppManager.INST.PurchaseItem(InAppManager.INST.RemoveAdsId); break;
				case "Restore Purchase" : InAppManager.INST.RestorePurchase(); break;
			}
		}
		if(ModeChangeClicked)
		{
			ModeChangeClicked = false;
			if(obj.Equals("OK!"))
			{
				UpdateMode();
			}
			nxtMode =0;
		}
	}
	/// <summary>
	/// A valid session that has publish_actions posts at once; a session without it asks for it;
	/// with no session it logs in with the email read permission first.
	/// </summary>
	private void ShareOnFaceBook() {
		if(FacebookAndroid.isSessionValid()) {
			if(((List<object>)FacebookAndroid.getSessionPermissions()).Contains("publish_actions") == true) {
				PostOnFaceBook();
			} else {
				GetPubishPurmission();
			}
		} else {
			LoginFacebook();
		}
	}
	private void LoginFacebook() {
		Debug.Log ("Facebook LoginFacebook called: ");
		permissions = new string[]{ "email" };
		FacebookAndroid.loginWithReadPermissions(permissions);
		
	}

	private void fbLoginFailedEvent(P31Error error) {
		Debug.Log("Facebook login failed: " + error);
	}
	
	
	private void fbSessionOpenedEvent() {
		Debug.Log("fbSessionOpenedEvent>>>>");
		// While a publish-permission request is pending, a session-opened event does not post;
		// fbPublishPermisionsSuccessEvent posts instead.
		if (ShareBtnClicked && !AvoidSessionFromReauthorize)
			PostOnFaceBook();
	}
	private void GetPubishPurmission() {

		AvoidSessionFromReauthorize = true;
		Debug.Log ("Getting Facebook Pulish permission");
		permissions = new string[] { "publish_actions" };
		FacebookAndroid.reauthorizeWithPublishPermissions(permissions, FacebookSessionDefaultAudience.Everyone);
	}

	private void fbPublishPermisionsSuccessEvent() {
		Debug.Log("FB Publish Permission success");
		if (ShareBtnClicked)
			PostOnFaceBook();
	}
	
	private void fbPublishPermisionsFaildEvent(P31Error error) {
		Debug.Log("FB Publish Permission Fail ERROR: " + error);
	}
	

	private void PostOnFaceBook() {
		// Clearing both flags keeps later session or permission events from posting again.
		ShareBtnClicked = false;
		AvoidSessionFromReauthorize = false;
		Debug.Log("Try to posting on facebook");

		var data = new Dictionary<string, object>();
		data.Add("link", GD.APPITUNESURL);
		data.Add("name", GD.APPNAME);
		data.Add("caption", GD.APPNAME);
		data.Add("description", GD.ShareText);
		data.Add("picture", GD.APPFBIMAGEURL);
		

		FacebookAndroid.showFacebookShareDialog(data);
	}
    
    /// <summary>
    /// Logs the error if present, otherwise logs the result object.
    /// </summary>
    private void completionHandler(string error, object result) {
        if (error != null) {
            Debug.LogError("Posting on Facebook is Failed, ERROR: "+error);
        } else {
            Utils.logObject(result);
        }
    }

	bool Asuccess, Bsuccess;
    private string msg;
    private string[] permissions;
	bool AvoidSessionFromReauthorize;
	/// <summary>
	/// Counts as posted only when the completion gesture is "post" and the did-complete value
	/// contains "true", both trimmed and lower-cased; the outcome is only stored in msg and logged.
	/// </summary>
	private void ShareDialogSucceededEvent(Dictionary<string, object> result) {
		
		msg = "";
		Asuccess = false; Bsuccess = false;
		foreach(var data in result) {
			if (data.Key == "com.facebook.platform.extra.COMPLETION_GESTURE" && data.Value.ToString().Trim().ToLower() == "post") {
				Asuccess = true;
			} 
			if(data.Key == "com.facebook.platform.extra.DID_COMPLETE" && data.Value.ToString().Trim().ToLower().Contains("true")){
				Bsuccess = true;
			}
		}
		Debug.Log("Asuccess"+Asuccess+":"+Bsuccess);
		if(Asuccess && Bsuccess){
			msg = "Successfully posted";
		}
		else{msg = "Failed to post";}

		Utils.logObject(result);
	}
	
	private void ShareDialogFailedEvent(P31Error error) {
		Debug.Log("Facebook posting fail : " + error);

	}

	#endregion
}

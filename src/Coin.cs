/*
 * A collectible coin placed at random inside a room's bounds, which also keeps the score, a combo
 * multiplier and its countdown, and drives the floating score and combo labels. initCoin must run
 * first: it finds the child objects, hides the coin and loads the saved scores. Each frame
 * updateCoin spins and scales the coin and animates both labels. A non-ball collider touching it
 * scores and hides it with particles, and a coroutine shows it again at a new random spot after a
 * random delay.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour
{

	private Room.RoomProperties _props;

	private ParticleSystem _particle;
	private TextMesh
					_label,
					_timerLabel;

	private GameObject _coin;

	private int _takenScore;
	private int _score,_totalScore;
	private int _combo;
	private float _time;
	private bool _isHidden;

	public Color[] labelColors;

	public int coins{
		get{return _score;}
	}

	public int totalCoins{
		get{return _totalScore;}
	}

	/// <summary>
	/// Subtracts only when the balance covers the amount, so the score never goes below zero;
	/// otherwise nothing changes and nothing is saved.
	/// </summary>
	public void updateCoinWithValue(int minusVal){
		if(minusVal <= _score){
			_score -= minusVal;
			SaveLoad.saveScore(_score);
		}
	}

	public void initCoin(Room.RoomProperties prop){
		// A null prop keeps whatever bounds are already stored.
		if(prop != null)
				_props = prop;

		_coin = transform.FindChild("CoinObj").gameObject;
		_label = transform.FindChild("Label").gameObject.GetComponent<TextMesh>();
		_timerLabel = transform.FindChild("LabelTimer").gameObject.GetComponent<TextMesh>();
		_particle = transform.GetComponentInChildren<ParticleSystem>();

		_particle.Stop();
		hideCoin(true, false);

		_coin.transform.localScale = Vector3.zero;

		updateCoinPosition();

		//load score
		int[] loadedScore = SaveLoad.loadScores();
		// Index 0 feeds the spendable score and index 1 the running total.
		_score = loadedScore[0];
		_totalScore = loadedScore[1];

	}

	public void loadTotalScores(){
		int[] loadedScore = SaveLoad.loadScores();
		_totalScore = loadedScore[1];
	}

		public void hideCoin(bool hide = true, bool useCoRoutine = true){
				_isHidden = hide;

				// Any pending reappearance is cancelled first, so an explicit hide or show
				// overrides an earlier delayed show.
				StopCoroutine("waitForCoinShow");
				if(_isHidden){

						// Without the coroutine the coin stays hidden until hideCoin(false) is
						// called.
						if(useCoRoutine){
							
							_particle.Play();
							
							StartCoroutine("waitForCoinShow");
						}
						_timerLabel.gameObject.SetActive(false);
						gameObject.collider.enabled = false;
						
				}else{
						updateCoinPosition();
						_timerLabel.gameObject.SetActive(true);
						gameObject.collider.enabled = true;
						// Clearing _takenScore sends updateScoreLabel back to its reset branch.
						_takenScore = 0;
				}

		}

		IEnumerator waitForCoinShow(){
				// Random.Range with ints excludes the upper bound, so the delay is 1 to 4 whole
				// seconds.
				yield return new WaitForSeconds(Random.Range(1,5));
				hideCoin(false);
		}

		public void updateCoinPosition(){
			// Each axis picks a point at least 0.2 units inside opposite walls: left at x=-2 and
			// right at x=2 give x in [-1.8, 1.8].
			Vector3 pos = new Vector3(	Random.Range(_props.left.position.x + 0.2f,_props.right.position.x - 0.2f),
																	Random.Range(_props.bottom.position.y + 0.2f,_props.top.position.y - 0.2f),
																	Random.Range(_props.front.position.z + 0.2f,_props.back.position.z - 0.2f)
										            );
			transform.position = pos;
		}

		public void updateCoin(){
			_coin.transform.Rotate(new Vector3(Time.deltaTime * 50,0,0)	);
			
			if(_isHidden){
				// Scale eases toward zero or one at rate 30 per second, so showing and hiding take
				// a few frames instead of snapping.
				_coin.transform.localScale = Vector3.Lerp( _coin.transform.localScale,Vector3.zero,Time.deltaTime * 30);
			}else{
				_coin.transform.localScale = Vector3.Lerp( _coin.transform.localScale,Vector3.one,Time.deltaTime * 30);
			}

			updateScoreLabel();
			updateTimeLabel();
		}

		private void updateScoreLabel(){
				// While a pickup is showing, the label grows, rises toward y=0.6 and fades; once
				// it passes y=0.5 the label resets.
				if(_takenScore > 0 ){
					
					_label.transform.localScale =Vector3.Lerp(_label.transform.localScale,Vector3.one,Time.deltaTime * 5);
					_label.transform.localPosition = Vector3.Lerp(_label.transform.localPosition,new Vector3(0,0.6f,0),Time.deltaTime * 5);
					_label.color = Color.Lerp(_label.color,Color.clear,Time.deltaTime * 2.5f);

					if(_label.transform.localPosition.y >= 0.5f){
						_takenScore = 0;
					}

				}else{
					
					_label.text = string.Empty;
					_label.transform.localScale = Vector3.zero;
					_label.transform.localPosition = Vector3.zero;

					// The combo colour is used only for indices below the last entry and when it
					// is not fully transparent; with 5 colours, combos 0 to 3 qualify, and
					// anything else falls back to white.
					if(labelColors.Length - 1 > _combo && _combo < labelColors.Length - 1 && labelColors[_combo].a > 0){
						_label.color = labelColors[_combo];
					}else{
						_label.color = Color.white;
					}

				}
		}

		private void updateTimeLabel(){

			// The countdown runs in frame time; when it reaches zero the combo drops to 0 and the
			// label shrinks away.
			if(_time > 0 && _combo > 0){ 

				if(labelColors.Length - 1 > _combo && _combo < labelColors.Length - 1 && labelColors[_combo].a > 0){
					_timerLabel.color = Color.Lerp(_timerLabel.color,labelColors[_combo],Time.deltaTime * 2.5f);
				}else{
					_timerLabel.color = Color.Lerp(_timerLabel.color,Color.white,Time.deltaTime * 2.5f);
				}

				_timerLabel.transform.localScale = Vector3.Lerp(_timerLabel.transform.localScale,Vector3.one,Time.deltaTime * 5);
				
				_time -= Time.deltaTime;
				_timerLabel.text = "COMBO X " + _combo + "\n"+_time.ToString("0.000");
			}else{
				
				if(_time <= 0)
					_combo = 0;

				_timerLabel.transform.localScale = Vector3.Lerp(_timerLabel.transform.localScale,Vector3.zero,Time.deltaTime * 5);
				_timerLabel.color = Color.Lerp(_timerLabel.color,Color.clear,Time.deltaTime * 2.5f);
				_timerLabel.text = string.Empty;
			}
		}

		/// <summary>
		/// The multiplier is applied before the combo grows: first pickup gives 10 and sets combo
		/// to 2, the next within 10 seconds gives 20 and combo 3, then 30.
		/// </summary>
		public void updateScore(int score){
				if(_combo > 0){
						_takenScore = score * _combo;
				}else{
						_takenScore =score;
				}

				_label.text = _takenScore.ToString();

				if(_combo == 0) _combo = 1;

				_combo ++;
				// Every pickup restarts the 10-second window for the next combo step.
				_time = 10;


				//score
				_score += _takenScore;
				_totalScore += _takenScore;
				SaveLoad.saveScores(_score,_totalScore);
		}

	public void coinTriggered(){
		updateScore(10);
		hideCoin();
	}

		void OnTriggerEnter(Collider collider){

				// Balls never collect the coin; the collider is disabled at once so further
				// contacts do not score again.
				if(collider.gameObject.GetComponent<Ball>() == null){
						gameObject.collider.enabled = false;
						coinTriggered();
				}
		}
}

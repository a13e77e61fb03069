/*
 * Lets the player flick a drink upward: a touch that starts and ends on a "touch" collider and
 * moves up past a margin adds an impulse scaled by swipe speed. Once play is disabled, it watches
 * the flight, plays a break sound above a height, and when upward speed drops low reports to
 * HandsManager whether the drink was taken or hit the table, based on GameManager.
 */
using UnityEngine;

namespace ProjectCoffee
{
public class Coffee : MonoBehaviour {

	[SerializeField] private LayerMask _layerTouch;

	[SerializeField] private float _velocityDivision = 100;
	[SerializeField] private float _securityDistance = 0.2f;
	private float _initialTime;
	private Vector3 _startPosition;
	private Vector3 _initialObjectPosition;
	private bool _launched;
	private bool _touchBegan;
	[SerializeField] private SpriteRenderer _spriteRenderer;

	[SerializeField] private string _soundBreakGlass;

	[SerializeField] private string _drikID;
	public string DrinkID {
		get { return _drikID; }
	}

	private bool _breakGlass;

	// Use this for initialization
	void Start () {
		_initialObjectPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {

		if (GameManager.Instance.EnablePlay) {
			if(Input.touchCount > 0){
				Touch touch = Input.GetTouch (0);

				if(touch.phase == TouchPhase.Began){
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit hit;

					// The layer mask keeps the ray to the touch layer, and the "touch" tag check
					// picks the touch area; a swipe counts only when it began there.
					_touchBegan = Physics.Raycast(ray, out hit, Mathf.Infinity, _layerTouch) && hit.collider.tag == "touch";
					if(_touchBegan){
						_initialTime = Time.time;
						_startPosition = hit.point;
						Debug.Log ("Inicio ");
					}

				}

				if(Input.GetTouch (0).phase == TouchPhase.Ended){
					Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit hit;

					if(_touchBegan && Physics.Raycast(ray, out hit, Mathf.Infinity, _layerTouch) && hit.collider.tag == "touch"){
						Vector3 endPosition = hit.point;

						// Only upward swipes count; with the default margin of 0.2, the end point
						// must be more than 0.2 units above the start.
						if (endPosition.y > _startPosition.y + _securityDistance) {
							AudioController.Play ("cup_or_mug_slide_on_table");
							GameManager.Instance.BarmanLaunch ();
							// Disabling play sends later Update calls to the flight-watching
							// branch below.
							GameManager.Instance.EnablePlay = false;
							float endTime = Time.time;
							float distanceY = endPosition.y - _startPosition.y;
							float time = (endTime - _initialTime);

							VelocityCalculator (time, distanceY);

						}
					}
				}
			}
		}
		else{
			if(!_launched){
				if (transform.position.y > 5.5f && !_breakGlass) {
					_breakGlass = true;
					AudioController.Play (_soundBreakGlass);
				}
				// A falling or near-still drink counts as stopped; setting _launched then keeps
				// this handling from running again.
				if(rigidbody2D.velocity.y < 0.05f){
					if(GameManager.Instance.TargetHit){
						_launched = true;
						HandsManager.Instance.ShowTakeHand(gameObject);
					}
					else{
						GameManager.Instance.EnablePlay = false;
						GameManager.Instance.SetCoffeeRecord();

						// A drink still at its starting height has not moved, so no table hit is
						// shown for it.
						if(gameObject.transform.position.y != _initialObjectPosition.y){
							_launched = true;
							// A drink that stopped more than 0.25 units past the target is drawn
							// at sorting order 0.
							if (transform.position.y > GameManager.Instance.Target.transform.position.y + 0.25f) {
								gameObject.GetComponent<SpriteRenderer> ().sortingOrder = 0;
							}
							HandsManager.Instance.ShowHitTable(gameObject);
						}
					}
				}
			}
		}
	
	}

	void VelocityCalculator(float time, float distance){

		// Speed is distance over duration, divided by _velocityDivision; for example, a 2 unit
		// swipe in 0.2 seconds with the default of 100 gives 10 / 100 = 0.1 as the impulse.
		float velocityY = distance / time / _velocityDivision;
		rigidbody2D.AddForce (new Vector2 (0, velocityY), ForceMode2D.Impulse);

		GameManager.Instance.EFXLaunch (transform);

	}

	public void SetSprite(Sprite spriteCoffee){
		_spriteRenderer.sprite = spriteCoffee;
	}

}
}

/*
 * Moves the player's platform upward at a constant rate and sideways on touch, keeping it between
 * two X limits. Update turns the touch into one-shot flags. FixedUpdate uses each flag for one
 * step of _velocityX times the frame time, clears it and clamps the position. The static isDead,
 * reset in Start, stops input for every instance.
 */
using UnityEngine;

public class ColumnScript : MonoBehaviour
{

	public float _velocityY = 0.1f;
	public float _velocityX = 0.1f;
	public AudioClip pointSound;
	private float _min;
	private float _max;

	private bool moveLeft;
	private bool moveRight;
													
	private float halfScreen;

	private SpriteRenderer[] platformSpriteRenderer;

	public static bool isDead = false;
	
	// Use this for initialization
	void Start ()
	{
		isDead = false;
		halfScreen = Screen.width / 2f;
	
		_min = getMinX ();
		_max = getMaxX ();

		platformSpriteRenderer = GetComponentsInChildren<SpriteRenderer>();

		foreach (SpriteRenderer platform in platformSpriteRenderer) {
			// Each child sprite takes the platform sprite for the current theme, so the
			// GameControlScript singleton must already exist when this runs.
			platform.sprite = GameControlScript.instance.platformsSprites[GameControlScript.indexTheme];
		}
		
	}   

	//Quando o jogador passa pelo ponto, tocar sonpo e incrementar ponto
	void OnTriggerEnter2D(Collider2D other) {
		SoundManagerScript.instance.PlaySingle (pointSound);
		GameControlScript.instance.PointScored ();
	}

	void Update() {
			
		if( isDead ) {
			return;
		}

		MovimentacaoTouch();
	}

	// Update is called once per frame
	void FixedUpdate ()
	{
		this.transform.Translate (Vector2.up * Time.deltaTime * _velocityY);
		if (moveRight) {
			moveRight = false;
			this.transform.Translate (Vector2.right * _velocityX * Time.deltaTime);
			transform.position = new Vector2 (Mathf.Clamp (transform.position.x, _min, _max), transform.position.y);
		}

		if (moveLeft) {
			moveLeft = false;
			this.transform.Translate (Vector2.right * -_velocityX * Time.deltaTime);
			transform.position = new Vector2 (Mathf.Clamp (transform.position.x, _min, _max), transform.position.y);
		}
	}

	void MovimentacaoTouch() {


		
		if(Input.touchCount > 0) {
			// Only a held, unmoving first touch steers. A touch exactly on the centre line sets
			// neither flag.
			if (Input.GetTouch(0).phase == TouchPhase.Stationary) {

				Vector2 touch = Input.GetTouch(0).position;

				if( touch.x > halfScreen) {
					moveRight = true;

				} else if( touch.x < halfScreen) {
					moveLeft = true;
				}
			}
		}
	}

	void Movimentacao() {
		if( Input.GetAxis("Horizontal") > 0.0f ) {
			moveRight = true;
		} 

		if( Input.GetAxis("Horizontal") < 0.0f ) {
			moveLeft = true;
		} 
	}



	public float getMinX() {

		float height = Camera.main.orthographicSize;
		float width  = Camera.main.aspect * height;
		float margin = 0.1f;

		GameObject objOther = GameObject.FindWithTag("PlayerChildLeft");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;

		// Example: an orthographic size of 5 and an aspect of 0.6 give a half width of 3. With the
		// camera at 0 and a left child 1 wide at x = -2, the limit is -3 - 0.5 + 2 + 0.1 = -1.4.
		float x = -width + Camera.main.transform.position.x;
		x += -bounds.size.x/2.0f;
		x -= objOther.transform.position.x;

		x += margin;

		return x;
	}
	
	public float getMaxX() {
		
		
		float height = Camera.main.orthographicSize;
		float width  = Camera.main.aspect * height;
		float margin = -0.1f;
		
		
		GameObject objOther = GameObject.FindWithTag("PlayerChildRight");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;
		
		float x = width + Camera.main.transform.position.x;
		x += bounds.size.x/2.0f;
		x += -objOther.transform.position.x;
		
		x += margin;
		
		return x;
	}

}

/*
 * Drifts a decorative sprite sideways and wraps it back in at an edge. Start picks a random offset
 * and derives an X band just beyond the screen edges and a Y band around the starting height, both
 * widened or narrowed by the size of the "PlatformTransparent" sprite. It then places, scales and
 * aims the object at random. Update moves it every frame and, once it passes maxX, re-enters it at
 * one edge with a new height and scale.
 */
using UnityEngine;

public class BackgroundScript : MonoBehaviour {


	private float randomScale;
	private float rangeTestMax;

	private float minX;
	private float maxX; 

	private float minY;
	private float maxY; 

	private int offSetX;

	private int minOffSetX = 0;
	private int maxOffSetX = 6;

	public float velocityX = 0.01f;


	public float limitMaxY = 1.2f;
	public float limitMinY = -1.2f;



	// Use this for initialization
	void Start () {

		offSetX = Random.Range (minOffSetX, maxOffSetX);
		minX = getMinX ();
		maxX = getMaxX ();

		minY = getMinY ();
		maxY = getMaxY ();

		randomScale = Random.Range (0.2f, 0.4f);
		this.transform.localScale =  new Vector3(randomScale,randomScale,1);
		this.transform.position = new Vector2(Random.Range(minX,maxX),Random.Range(minY,maxY));

		// The int Random.Range(1,10) yields 1 to 9: results 6 to 9 keep the inspector direction,
		// and 1 to 5 reverse it.
		velocityX = Random.Range(1,10)>5 ? velocityX : -velocityX;
	}

	// Update is calledonce per frame
	void Update () {
		this.transform.Translate (Vector2.right * Time.deltaTime * velocityX);
		if (CheckMaxX ()) {
			// Results 5 to 9 re-enter the sprite at maxX with its direction reversed; 1 to 4
			// re-enter it at minX with the same direction.
			rangeTestMax = Random.Range (1, 10);
			offSetX = Random.Range (minOffSetX,maxOffSetX);
			if (rangeTestMax>=5) {
				this.transform.position = new Vector2 (maxX, Random.Range (minY, maxY));
				velocityX = -velocityX;
				randomScale = Random.Range (0.2f, 0.6f);
				this.transform.localScale =  new Vector3(randomScale,randomScale,1);
			} else {
				this.transform.position = new Vector2 (minX, Random.Range (minY, maxY));
				randomScale = Random.Range (0.2f, 0.6f);
				this.transform.localScale =  new Vector3(randomScale,randomScale,1);
			}

		}

}

	private float getMinX() {
		// Left city
		Vector2 cornerLeftCity = Camera.main.ViewportToWorldPoint(new Vector2(0,0));

	
		GameObject objOther = GameObject.FindWithTag("PlatformTransparent");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;

		//Size to center
		cornerLeftCity.x -= bounds.size.x/2.0f;
	
		// Example: with the viewport's left edge at -3, a platform 2 wide and an offset of 4, the
		// result is -3 - 1 - 4 = -8, fully off screen.
		cornerLeftCity.x -= offSetX;

		return cornerLeftCity.x;

	}

	private float getMaxX() {
		Vector2 cornerRightCity = Camera.main.ViewportToWorldPoint(new Vector2(1,1));

		GameObject objOther = GameObject.FindWithTag("PlatformTransparent");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;

		//Size to center
		cornerRightCity.x += bounds.size.x/2.0f;
	
		cornerRightCity.x += offSetX;


		return cornerRightCity.x;

	}

	private bool CheckMinX() {
		return Mathf.Abs(this.transform.position.x) < minX;
	}

	private bool CheckMaxX() {
		return Mathf.Abs(this.transform.position.x) > maxX;
	}
	 
	private float getMinY() {
		// Left city
		float cornerLeftCity;
		// This reads the position the object had in the scene, because Start calls it before
		// moving the object. With y = 0, limitMinY = -1.2 and a platform 0.4 high, the result is
		// -1.0.
		cornerLeftCity = this.transform.position.y + limitMinY;
		
		GameObject objOther = GameObject.FindWithTag("PlatformTransparent");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;
		
		//Size to center
		cornerLeftCity += bounds.size.y/2.0f;
		
		return cornerLeftCity;		
	}

	private float getMaxY() {
		float cornerRightCity;
		cornerRightCity = this.transform.position.y + limitMaxY;
		
		GameObject objOther = GameObject.FindWithTag("PlatformTransparent");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;
		
		//Size to center
		cornerRightCity -= bounds.size.y/2.0f;
		
		return cornerRightCity;	
	}

}

/*
 * Keeps a fixed pool of obstacle columns and moves one into place every spawnRate seconds. Awake
 * keeps the first instance in the static current and destroys later ones. Start computes the X
 * range, creates the pool and starts SpawnLoop, which StopSpawn halts by the same string name.
 */
using UnityEngine;
using System.Collections;

public class ColumnSpawnScript: MonoBehaviour {


	// Pool de colunas (Obstaculos)
	public GameObject columnPrefab;

	// Obstaculos Space 
	public int columnPoolSize = 3;

	// Tempo de spawn do obstaculos (3 seg).
	public float spawnRate = 3.0f;

	private float columnMin;
	private float columnMax;

	// Current to avoid static
	public static ColumnSpawnScript current;

	private SpriteRenderer[] platformRightSpriteRenderer;

	private SpriteRenderer platformLeftSpriteRenderer;

	private GameObject[] columns;
	private int currentColumn = 0;

	void Awake() {
		if(current == null) {
			current = this;
		} else {
			if(current != this) {
				Destroy(this.gameObject);
			}
		}
	}
	
	// Use this for initialization
	void Start () {



		columnMin = getMinX ();
		columnMax = getMaxX ();

		columns = new GameObject[columnPoolSize];
		for(int i = 0; i < columnPoolSize; i++) {
			columns[i] = Instantiate(columnPrefab);
		}

		StartCoroutine("SpawnLoop");
	}

	//A cada 3 segundos posicionar as colunas;
	IEnumerator SpawnLoop()	{
		while(true) {
			// Each column takes the spawner's own Y and a random X from the range computed once in
			// Start.
			Vector2 pos = this.transform.position;
		
			pos.x = Random.Range(columnMin, columnMax);
			columns[currentColumn].transform.position = pos;

			// With a pool of 3 the order is 0, 1, 2, 0, so a column is moved again only after the
			// other two.
			if(++currentColumn >= columnPoolSize) {
				currentColumn = 0;
			}

			yield return new WaitForSeconds(spawnRate);
		}
		
	}

	public void StopSpawn() {
		// Stopping by name matches only because Start launched the coroutine with the same string.
		StopCoroutine ("SpawnLoop");
	}

	public float getMinX() {
		
		float height = Camera.main.orthographicSize;
		float width  = Camera.main.aspect * height;
		float margin = 0.1f;
		
		GameObject objOther = GameObject.FindWithTag("PlayerChildLeft");
		Bounds bounds = objOther.GetComponent<SpriteRenderer>().bounds;
		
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

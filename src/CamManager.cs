/*
 * Follows a target transform with an orthographic camera, clamping the camera's center so the view
 * stays inside the arena. It zooms between sizes 4 and 7 as the followed snake's strength goes
 * from MIN_CHILDS to MAX_CHILDS. Init places the camera on its target at once; Set_Target only
 * swaps the target.
 */
using UnityEngine;

[System.Serializable]
public class CamManager : MonoBehaviour
{
    [Header("Components")]
	public Camera cam;
	public Transform target;
	Vector3 camPosition;
	public Vector3 targetPosition;


	[Header("Other Scripts")]
	public GameManager aGameManager;
	public SnakesManager aSnakesManager;
	public snake_controller aSnakeController;
	public EnvironmentManager aEnvironmentManager;

	public bool isZooming;
	public float ASPECT_RATIO;
	public float WIDTH_SCALE_RATIO;
	public float HEIGHT_SCALE_RATIO;

	float minViewSize = 4;
	float maxViewSize = 7;
	float smoothing = 500;
	
	float minX, maxX, minY, maxY;
	public float vertExtent;  
	public float horzExtent;  

	float childRatio;

	void Start() {
		Debug.Log(Screen.width);
		Debug.Log(Screen.height);

		WIDTH_SCALE_RATIO  = Screen.width/1280f;
		HEIGHT_SCALE_RATIO = Screen.height/800f;

		// The float cast keeps the division from being done in integers.
		ASPECT_RATIO = (float)Screen.width/Screen.height;

		// MAX_CHILDS must be greater than MIN_CHILDS for this to give a finite step.
		childRatio = 1f/(aSnakesManager.MAX_CHILDS - aSnakesManager.MIN_CHILDS);
    }

	void Update () {
		if(cam != null && target != null) {
			vertExtent = cam.orthographicSize;    
			horzExtent = vertExtent * ASPECT_RATIO;          

			// Example: size 5 and aspect 1.6 give horzExtent 8, so a 100-wide arena limits x to
			// -42..42.
			minX = -aEnvironmentManager.ARENA_WIDTH/2f  + horzExtent;
   			maxX = aEnvironmentManager.ARENA_WIDTH/2f   - horzExtent;
   			minY = -aEnvironmentManager.ARENA_HEIGHT/2f + vertExtent;
   			maxY = aEnvironmentManager.ARENA_HEIGHT/2f  - vertExtent;

			if(aSnakeController.isSelectionSnake) {
				targetPosition = new Vector3(Mathf.Clamp(target.position.x - 0.75f, minX, maxX), 0, -10);
				// Lerp clamps its factor to 1, and 500 * deltaTime reaches 1 at any frame time of
				// 2 ms or more, so the camera in practice jumps to targetPosition.
				cam.transform.position = Vector3.Lerp(cam.transform.position, targetPosition, smoothing * Time.deltaTime);
			} else {
				targetPosition = new Vector3(Mathf.Clamp(target.position.x, minX, maxX), Mathf.Clamp(target.position.y, minY, maxY), -10);
				cam.transform.position = Vector3.Lerp(cam.transform.position, targetPosition, smoothing * Time.deltaTime);
			}

			// Example: MIN_CHILDS 10, MAX_CHILDS 50 and strength 30 give (30 - 10) / 40 = 0.5, so
			// viewSize is 5.5.
			float viewSize = minViewSize + (maxViewSize - minViewSize) * ((-aSnakesManager.MIN_CHILDS + Mathf.Clamp(aSnakeController.strength, aSnakesManager.MIN_CHILDS, aSnakesManager.MAX_CHILDS)) * childRatio);
			cam.orthographicSize = Mathf.Lerp (cam.orthographicSize, viewSize, Time.deltaTime);
		}
	}

	public void Init(Transform aTarget) {
		target = aTarget;
		cam.transform.position = new Vector3(aTarget.position.x, aTarget.position.y, -10);
	}

	public void Set_Target(Transform aTarget) {
		target = aTarget;
	}
}

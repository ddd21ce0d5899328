/*
 * Sizes the background sprite to the arena and builds four boundary strips around it at Start.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentManager : MonoBehaviour {
	[Header("Environment Components")]
	public GameObject environmentObj;
	public SpriteRenderer bgSR;

	public GameObject boundaryPrefab;

	[Header("Arena Params")]
	public int ARENA_WIDTH = 100;
	public int ARENA_HEIGHT = 100;

	void Start () {
		Init();
	}

	void Update () {
	
	}

	public void Init() {
		bgSR.size = new Vector2(ARENA_WIDTH, ARENA_HEIGHT);
	
		float boundarySize = 2.5f;

		// Each call adds four more boundary children without removing earlier ones.
		for(int i = 0; i < 4; i++) {
			GameObject tempBoundary = Instantiate(boundaryPrefab, environmentObj.transform);
			SpriteRenderer tempSR = tempBoundary.GetComponent<SpriteRenderer>();

			switch(i) {
				case 0:
					tempBoundary.name = "Top Boundary";
					tempBoundary.transform.localPosition = new Vector3(-ARENA_WIDTH * 0.5f, ARENA_HEIGHT * 0.5f, 0);
					tempSR.size = new Vector2(ARENA_WIDTH, boundarySize);
					tempSR.sortingOrder = 1;
					break;

				case 1:
					tempBoundary.name = "Bottom Boundary";
					tempBoundary.transform.localPosition = new Vector3(-ARENA_WIDTH * 0.5f, -ARENA_HEIGHT * 0.5f, 0);
					// The bottom strip shares the top strip's x position and is turned 180 degrees
					// about the x axis.
					tempBoundary.transform.localEulerAngles = new Vector3(180, 0, 0);
					tempSR.size = new Vector2(ARENA_WIDTH, boundarySize);
					tempSR.sortingOrder = 1;
					break;

				case 2:
					tempBoundary.name = "Left Boundary";
					// Side strips start boundarySize in from a corner and are 2 * boundarySize
					// shorter than the arena height: for the default 100 by 100 arena, they are 95
					// long, starting at y = -47.5 on the left and 47.5 on the right, turned 90 and
					// 270 degrees.
					tempBoundary.transform.localPosition =  new Vector3(-ARENA_WIDTH * 0.5f, -ARENA_HEIGHT * 0.5f + boundarySize, 0);
					tempBoundary.transform.localEulerAngles = new Vector3(0, 0, 90);
					tempSR.size = new Vector2(ARENA_HEIGHT - boundarySize * 2f, boundarySize);
					tempSR.sortingOrder = 1;
					break;

				case 3:
					tempBoundary.name = "Right Boundary";
					tempBoundary.transform.localPosition = new Vector3(ARENA_WIDTH * 0.5f, ARENA_HEIGHT * 0.5f - boundarySize, 0);
					tempBoundary.transform.localEulerAngles = new Vector3(0, 0, 270);
					tempSR.size = new Vector2(ARENA_HEIGHT - boundarySize * 2f, boundarySize);
					tempSR.sortingOrder = 1;
					break;
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// On the stage select: the stage name shown, and a horizontal swipe that turns the stages (left: next).
/// </summary>
public class SwipeSelectStage : MonoBehaviour
{
	public GameObject textObj;
	public float swipeLength = 100;
	Vector3 touchDownPos;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
			touchDownPos = Input.mousePosition;
		if (!Input.GetMouseButtonUp(0) || SingletonMonoBehaviour<MoveCamera>.Instance.state != MoveCamera.GameState.Ready)
			return;
		float dx = Input.mousePosition.x - touchDownPos.x;
		if (Mathf.Abs(dx) >= swipeLength)
			SingletonMonoBehaviour<MoveCamera>.Instance.SelectStage(dx < 0);
	}
}

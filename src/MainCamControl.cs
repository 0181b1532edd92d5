using UnityEngine;

/// <summary>
/// Moves the main camera between the floor map view and the battle field view.
/// </summary>
public class MainCamControl : MonoBehaviour {

	public Vector3 floorPos = new Vector3(0, 0, -10);
	public float floorSize = 5f;
	public Vector3 battlePos = new Vector3(0, -20, -10);
	public float battleSize = 5f;

	public void EnterFloorMode() {
		SetCam(floorPos, floorSize);
	}

	public void EnterBattleMode() {
		SetCam(battlePos, battleSize);
	}

	void SetCam(Vector3 pos, float size) {
		Camera cam = GetComponent<Camera>();
		cam.transform.position = pos;
		cam.orthographicSize = size;
	}
}

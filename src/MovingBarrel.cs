/*
 * Slides the object along x at 200 units per second while Moving is set, wrapping between -2000
 * and 2000.
 */
using UnityEngine;

public class MovingBarrel : MonoBehaviour {
	
	public bool Moving;
	public bool LeftDirection;

	// Update is called once per frame
	void Update () {
		if( Moving ) {
			Vector3 pos = transform.position;
			if( LeftDirection ) {			
				pos.x -= Time.deltaTime * 200.0f;
				if( pos.x < -2000.0f ) {
					pos.x = 2000.0f;
				}
			} else {
				pos.x += Time.deltaTime * 200.0f;
				if( pos.x > 2000.0f ) {
					pos.x = -2000.0f;
				}
			}
			transform.position = pos;
		}
	}
}

/*
 * Drives one pachinko ball: on start it spawns an optional effect and plays its own hit sound, it
 * passes peg and bucket contacts to the PachinkoBonusView in View, and it spawns an expire effect
 * or flyup text when asked. Other collisions only play the struck object's hit sound, if it has
 * one.
 */
using UnityEngine;

public class PachinkoBall : MonoBehaviour {

	public PachinkoBonusView View;

	public GameObject SpawnEffectPrefab;
	public GameObject ExpireEffectPrefab;

	public FlyupText FlyupTextPrefab;
	
	public int Multiplier = 1;

	// Use this for initialization
	void Start () {
		Vector3 spawnPos = this.transform.position;
		if( SpawnEffectPrefab != null ) {
			Instantiate( SpawnEffectPrefab, spawnPos, Quaternion.identity );
		}
		
		PachinkoHitSound hitSound = GetComponent<PachinkoHitSound>();
		if( hitSound != null ) {
			hitSound.Hit(false);	// Playing spawn noise.
		}
	}

	public void Expire()
	{
		Vector3 spawnPos = this.transform.position;
		if( ExpireEffectPrefab != null ) {
			Instantiate( ExpireEffectPrefab, spawnPos, Quaternion.identity );
		}
	}
	
	public void FireText(string text)
	{
		Vector3 spawnPos = this.transform.position;
		// Lifts the text 75 units above the ball, and the same raised position is passed to Fire.
		spawnPos.y += 75.0f;
		FlyupText flyup = Instantiate(FlyupTextPrefab, spawnPos, Quaternion.identity) as FlyupText;
		flyup.Fire(text, spawnPos);
	}
	
	public void setMultiplier(int newMultiplier)
	{
		Multiplier = newMultiplier;
		// Any multiplier above 1 shows the multiplier sprite, while 1, zero or negative values
		// show the plain ball sprite.
		if (Multiplier > 1)
		{
			GetComponent<tk2dSprite>().SetSprite("Pachinko_Ball_Multiplier");
		}
		else
		{
			GetComponent<tk2dSprite>().SetSprite("Pachinko_Ball");
		}
	}

	#region Unity Collider Methods

	// Called when it hits a static collider, rigidbody, or kinematic rigidbodies.
    void OnCollisionEnter2D(Collision2D collision)
	{
		Debug.Log("Collide: " + collision);

		PachinkoPeg peg = collision.gameObject.GetComponent<PachinkoPeg>();
		// Peg hits go to View rather than playing a sound here.
		if( peg != null ) {
			View.PegHit(this, peg);
		} else {
			PachinkoHitSound hitSound = collision.gameObject.GetComponent<PachinkoHitSound>();
			if( hitSound != null ) {
				hitSound.Hit(false);
			}
		}
	}
	
	// Trigger handling.
	void OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log("TRIGGER: " + other);

		PachinkoBucketArea bucket = other.GetComponent<PachinkoBucketArea>();
		if( bucket != null ) {
			View.BucketHit(this, bucket);
		}
	}
	
	#endregion

}

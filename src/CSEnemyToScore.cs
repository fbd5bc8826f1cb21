using UnityEngine;

/// <summary>
/// The "+score" that rises from a beaten enemy and fades out after flLifeTime.
/// </summary>
public class CSEnemyToScore : MonoBehaviour
{
	public int iScoreAdd;
	public bool isSiguiFire;	// scored by the Sigui fire: shown in red
	public SpriteText STScore;
	public float flRiseSpeed = 40;
	public float flLifeTime = 0.8f;

	void Start()
	{
		STScore.Text = "+" + iScoreAdd;
		if (isSiguiFire)
			STScore.FontColor = Color.red;
		Destroy(gameObject, flLifeTime);
	}

	void Update()
	{
		transform.position += Vector3.up * flRiseSpeed * Time.deltaTime;
	}
}

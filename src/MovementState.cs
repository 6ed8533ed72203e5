namespace NORDEREN
{
	/// <summary>
	/// How an enemy moves relative to the player (Enemy_Cage): falling back, catching up, keeping
	/// pace, thrown off when dead, or leaving after the game is over.
	/// </summary>
	public enum MovementState
	{
		None,
		SlowDown,
		SpeedUp,
		Uniform,
		Dead,
		GameOver
	}
}

namespace PRIVIVEX.Character
{
	/// <summary>
	/// Tags the clip and message events of CharacterStateMachine and the characters, so each
	/// listener keeps only its own character's events.
	/// </summary>
	public enum CharacterType
	{
		PLAYER,
		SPACEKID,
		Kid,
		HUMAN
	}
}

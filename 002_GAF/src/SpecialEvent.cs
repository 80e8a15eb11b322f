/// <summary>
/// Special event.
/// </summary>
public enum SpecialEvent
{
	/// <summary>
	/// Values are implicit and start at 0 in declaration order, so OpponentDefeated is 0 and is the
	/// default. Inserting a member anywhere shifts the value of every member after it.
	/// </summary>
	OpponentDefeated,
	FirstRealOpponentDefeated,
	Opponent2Defeated,
	Opponent3Defeated,
	Opponent4Defeated,
	FirstLuckyGummyHit,
	FirstPogoHit,
	FirstBarrelHit,
	FirstFlappyHit,
	FirstDrillHit,
	FirstCactusHit,
	UnlockPinata,
	Ad,
	UnlockLuck,
	Pineapple,
	Pollo,
	ThirdDoorPassed,
	UnlockCakeCarver,
	FirstCorruptedCopHit,
	UnlockLuckyGummy,
	UnlockCopControl,
	UnlockStrength,
	UnlockLuchadorSwap,
	RewardPinata,
	RewardChest,
	UnlockPepper,
	NewChest,
	NewRift,
	FinishedGame,
	UnlockPinata2,
	CakeCarver,
	RatingFlowBeginning
}

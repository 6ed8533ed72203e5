namespace GV
{
	/// <summary>
	/// Unity serializes enum fields by number, so add members only at the end.
	/// </summary>
	public enum HeroRideAnim
	{
		None,
		RideDefault,
		RideTujiu,
		RideXiniu,
		RideYeniu,
		RideQie
	}

	public enum PoolItemType
	{
		Coin
	}

	public enum SpawnerGroupType
	{
		PLAYER,
		FLY
	}

	public enum CageType
	{
		Wood
	}

	public enum AnimationState
	{
		Default,
		Run,
		Walk,
		Jump1,
		Jump2,
		Ride
	}

	public enum ItemType
	{
		Lock,
		UnLock,
		UnObtain,
		UnEquip,
		Equip
	}

	public enum ItemState
	{
		UnSelect,
		Select
	}

	public enum CurrencyType
	{
		Free,
		Gold,
		Treasure,
		Union
	}
}

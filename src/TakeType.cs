/// <summary>
/// What a reward, a message, a mission or a product gives; the server names it by these names
/// ("takeType"). none: nothing (a message without a reward).
/// </summary>
public enum TakeType
{
	none,
	gold,
	stone,
	star,
	friendPoint,
	unit,
	item,
}
